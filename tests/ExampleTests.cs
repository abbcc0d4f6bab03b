using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The platform layer's public calls that the game never makes (example/), under the same stand-ins.
public class ExampleTests
{
	/// <summary>
	/// The fragment is escaped so that brackets, dots and colons in "[device] ..." lines match
	/// literally. Matches don't overlap, so output holding "Showing Ads : 4" twice gives 2.
	/// </summary>
	static int Count(string text, string part)
	{
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	[Fact]
	public void FreeGameShowsItsStoredTypeAndGameOverType4EachTime()
	{
		// The type is stored before the scene is built, so FreeGame shows type 7 rather than a
		// default.
		Play.Start(() => PlayerPrefs.SetString("AD_ON_FREEGAME", "7"));
		var shown = Play.Run(() => { AdManager.GameOver(); AdManager.GameOver(); AdManager.FreeGame(); AdManager.Banner(true); });
		Assert.Contains("Showing Ads : 7", shown);
		// Each GameOver call shows type 4, so the two calls give exactly two such lines.
		Assert.Equal(2, Count(shown, "Showing Ads : 4"));
		Assert.Contains("In-Game Banner On", shown);
	}

	[Fact]
	public void AlertsGrantTheCallbacksOnceQuitOrResume()
	{
		Play.Start();
		int granted = 0;
		AdManager.AddCallBack(() => granted++);
		// With an empty product id, answering Buy on the alert runs the added callback directly.
		var output = Play.Run(() => AdManager.BuyConsume("Shop", "Buy coins?", new[] { "Buy", "Cancel" }, ""));
		Assert.Contains("[device] alert \"Shop\": Buy coins? [Buy] [Cancel]", output);
		// FreeGame shows no ad while the alert is still open.
		Assert.DoesNotContain("Showing Ads", Play.Run(AdManager.FreeGame));
		EtceteraAndroidManager.AnswerAlert("Buy");
		Assert.Equal(1, granted);
		// BuyConsumeComplete is cleared once the callbacks have run, so a later answer can't grant
		// them again.
		Assert.Null(AdManager.BuyConsumeComplete);

		// With a product id, answering Buy does not run the callback: the count stays 1, and
		// BuyConsumeComplete is cleared by hand before the next alert.
		AdManager.AddCallBack(() => granted++);
		AdManager.BuyConsume("Shop", "Buy the pack?", new[] { "Buy" }, "coins_100");
		EtceteraAndroidManager.AnswerAlert("Buy");
		Assert.Equal(1, granted);
		AdManager.BuyConsumeComplete = null;

		// Yes quits the application, while No sets the time scale back to 1 after the test froze
		// it at 0.
		Assert.Contains("[device] Application.Quit", Play.Run(() => EtceteraAndroidManager.AnswerAlert("Yes")));
		Time.timeScale = 0;
		EtceteraAndroidManager.AnswerAlert("No");
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void TheAdvertLandsOnItsImageAndOpensItsLink()
	{
		Play.Start();
		// An Image on a named object serves as the banner that the advert's sprite is put on.
		var banner = new GameObject("AdBanner").AddComponent<Image>();
		var ads = PLAdvertManager.Instance;
		ads.SetAdsObject(banner.gameObject);
		// The retrieval is asynchronous: Engine.Run advances the engine for 0.1 seconds so the
		// download finishes before the link is opened.
		var output = Play.Run(() => { ads.RetrieveAdvert(); Engine.Run(0.1f); ads.LoadAdvertLink(); });
		Assert.Equal(4, banner.sprite.texture.width);
		Assert.Contains("[device] open URL http://www.ads.example/offer", output);
		Assert.Contains("[device] AdMob interstitial loaded", output);
		// A failed interstitial load starts another load.
		Assert.Contains("[device] AdMob interstitial loaded", Play.Run(() => AdmobAdAgent.FailToReceive("no fill")));

		var sprite = banner.sprite;
		// The proxy now points at the address used for failure, so the next retrieval fails and
		// must leave the earlier sprite on the banner.
		System.Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
		output = Play.Run(() => { ads.RetrieveAdvert(); Engine.Run(0.1f); });
		Assert.Contains("Retrieve Advert Error", output);
		Assert.Same(sprite, banner.sprite);
		// The failure is counted rather than just found, so each failed interstitial still gives
		// exactly one reload.
		Assert.Equal(1, Count(Play.Run(() => AdmobAdAgent.FailToReceive("no fill")), "[device] AdMob interstitial loaded"));
	}

	[Fact]
	public void TheBugReportMailsTheEncryptedHistory()
	{
		// A fixed login date makes the Date field of the recorded history predictable.
		Play.Start(() => PlayerPrefs.SetString("LOGINDATE", "2026-12-14 09:30:00"));
		GameReport.Instance.RecordStartGame(PLController.GameplayMode.Practice, "alice", "0", "1", "1");
		GameReport.Instance.RecordEndGame();
		// Trim drops the trailing newline, so the last space-separated token of the line is the
		// encrypted body.
		var mail = Play.Run(GameReport.Instance.SubmitRecord).Trim();
		Assert.StartsWith("[device] mail composer: to reports@mail.example, subject Bug Report, body ", mail);
		var body = mail.Substring(mail.LastIndexOf(' ') + 1);
		// The mailed body decrypts with the game's key to exactly the stored ENDGAME record.
		Assert.Equal(PlayerPrefs.GetString("ENDGAME"), Encrypt.Decrypt(body, "ENCRYPTION_KEY_PLACEHOLDER"));
		Assert.StartsWith("User:alice,Member:0,ID:1,World:1,Date:2026-12-14 09:30:00,mode:Practice", PlayerPrefs.GetString("ENDGAME"));
	}

	[Fact]
	public void TheExampleRunsAndTheMailComposerGetsItsThreeFields()
	{
		Play.Start();
		// The example runs as its own process beside the test assembly and inherits the http_proxy
		// that Play.Start set. Standard output is read to the end before WaitForExit, so a full
		// pipe can't stall the child.
		var run = Process.Start(new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Example.dll")) { RedirectStandardOutput = true });
		var output = run.StandardOutput.ReadToEnd();
		run.WaitForExit();
		Assert.Equal(0, run.ExitCode);
		// The composer line must appear exactly once.
		Assert.Equal(1, Count(output, "[device] mail composer: to friend@mail.example, title My score, message I scored 120 points."));
		Assert.Contains("ad image on the banner: 4x4", output);
	}

	[Fact]
	public void IOManagerRunsAndRemovesCustomCallbacksAndChangesPagesByIndex()
	{
		Play.Start();
		var io = IOManager.Instance;
		var toggle = new GameObject("ExampleToggle").AddComponent<Toggle>();
		var field = new GameObject("ExampleField").AddComponent<InputField>();
		string ran = "";
		// Each callback appends to ran, so the final string shows which callbacks ran and with
		// what value.
		io.SetCustomCallBack(toggle, on => ran += "toggle " + on + " ");
		io.SetCustomCallBack(field, text => ran += "field " + text);
		// Setting isOn fires the toggle's change event, which runs the callback with True.
		toggle.isOn = true;
		field.onEndEdit.Invoke("hello");
		// Passing null still removes the callback registered for that control, so the later
		// changes append nothing.
		io.RemoveCustomCallBack(toggle, null);
		io.RemoveCustomCallBack(field, null);
		toggle.isOn = false;
		field.onEndEdit.Invoke("again");
		Assert.Equal("toggle True field hello", ran);

		// The pages are the children of /PocketLeague, and ChangeScene(2) must leave child 2 as
		// the only active one.
		var pages = GameObject.Find("/PocketLeague").transform;
		io.ChangeScene(2);
		Assert.True(pages.GetChild(2).gameObject.activeSelf);
		Assert.Equal(1, Enumerable.Range(0, pages.childCount).Count(i => pages.GetChild(i).gameObject.activeSelf));
	}
}
