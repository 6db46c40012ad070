using UnityEngine;

public class DiemEffect : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// A sorting order of 20 draws the score text above sprites with a lower order on the
		// Default layer.
		this.gameObject.GetComponent<MeshRenderer> ().sortingLayerName = "Default";
		this.gameObject.GetComponent<MeshRenderer> ().sortingOrder = 20;
		iTween.MoveTo (this.gameObject, iTween.Hash ("y",this.transform.position.y+0.2f, "time", 0.8f, "easetype", iTween.EaseType.easeInOutQuad));
		// The lifetime matches the 0.8 s tween, so the object is removed when it has finished
		// rising.
		Destroy (this.gameObject,0.8f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
