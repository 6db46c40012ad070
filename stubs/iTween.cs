// Stand-in for the iTween plug-in (Unity tweening, on no machine here): MoveTo along y only, eased in and
// out, one step a frame.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour {
	public enum EaseType { easeInOutQuad }

	private float from, to, time, elapsed;

	public static Hashtable Hash(params object[] args) {
		var h = new Hashtable();
		for (int i = 0; i < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	/// <summary>Moves the target's position y to args["y"] over args["time"] seconds.</summary>
	public static void MoveTo(GameObject target, Hashtable args) {
		var t = target.AddComponent<iTween>();
		t.from = target.transform.position.y;
		t.to = Convert.ToSingle(args["y"]);
		t.time = Convert.ToSingle(args["time"]);
	}

	void Update() {
		elapsed += Time.deltaTime;
		float p = Math.Min(elapsed / time, 1);
		float eased = p < 0.5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p);
		transform.position = new Vector3(transform.position.x, from + (to - from) * eased, transform.position.z);
		if (p >= 1) enabled = false;
	}
}
