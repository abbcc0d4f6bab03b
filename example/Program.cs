// The platform layer's public calls that the game never makes, under the same stand-ins (./play example).
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public static class ExampleProgram
{
	static void Main()
	{
		// PlayerPrefs here has a settable path; pointing it at a file in the temp folder and then
		// calling DeleteAll means each run starts with no stored keys, which the first FreeGame
		// call relies on to show its default.
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "example-PlayerPrefs.json");
		PlayerPrefs.DeleteAll();
		// The scene is built and one frame is run before any call below, because later steps look
		// up objects by name, such as /PocketLeague.
		Scene.Build();
		Engine.Frame();

		Console.WriteLine("# AdManager's ads: FreeGame by default, then as stored; GameOver twice; the banner");
		AdManager.FreeGame();
		// Storing a value under AD_ON_FREEGAME between the two FreeGame calls changes what the
		// second call does.
		PlayerPrefs.SetString("AD_ON_FREEGAME", "7");
		AdManager.FreeGame();
		AdManager.GameOver();
		AdManager.GameOver();
		AdManager.Banner(true);
		AdManager.Banner(false);

		Console.WriteLine("# AdManager's alerts");
		// The first purchase has an empty consume id; after it is answered with Buy, the print
		// shows whether BuyConsumeComplete was left null.
		AdManager.AddCallBack(() => Console.WriteLine("callback: 100 coins granted"));
		AdManager.BuyConsume("Shop", "Buy 100 coins?", new[] { "Buy", "Cancel" }, "");
		// FreeGame is called while the purchase alert is still open, before it is answered.
		AdManager.FreeGame();
		EtceteraAndroidManager.AnswerAlert("Buy");
		Console.WriteLine("callbacks dropped: " + (AdManager.BuyConsumeComplete == null));
		int granted = 0;
		// The second purchase carries a consume id, and granted counts how many times the callback
		// runs once Buy is answered.
		AdManager.AddCallBack(() => granted++);
		AdManager.BuyConsume("Shop", "Buy the coin pack?", new[] { "Buy", "Cancel" }, "coins_100");
		EtceteraAndroidManager.AnswerAlert("Buy");
		Console.WriteLine("callbacks run with a consume id: " + granted);
		// The quit alert is answered Yes once, then answered No with timeScale at 0, and timeScale
		// is printed to show what the No answer left it at.
		AdManager.BuyConsume("Quit", "Quit the game?", new[] { "Yes", "No" }, "");
		EtceteraAndroidManager.AnswerAlert("Yes");
		Time.timeScale = 0;
		AdManager.BuyConsume("Quit", "Quit the game?", new[] { "Yes", "No" }, "");
		EtceteraAndroidManager.AnswerAlert("No");
		Console.WriteLine("timeScale: " + Time.timeScale);

		Console.WriteLine("# PLAdvertManager");
		// The banner Image is handed to PLAdvertManager through SetAdsObject before
		// RetrieveAdvert, and Engine.Run advances time so the fetch can finish and set the
		// banner's sprite.
		Image banner = new GameObject("AdBanner").AddComponent<Image>();
		PLAdvertManager ads = PLAdvertManager.Instance;
		ads.SetAdsObject(banner.gameObject);
		ads.RetrieveAdvert();
		Engine.Run(0.1f);
		Sprite sprite = banner.sprite;
		Console.WriteLine(sprite != null ? "ad image on the banner: " + sprite.texture.width + "x" + sprite.texture.height : "no ad image");
		ads.LoadAdvertLink();
		ads.ShowAdmobInterstitialAd();
		// FailToReceive reports the interstitial as failed with "no fill" right after it is asked
		// for.
		AdmobAdAgent.FailToReceive("no fill");
		// http_proxy is saved, pointed at a proxy that can't be reached for the second fetch, then
		// restored, and the banner's sprite must still be the same object afterwards.
		string proxy = Environment.GetEnvironmentVariable("http_proxy");
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
		ads.RetrieveAdvert();
		Engine.Run(0.1f);
		Environment.SetEnvironmentVariable("http_proxy", proxy);
		Console.WriteLine("ad server out of reach, banner unchanged: " + (banner.sprite == sprite));

		Console.WriteLine("# GameReport.SubmitRecord");
		// A fixed LOGINDATE is stored first, so the record that GameReport builds has a known
		// login time.
		PlayerPrefs.SetString("LOGINDATE", "2024-05-01 09:30:00");
		GameReport.Instance.RecordStartGame(PLController.GameplayMode.Practice, "alice", "0", "1", "1");
		GameReport.Instance.RecordEndGame();
		// Console output goes to a StringWriter while SubmitRecord runs, so the mail it prints can
		// be captured, echoed, and then parsed.
		TextWriter stdout = Console.Out;
		StringWriter mail = new StringWriter();
		Console.SetOut(mail);
		GameReport.Instance.SubmitRecord();
		Console.SetOut(stdout);
		Console.Write(mail);
		string body = mail.ToString().Trim();
		// The text after the last "body " (the +5 skips those five characters) is decrypted with
		// the key GameReport uses, and the result is compared with the stored ENDGAME value.
		string history = Encrypt.Decrypt(body.Substring(body.LastIndexOf("body ") + 5), "ENCRYPTION_KEY_PLACEHOLDER");
		Console.WriteLine("decrypted: " + history);
		Console.WriteLine("same as ENDGAME: " + (history == PlayerPrefs.GetString("ENDGAME")));

		Console.WriteLine("# Email.CallEmail: skipped on LinuxPlayer, the native mail composer on IPhonePlayer");
		Email.CallEmail("My score", "I scored 120 points.", "friend@mail.example");
		// The platform is switched to IPhonePlayer for the second call only and set back to
		// LinuxPlayer after it.
		Application.platform = RuntimePlatform.IPhonePlayer;
		Email.CallEmail("My score", "I scored 120 points.", "friend@mail.example");
		Application.platform = RuntimePlatform.LinuxPlayer;

		Console.WriteLine("# IOManager");
		IOManager io = IOManager.Instance;
		Toggle toggle = new GameObject("ExampleToggle").AddComponent<Toggle>();
		InputField field = new GameObject("ExampleField").AddComponent<InputField>();
		int callbacks = 0;
		// callbacks counts every run. RemoveCustomCallBack is then given null for each control,
		// and the second round of changes shows how many callbacks still fire.
		io.SetCustomCallBack(toggle, on => { callbacks++; Console.WriteLine("toggle callback: " + on); });
		io.SetCustomCallBack(field, text => { callbacks++; Console.WriteLine("input field callback: " + text); });
		toggle.isOn = true;
		field.onEndEdit.Invoke("hello");
		int before = callbacks;
		io.RemoveCustomCallBack(toggle, null);
		io.RemoveCustomCallBack(field, null);
		toggle.isOn = false;
		field.onEndEdit.Invoke("again");
		Console.WriteLine("callbacks run before RemoveCustomCallBack: " + before + ", after: " + (callbacks - before));
		// The PocketLeague root is looked up by path before ChangeScene(2); the print then shows
		// child 2's name and whether it is active.
		Transform pages = GameObject.Find("/PocketLeague").transform;
		io.ChangeScene(2);
		Console.WriteLine("ChangeScene(2): " + pages.GetChild(2).name + " shown " + pages.GetChild(2).gameObject.activeSelf);
	}
}
