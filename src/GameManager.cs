/*
 * Runs one round of the dice game: Xoc, from a button or a strong enough shake, shows the covered
 * plate, rolls three dice and arms Mo. Mo copies the stored results into the result sprites and
 * re-arms shaking. Rolls pass through the rule chain in CheckRules: when a 1 turns up, a follow-up
 * value is queued and forced onto a random die in the next roll. Start loads sounds and dice
 * sprites, applies the saved mute setting and sets up the ad banner. chuaxoc, chophepxoc and
 * canOpen together decide whether rolling, opening and shake sounds are live.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameManager : SingletonMono<GameManager> {
	public GameObject dia;
	public GameObject btnMo;
	public GameObject btnXoc;
	public GameObject btnSound;
	public GameObject btnMute;
	public UILabel info;
	private Animator diaAnimator;
	/// <summary>
	/// Keyed 1 to 6 by face value: hinh feeds the result sprites, and hinh1 feeds the three visible
	/// faces of each die.
	/// </summary>
	private Dictionary<int,Sprite> hinh;
	private Dictionary<int,Sprite> hinh1;
	public GameObject result1;
	public GameObject result2;
	public GameObject result3;
	public GameObject xingau1;//xung cua con xi ngau thu 1 -> render tren animator
	public GameObject xingau2;
	public GameObject xingau3;
	/// <summary>
	/// Face values from 1 to 6 for the last roll; Mo reads them.
	/// </summary>
	public int kq1;//bien luu ket qua 
	public int kq2;
	public int kq3;
	/// <summary>
	/// chuaxoc means ready to roll, chophepxoc means rolled and shakes still play sound, and
	/// canOpen means Mo may reveal.
	/// </summary>
	public bool chuaxoc=false;
	public bool dangcho = false;
	private bool canOpen = false;
	private bool chuareset = false;
	private bool chophepxoc = false;
	public Dictionary<int,AudioClip> clips;
	public int mute;

	private string AD_INTERSTITIAL_KEY = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";
	private string AD_UNI_KEY = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";

	//Config:
	private Loai con_de_so_sanh = Loai.X1;

	//Private:
	private Dictionary<int,Loai> mang_rule_da_co = new Dictionary<int, Loai>();
	/// <summary>
	/// Next rule position, from 1 to 5; it is reset to 1 when the history reaches five entries.
	/// </summary>
	private int lan = 1;
	/// <summary>
	/// Value to force into the next roll; -1 means nothing is queued.
	/// </summary>
	private int con_tiep_theo = -1;

	/// <summary>
	/// Static, so the plugin and banner are created only by the first GameManager to start, and
	/// later ones reuse it.
	/// </summary>
	public static AdMobPlugin admod = null;

	// Use this for initialization
	void Start () {
		btnXoc.SetActive (true);
		btnMo.SetActive (false);
		clips = new Dictionary<int, AudioClip> ();
		clips.Add (1, Resources.Load("Sound/home",typeof(AudioClip)) as AudioClip);
		clips.Add (2, Resources.Load ("Sound/main", typeof(AudioClip)) as AudioClip);
		clips.Add (3, Resources.Load ("Sound/dice", typeof(AudioClip)) as AudioClip);

		// Integer Random.Range excludes the upper bound, so this yields 1 or 2 and picks one of
		// the two music clips.
		int temp = Random.Range (1, 3);
		AudioClip c = null;
		if (temp == 1) {
			c = clips[1];
		} else {
			c = clips[2];
		}

		// Same "mute" key that HomeManager reads and Mute writes; 1 stops the music and shows
		// btnSound, otherwise the music loops and btnMute shows.
		mute = PlayerPrefs.GetInt ("mute", 0);
		this.GetComponent<AudioSource> ().clip = c;
		if (mute == 1) {
			this.GetComponent<AudioSource> ().Stop ();
			btnSound.SetActive (true);
			btnMute.SetActive (false);
		} else {
			this.GetComponent<AudioSource> ().Play ();			
			this.GetComponent<AudioSource> ().loop=true;
			btnSound.SetActive (false);
			btnMute.SetActive (true);
		}



		dia.SetActive (false);
		hinh = new Dictionary<int, Sprite> ();
		hinh1 = new Dictionary<int, Sprite>();
		hinh.Add (1, Resources.Load ("1", typeof(Sprite)) as Sprite);
		hinh.Add (2, Resources.Load ("2", typeof(Sprite)) as Sprite);
		hinh.Add (3, Resources.Load ("3", typeof(Sprite)) as Sprite);
		hinh.Add (4, Resources.Load ("4", typeof(Sprite)) as Sprite);
		hinh.Add (5, Resources.Load ("5", typeof(Sprite)) as Sprite);
		hinh.Add (6, Resources.Load ("6", typeof(Sprite)) as Sprite);

		hinh1.Add (1, Resources.Load ("n1", typeof(Sprite)) as Sprite);
		hinh1.Add (2, Resources.Load ("n2", typeof(Sprite)) as Sprite);
		hinh1.Add (3, Resources.Load ("n3", typeof(Sprite)) as Sprite);
		hinh1.Add (4, Resources.Load ("n4", typeof(Sprite)) as Sprite);
		hinh1.Add (5, Resources.Load ("n5", typeof(Sprite)) as Sprite);
		hinh1.Add (6, Resources.Load ("n6", typeof(Sprite)) as Sprite);
		result1.GetComponent<UI2DSprite>().sprite2D=hinh[4];
		result2.GetComponent<UI2DSprite>().sprite2D=hinh[4];
		result3.GetComponent<UI2DSprite>().sprite2D=hinh[4];


		xingau1.transform.FindChild("1").GetComponent<SpriteRenderer>().sprite = hinh1[4];
		xingau1.transform.FindChild("2").GetComponent<SpriteRenderer>().sprite = hinh1[6];
		xingau1.transform.FindChild("3").GetComponent<SpriteRenderer>().sprite = hinh1[5];

		xingau2.transform.FindChild("1").GetComponent<SpriteRenderer>().sprite = hinh1[4];
		xingau2.transform.FindChild("2").GetComponent<SpriteRenderer>().sprite = hinh1[6];
		xingau2.transform.FindChild("3").GetComponent<SpriteRenderer>().sprite = hinh1[5];

		xingau3.transform.FindChild("1").GetComponent<SpriteRenderer>().sprite =hinh1[4];
		xingau3.transform.FindChild("2").GetComponent<SpriteRenderer>().sprite = hinh1[6];
		xingau3.transform.FindChild("3").GetComponent<SpriteRenderer>().sprite = hinh1[5];

		chuaxoc = true;



		if (admod == null)
		{
			admod = this.GetComponent<AdMobPlugin>();
			admod.CreateBanner(AD_UNI_KEY, AdMobPlugin.AdSize.SMART_BANNER, false, AD_INTERSTITIAL_KEY, false);
		}
		admod.RequestAd();
		admod.ShowBanner ();
	}

	public void ShowBannerAdvertisement()
	{
		admod.ShowBanner();
	}

	public void ShowInterstitial()
	{
		admod.ShowInterstitial();
		
		// Unsubscribes itself, so when hooked to InterstitialLoaded it shows the ad only once.
		AdMobPlugin.InterstitialLoaded -= ShowInterstitial;
	}
	
	void OnEnable() {
		AdMobPlugin.InterstitialLoaded += HandleInterstitialLoaded;
	}
	
	void OnDisable() {
		AdMobPlugin.InterstitialLoaded -= HandleInterstitialLoaded;

	}
	
	void HandleInterstitialLoaded ()
	{

	}

	/// <summary>
	/// Cancelling the pending HideInfo first keeps the label up for a full 2 seconds after the
	/// latest message.
	/// </summary>
	private void ShowInfo (string message) {
		CancelInvoke ("HideInfo");
		info.gameObject.SetActive(true);
		info.text = message;
		Invoke ("HideInfo", 2);
	}
	private void HideInfo () {
		info.gameObject.SetActive(false);
	}
	public void Xoc(){
		if (chuaxoc) {
			chophepxoc = true;
			PlayXocSound();
			btnXoc.SetActive (false);
			btnMo.SetActive (true);
			dia.SetActive (true);
			chuaxoc = false;
			Handheld.Vibrate ();
			RandomXiNgau ();
			canOpen = true;
		}
	}
	/// <summary>
	/// Đoạn code xóc điện thoại mỗi lần sẽ random ra bộ kết quả mới.
	/// </summary>
	void Update () {	
		if (chuaxoc) {
			Vector3 dir = Vector3.zero;
			// Uses device y and x acceleration: for example (0.8, -0.7) gives 0.49 + 0.64 = 1.13,
			// which is above 1, so the phone counts as shaken.
			dir.x = -Input.acceleration.y;
			dir.z = Input.acceleration.x;
			if (dir.sqrMagnitude > 1) {
				Handheld.Vibrate ();
				Xoc();
			}
		}
		// After a roll, further shakes only vibrate and play the sound; in the frame where Xoc
		// fires, this block runs as well.
		if (chophepxoc) {
			Vector3 dir = Vector3.zero;
			dir.x = -Input.acceleration.y;
			dir.z = Input.acceleration.x;
			if (dir.sqrMagnitude > 1) {
				Handheld.Vibrate ();
				PlayXocSound();
			}
		}
		if (Application.platform ==RuntimePlatform.Android && Input.GetKey(KeyCode.Escape) ){
			Application.Quit();
		}
	}

	private void PlayXocSound()
	{
		if(mute==0)
			AudioSource.PlayClipAtPoint(clips[3],Vector3.zero);
	}

	//ham mo lam result de show ra ket qua
	public void Mo(){
		// Guarded by canOpen, so a second call before the next roll does nothing.
		if (canOpen) {
			canOpen = false;
			chuaxoc = true;
			chophepxoc = false;
			result1.GetComponent<UI2DSprite>().sprite2D=hinh[kq1];
			result2.GetComponent<UI2DSprite>().sprite2D=hinh[kq2];
			result3.GetComponent<UI2DSprite>().sprite2D=hinh[kq3];
			dia.SetActive (false);
			btnXoc.SetActive (true);
			btnMo.SetActive (false);
		}
	}
	public void RandomXiNgau(){
		bool canCheckRule = false;
		// With nothing queued, all three dice are checked against the rule; with a value queued,
		// the dice are rolled unchecked and the value is placed afterwards.
		if (con_tiep_theo < 0) {
			canCheckRule = true;		
		}
		int x1 = Random.Range (1, 7);
		if(canCheckRule)
			CheckRules (x1);
		kq1 = x1;
		int x2 = Random.Range (1, 7);
		kq2 = x2;
		if(canCheckRule)
			CheckRules (x2);
		int x3 = Random.Range (1, 7);
		kq3 = x3;
		if(canCheckRule)
			CheckRules (x3);

		if (!canCheckRule) {		

			// Picks die 1, 2 or 3 to receive the queued value, clears the queue, then checks only
			// the first die, in order, that shows 1, which can queue the next value.
			int random = Random.Range (1, 4);
			if (random == 1) {
				x1 = con_tiep_theo;
				kq1 = x1;
			} else if (random == 2) {
				x2 = con_tiep_theo;
				kq2 = x2;
			} else if (random == 3) {
				x3 = con_tiep_theo;
				kq3 = x3;
			}
			con_tiep_theo = -1;
			//					Check Rule	
			if (x1 == (int)con_de_so_sanh) {
				CheckRules (x1);
			} else if (x2 == (int)con_de_so_sanh) {
				CheckRules (x2);
			} else if (x3 == (int)con_de_so_sanh) {
				CheckRules (x3);
			}	
		}
		// xingau1 is drawn from the second value and xingau2 from the first, while xingau3 uses
		// the third.
		SetHinhChoXiNgau (xingau1,x2);

		SetHinhChoXiNgau (xingau2,x1);

		SetHinhChoXiNgau (xingau3,x3);


	}

	private void SetHinhChoXiNgau(GameObject xingau,int index)
	{
		// The front face is the rolled value, and the other two faces are redrawn until all three
		// differ, which always ends since six values exist; index must be 1 to 6 to be a key of
		// hinh1.
		xingau.transform.FindChild("1").GetComponent<SpriteRenderer>().sprite = hinh1[index];
		int r = Random.Range (1, 7);
		while (r == index) {
			r = Random.Range (1, 7);
		}
		xingau.transform.FindChild("2").GetComponent<SpriteRenderer>().sprite = hinh1[r];
		int r2 = Random.Range (1, 7);
		while (r2 == index || r2 == r) {
			r2 = Random.Range (1, 7);
		}
		xingau.transform.FindChild("3").GetComponent<SpriteRenderer>().sprite = hinh1[r2];
	}

	public void Exit(){
		Application.Quit();
	}
	public void Mute(){
		// Toggles and saves the flag; afterwards btnSound is visible while muted and btnMute while
		// sound is on.
		if (mute == 0) {
			mute=1;		
		} else {
			mute=0;
		}
		PlayerPrefs.SetInt ("mute", mute);
		if (mute == 1) {
			this.GetComponent<AudioSource> ().Stop ();
		} else {
			this.GetComponent<AudioSource> ().Play ();			
			this.GetComponent<AudioSource> ().loop=true;
		}
		btnSound.SetActive (true);
		btnMute.SetActive (false);
		if (mute == 0) {
			btnSound.SetActive (false);
			btnMute.SetActive (true);
		}
	}

	private void CheckRules(int loai)
	{
		// Clearing at five entries, before anything is added, keeps Add from meeting a duplicate
		// key once lan restarts at 1.
		if (mang_rule_da_co.Count >= 5) {
			mang_rule_da_co.Clear();
			lan = 1;
				}

		// Only a 1 with nothing queued advances the chain: lan 1 to 5 queue 2, 4, 6, 1 and 3 in
		// turn. For example, a roll of (3,1,5) at lan 1 queues 2, and the next roll puts a 2 on a
		// random die. When lan 4 queues a 1, the next roll always contains a 1, which at lan 5
		// immediately queues 3.
		if (loai == (int)con_de_so_sanh && con_tiep_theo < 0) {
			if(lan == 1){
				mang_rule_da_co.Add(lan,Loai.X1);
				lan++;
				con_tiep_theo = (int)Loai.X2;
			}else if(lan == 2){
				mang_rule_da_co.Add(lan,Loai.X3);
				lan++;
				con_tiep_theo = (int)Loai.X4;
			}else if(lan == 3){
				mang_rule_da_co.Add(lan,Loai.X5);
				lan++;
				con_tiep_theo = (int)Loai.X6;
			}else if(lan == 4){
				mang_rule_da_co.Add(lan,Loai.X5);
				lan++;
				con_tiep_theo = (int)Loai.X1;
			}else if(lan == 5){
				mang_rule_da_co.Add(lan,Loai.X1);
				lan++;
				con_tiep_theo = (int)Loai.X3;
			}
		}
	}
}
