// Stand-in for the NGUI widgets that the scenes use (a Unity plug-in, on no machine here): each only holds
// what the scripts set; nothing is drawn or laid out.
using UnityEngine;

public class UIAnchor : MonoBehaviour {
	public Vector2 relativeOffset;
}

public class UI2DSprite : MonoBehaviour {
	public Sprite sprite2D;
}

public class UILabel : MonoBehaviour {
	public string text;
}
