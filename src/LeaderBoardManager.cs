using UnityEngine;
using UnityEngine.UI;
public class LeaderBoardManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// This relies on HomeManager.mute already being loaded; otherwise it keeps its default of
		// 0 and music plays.
		if (HomeManager.mute == 1) {
			this.GetComponent<AudioSource> ().Stop ();
		} else {
			this.GetComponent<AudioSource> ().Play ();			
			this.GetComponent<AudioSource> ().loop=true;
		}
		}
	
	// Update is called once per frame
	void Update () {
	
	}
}
