/*
 * Home-screen controller that loads the saved vibrate and mute settings into static fields and
 * starts or stops looping music to match. It also picks the button sprites for both settings and
 * shows a quit dialog with a cover on the Android back key.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomeManager : SingletonMono<HomeManager> {
	/// <summary>
	/// Static so code in other scenes can read them, as LeaderBoardManager does with mute; the
	/// defaults are vibrate on and sound on.
	/// </summary>
	public static int vibrate = 1;
	public static int mute = 0;
	public GameObject btnvibrate;
	public GameObject btnmute;
	public GameObject dialog;
	public GameObject COVER;
	private bool isShowdialog = false;
	// Use this for initialization

	void Start () {
		dialog.SetActive (false);
		COVER.SetActive (false);
		vibrate = PlayerPrefs.GetInt ("vibrate", 1);
		mute = PlayerPrefs.GetInt ("mute", 0);
		if (mute == 1) {
			this.GetComponent<AudioSource> ().Stop ();
		} else {
			this.GetComponent<AudioSource> ().Play ();			
			this.GetComponent<AudioSource> ().loop=true;
		}

		if (vibrate == 1) {
			btnvibrate.GetComponent<Image>().sprite = Resources.Load("Sprites/vibrate",typeof(Sprite)) as Sprite;
		} else {
			btnvibrate.GetComponent<Image>().sprite = Resources.Load("Sprites/unvibrate",typeof(Sprite)) as Sprite;
		}
		if (mute == 0) {
			btnmute.GetComponent<Image>().sprite = Resources.Load("Sprites/sound",typeof(Sprite)) as Sprite;
		} else {
			btnmute.GetComponent<Image>().sprite = Resources.Load("Sprites/mute",typeof(Sprite)) as Sprite;
		}
	}

	void Update () {
		// isShowdialog keeps the dialog from reopening while the key is held; CancelQuit clears
		// it.
		if (Application.platform ==RuntimePlatform.Android && Input.GetKey(KeyCode.Escape) && !isShowdialog){
			isShowdialog = true;
			dialog.SetActive (true);
			COVER.SetActive (true);
		}
	}

	public void PlayMusic()
	{
		this.GetComponent<AudioSource>().Play();
		this.GetComponent<AudioSource>().loop=true;
	}
	public void StopMusic()
	{
		this.GetComponent<AudioSource>().Stop();
	}
	public void QuitGame()
	{
		Application.Quit();
	}
	public void CancelQuit()
	{
		dialog.SetActive (false);
		COVER.SetActive (false);
		isShowdialog = false;
	}
}
