/*
 * Lists the two screen orientations, landscape and portrait.
 */
using UnityEngine;

public enum ScreenOrientationType {
	Landscape,
	Portrait
}
