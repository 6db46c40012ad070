using UnityEngine;

/// <summary>
/// Base class of the scene managers (GameManager, HomeManager); it holds no members of its own.
/// </summary>
public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour {
}
