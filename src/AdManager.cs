/*
 * Keeps one AdManager component alive on its own GameObject, created on demand by Instance or
 * Init, and routes the static entry points to it. Ad requests only log the chosen ad type.
 * showAdWithStat picks that type from a static cache, then PlayerPrefs, then a default, and holds
 * back most requests for 60 seconds after the last shown one. Purchase prompts use EtceteraAndroid
 * alerts: ShowMenu sets isInAppPurchase, which blocks ads until alertButtonClicked, subscribed in
 * OnEnable, handles the next button press.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class AdManager : MonoBehaviour {
	private static readonly Dictionary<string, string> REVMOB_ID = new Dictionary<string, string>() {
		{"Android", "REVMOB_APP_ID"},
	};
	
	private bool[] isMobclixOn = {true, false, false, false};
	
	private static readonly string CHARTBOOST_ID = "CHARTBOOST_APP_ID";
	private static readonly string CHARTBOOST_APPSIGN = "CHARTBOOST_APP_SIGNATURE";
	
	private static readonly string FLURRY_ID = "FLURRY_API_KEY";
	
	private bool isInReview = true;
	
	private static readonly Dictionary<string, string> PLIST_SETTING = new Dictionary<string, string>();
	private bool isPlistFirstTime = true;
	
	public static bool isBackFromAds = false;
	private bool isCallLoad = false;
	private bool isInAppPurchase = false;

	private bool adBannerHide = true;
			
	public void Awake() {
	}
	
	/// <summary>
	/// Starts at -60 so the first throttled request passes: at realtime 5, 5 - (-60) = 65 is not
	/// under 60.
	/// </summary>
	public static float lastClickTime = -60f;
	private Texture2D btnCloseTexture, btnCloseTextureDw;
	private Vector2 btnClosePosition, btnCloseSize;

	private bool isBannerTop;
	private int loadTime = 0;
	private void Setup() {
		Debug.Log("Creating RevMob Session");

		Debug.Log("Creating Mobclix Session");
		print("Create Mobclix Ad Banner!!");
		
		Debug.Log("Creating Flurry Session");
	}

	private bool removingMobClix = false;
	/// <summary>
	/// Sets flag 2 only when flags 0 and 1 are on and 3 is off. It clears flag 2 once any of those
	/// conditions stops holding.
	/// </summary>
	private void checkMobclix() {
		//if 0+1 is on and 2+3 is off
		if(isMobclixOn[0] && isMobclixOn[1] && !isMobclixOn[2] && !isMobclixOn[3]) {
			isMobclixOn[2] = true;
		} else if(isMobclixOn[2]) {
			if(!isMobclixOn[0] || !isMobclixOn[1] || isMobclixOn[3]) {
				isMobclixOn[2] = false;
			}
		}
	}
	
	private bool buyingConsume = false;
	
	// Consume Buy	
	public delegate void CallBack();
	public static CallBack BuyConsumeComplete = null;

	/// <summary>
	/// Button must hold at least one label. Only the first two labels are used.
	/// </summary>
	private void ShowMenu(string title, string msg, string[] Button, string consume_id) {
		if(Button.Length > 1) {
			EtceteraAndroid.showAlert(title, msg, Button[0], Button[1]);
		} else {
			EtceteraAndroid.showAlert(title, msg, Button[0]);
		}
		isInAppPurchase = true;
		CONSUME_ID = consume_id;
	}
	
	private void OnEnable() {
		EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClicked;
	}
	
	private void OnDisable() {
		EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClicked;
	}
	
	private string CONSUME_ID = string.Empty;
	/// <summary>
	/// Labels are compared exactly. "Buy" counts only while a purchase prompt is open, "Yes" quits
	/// and "No" restores normal time. Any press closes the purchase state.
	/// </summary>
	private void alertButtonClicked(string str) {
		if(str == "Buy" && isInAppPurchase) {
			if(CONSUME_ID == string.Empty) {
				BuyConsumeComplete();
				BuyConsumeComplete = null;
			}
		} else if(str == "Yes") {
			Application.Quit();
		} else if(str == "No") {
			Time.timeScale = 1f;
		}
		if(isInAppPurchase)
			isInAppPurchase = false;
	}

	public static bool Esc = false;
	
	private void showAdWithStat(string stat, string defaultValue) {
		print("Still in in-app-purchase?? : " + isInAppPurchase + "   " + (Time.realtimeSinceStartup - lastClickTime));
		if(isInAppPurchase) return;	//In-App-Purchase popup is still on
		// The free-game and load stats skip the 60-second wait.
		if(((Time.realtimeSinceStartup - lastClickTime) < 60f) && (stat != "AD_ON_FREEGAME" && stat != "AD_ON_LOAD_1" && stat != "AD_ON_LOAD_2")) return; //Shoud wait more 60 Sec.
		
		// PLIST_SETTING is static and filled from PlayerPrefs on first use, so later PlayerPrefs
		// changes to a cached stat are not seen.
		if(PLIST_SETTING.ContainsKey(stat)) {
			showAd(PLIST_SETTING[stat]);
		} else if(PlayerPrefs.HasKey(stat)) {
			PLIST_SETTING[stat] = PlayerPrefs.GetString(stat);
			showAd(PLIST_SETTING[stat]);
		} else {
			showAd(defaultValue);
		}
		// Only throttled stats restart the window, and only after more than 60 seconds. At exactly
		// 60 the ad shows but lastClickTime stays.
		if((stat != "AD_ON_FREEGAME" && stat != "AD_ON_LOAD_1" && stat != "AD_ON_LOAD_2") && (Time.realtimeSinceStartup - lastClickTime) > 60f) {
			lastClickTime = Time.realtimeSinceStartup;
			print("reset!!");
		}
	}
	
	private void showAd(string adsType) {
		print("Showing Ads : " + adsType);
	}
	
	#region Public Method
	private void MobclixCreate() {

	}
	public static void CreateMobclix() {
		Instance.MobclixCreate();
	}
	private static AdManager instance = null;
	public static AdManager Instance {
		get {
			// Unity's bool check also treats a destroyed component as missing, so a new one is
			// built.
			if(!instance) {
				instance = new GameObject("AdManager").AddComponent<AdManager>();
			}
			return instance;
		}
	}
	/// <summary>
	/// Same creation as Instance, but does nothing when one already exists.
	/// </summary>
	public static void Init() {
		if(!instance) {
			instance = new GameObject("AdManager").AddComponent<AdManager>();
		} else { 
			return; 
		}
	}
	
	// 게임을 로딩 할 때 / Called When Game is Loading
	public static void LoadGame() {
		print("LoadGame Ads");
	}
	
	// 프리 게임을 플레이 할 때 / Called When User Select Free Game - Not a Play Again
	public static void FreeGame() {
		print("Free Game Ads");
		Instance.showAdWithStat("AD_ON_FREEGAME", "2");
	}
	
	// Pause 메뉴 출력 시 / When Pause Button Clicked
	public static void PauseGame() {
		print("Pause Game Ads");
	}
	
	// 게임을 완전히 오버 했을 때 / When redScreen Appear
	public static void GameOver() {
		print("Game Over Ads");
		Instance.showAd("4");
	}

	public static void CheckBanner() {
	}

	public static void Banner(bool isOnBanner) {
		if(isOnBanner) {
			print("In-Game Banner On");
			Instance.adBannerHide = false;
		} else {
			print("In-Game Banner Off");
			Instance.adBannerHide = true;
		}
	}

		/*************************************************
		 * 인앱 컨슘
		 *************************************************/
	public static void BuyConsume(string Title, string msg, string[] Button, string consume_id) {
		Instance.ShowMenu(Title, msg, Button, consume_id);
	}
	
	public static void AddCallBack(CallBack functionName) {
		// += chains handlers, so several can run together; the whole list is dropped after it
		// runs.
		BuyConsumeComplete += functionName;
	}
	#endregion
}
