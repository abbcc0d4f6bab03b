using System;
using UnityEngine;
using Xunit;
using Mode = PLController.GameplayMode;

// The platform layer against the stand-in server: sign-in, the four modes, matches and their scores.
public class PlatformTests
{
	/// <summary>
	/// Reads a text registered with PageManager; if there is none, it finds the object by name and
	/// reads its UI Text. This also covers texts the manager does not hold, such as the dialog's.
	/// </summary>
	public static string Text(string name)
	{
		var text = PageManager.Instance.GetTextGameObject(name);
		return (text != null ? text.textRef : GameObject.Find(name).GetComponent<UnityEngine.UI.Text>()).text;
	}

	/// <summary>
	/// Returns everything printed during the steps. The last 0.1 second wait lets the login reply
	/// arrive before the caller checks pages.
	/// </summary>
	public static string SignIn(string name, string password, string button = "Leaderboard_User_Button")
	{
		return Play.Do("click " + button, "type Login_Username_InputField " + name, "type Login_Password_InputField " + password, "click Login_Login_Button", "wait 0.1");
	}

	static void Crash()
	{
		// (-320, -102) is where the car sits in its starting lane, so the Boom hits at once. The
		// 1.5 seconds cover the crash and what follows it.
		Play.Place("Boom", -320, -102);
		Play.Do("wait 1.5");
	}

	static void Proxy(bool reachable)
	{
		Environment.SetEnvironmentVariable("http_proxy", reachable ? Play.Proxy : "http://127.0.0.1:9");
	}

	[Fact]
	public void AGuestRaceKeepsTheGamesOwnResultScreenAndSubmitsNothing()
	{
		Play.Start();
		// A guest race runs in Normal mode and hides the platform pages.
		Play.Do("click Leaderboard_Guest_Button");
		Assert.Equal(Mode.Normal, PLController.Instance.gameplayMode);
		Assert.False(Play.Active("/PocketLeague"));
		Assert.True(GloVar.isPlaying);
		// Before pausing, the pause menu's restart button can't be clicked.
		Assert.Contains("no Button /Game/UIMenuPause/BtnRestart", Play.Do("click /Game/UIMenuPause/BtnRestart"));
		Crash();
		Assert.True(Play.Active("/Game/UIMenuResult/BtnPlay"));
		Assert.True(Play.Active("/Game/UIMenuResult/BtnMenu"));
		// A guest race saves neither an unsent score nor a match record.
		Assert.False(PlayerPrefs.HasKey("GAMEDATA") || PlayerPrefs.HasKey("ENDGAME"));
		Play.Do("click /Game/UIMenuResult/BtnMenu");
		Assert.True(Play.Active("/Main"));
		Play.Do("click PocketLeagueButton");
		Assert.True(Play.Active("/PocketLeague/Leaderboard"));

		// After a platform match has hidden them, the next guest race shows its own buttons again.
		SignIn("alice", "alice123");
		Play.Do("toggle PlayMenu_Tournament_Toggle", "wait 0.1", "click PlayMenu_Tournament_Play_Button", "wait 0.1", "click BtnPause", "click BtnResume");
		Crash();
		// This goes back through the game-over button, the tournament page and the profile page to
		// the leaderboard, then starts a guest race and pauses it.
		Play.Do("wait 0.1", "click PocketLeagueGameOverButton", "wait 0.2", "click PlayMenu_Tournament_Back_Button", "click ProfilePage_Back_Button", "click Leaderboard_Guest_Button", "click BtnPause");
		Assert.True(Play.Active("/Game/UIMenuPause/BtnRestart") && Play.Active("/Game/UIMenuPause/BtnMenu"));
		Play.Do("click BtnResume");
		Crash();
		Assert.True(Play.Active("/Game/UIMenuResult/BtnPlay"));
		Assert.True(Play.Active("/Game/UIMenuResult/BtnMenu"));
	}

	[Fact]
	public void UsersAndVipsSignInAndWrongOrEmptyNamesAreRefused()
	{
		Play.Start();
		// A wrong password leaves the login page under the dialog.
		SignIn("alice", "wrong");
		Assert.True(Play.Active("PocketLeagueDialog"));
		Assert.Equal("Wrong password", Text("Dialog_Message_Text"));
		Assert.True(Play.Active("/PocketLeague/Login"));
		// An empty name gets a different message, and no login date is stored.
		Play.Do("click Dialog_Back_Button", "type Login_Username_InputField", "click Login_Login_Button", "wait 0.1");
		Assert.Equal("Unknown player", Text("Dialog_Message_Text"));
		Assert.False(PlayerPrefs.HasKey("LOGINDATE"));

		Play.Do("click Dialog_Back_Button", "click Login_Back_Button");
		SignIn("alice", "alice123");
		Assert.True(Play.Active("/PocketLeague/ProfilePage"));
		Assert.Equal("alice", PlayerData.Instance.Name);
		// alice has three friends, and the first friend's picture is already loaded once sign-in
		// finishes.
		Assert.Equal(3, PlayerData.Instance.FriendList.Count);
		Assert.NotNull(PlayerData.Instance.FriendList[0].ProfilePicTexture);
		// A successful sign-in stores today's date as LOGINDATE.
		Assert.Equal(DateTime.Now.Date, DateTime.Parse(PlayerPrefs.GetString("LOGINDATE")).Date);

		Play.Do("click ProfilePage_Back_Button");
		// The VIP button refuses an account that is not a VIP, even when its password is right.
		SignIn("alice", "alice123", "Leaderboard_VIP_Button");
		Assert.Equal("Not a VIP member", Text("Dialog_Message_Text"));
		Play.Do("click Dialog_Back_Button", "click Login_Back_Button");
		SignIn("bob", "bob123", "Leaderboard_VIP_Button");
		Assert.Equal("bob", PlayerData.Instance.Name);
		// bob is a VIP, and his profile shows a stock of 40.
		Assert.Equal("40", Text("ProfilePage_Stock_Text"));
	}

	[Fact]
	public void EachModeToggleOpensItsPageWithItsDetails()
	{
		Play.Start();
		SignIn("dave", "dave123");
		// GroupChallenge is checked apart because its toggle opens a list of rooms, each with its
		// own page.
		foreach (var mode in new[] { "QuickMatch", "Tournament", "Practice" })
		{
			Play.Do("toggle PlayMenu_" + mode + "_Toggle", "wait 0.1");
			Assert.True(Play.Active("/PocketLeague/PlayMenu_" + mode));
			// The name of currentPage matches the mode's name.
			Assert.Equal(mode, PLController.Instance.currentPage.ToString());
			Assert.NotEmpty(Text("PlayMenu_" + mode + "_Detail_Text"));
			Play.Do("click PlayMenu_" + mode + "_Back_Button");
			Assert.True(Play.Active("/PocketLeague/ProfilePage"));
		}

		Play.Do("toggle PlayMenu_GroupChallenge_Toggle", "wait 0.1");
		Assert.Equal(Mode.GroupChallenge, PLController.Instance.gameplayMode);
		Assert.Equal("Challengers", Text("PlayMenu_GroupChallenge_Room2_Name_Text"));
		Assert.Equal("3/4", Text("PlayMenu_GroupChallenge_Room2_Player_Text"));
		Play.Do("click PlayMenu_GroupChallenge_Room2_Button");
		Assert.True(Play.Active("/PocketLeague/PlayMenu_GroupChallengeRoom"));
		Assert.Equal("carol", Text("PlayMenu_GroupChallengeRoom_Player1_Text"));
	}

	[Fact]
	public void AQuickMatchSendsItsBetAndARefusedStartOffersRetryAndBack()
	{
		Play.Start();
		SignIn("carol", "carol123");
		// The server refuses carol's bet of 500, so no race begins and the page stays on
		// QuickMatch.
		Play.Do("toggle PlayMenu_QuickMatch_Toggle", "wait 0.1", "type PlayMenu_QuickMatch_Bet_InputField 500", "click PlayMenu_QuickMatch_Play_Button", "wait 0.1");
		Assert.Equal("Not enough stock", Text("Dialog_Message_Text"));
		Assert.False(GloVar.isPlaying);
		Play.Do("click Dialog_Back_Button");
		Assert.True(Play.Active("/PocketLeague/PlayMenu_QuickMatch"));
		Assert.Equal(PLController.Page.QuickMatch, PLController.Instance.currentPage);

		// A bet of 30 is sent while the proxy fails. The dialog offers Retry, and a retry through
		// the working proxy starts the match.
		Play.Do("type PlayMenu_QuickMatch_Bet_InputField 30");
		Proxy(false);
		Play.Do("click PlayMenu_QuickMatch_Play_Button", "wait 0.1");
		Assert.True(Play.Active("Dialog_Retry_Button"));
		Proxy(true);
		Play.Do("click Dialog_Retry_Button", "wait 0.1");
		Assert.False(Play.Active("PocketLeagueDialog"));
		Assert.True(GloVar.isPlaying);
		Assert.Equal(PLController.Page.QuickMatchGame, PLController.Instance.currentPage);
		// Outside Normal mode the pause menu offers only Resume.
		Play.Do("click BtnPause");
		Assert.False(Play.Active("/Game/UIMenuPause/BtnRestart") || Play.Active("/Game/UIMenuPause/BtnMenu"));
		Play.Do("click BtnResume");
		Play.Do("wait 0.5");
		Crash();
		Play.Do("wait 0.1", "click PocketLeagueGameOverButton", "wait 0.1");
		// After the game-over button reports the match, the first stock entry reads 60.
		Assert.Equal("60", PlayerData.Instance.PlayerStock[0].amount);
	}

	/// <summary>
	/// Each mode is paired with the value it saves as GAMEMODE.
	/// </summary>
	[Theory]
	[InlineData("QuickMatch", "QUICKMATCH")]
	[InlineData("GroupChallenge", "GROUPCHALLENGE")]
	[InlineData("Tournament", "TOURNAMENT")]
	[InlineData("Practice", "PRACTICE")]
	public void AMatchStartsSubmitsItsScoreAndReturnsToItsPage(string mode, string saved)
	{
		Play.Start();
		SignIn("erin", "erin123");
		Play.Do("toggle PlayMenu_" + mode + "_Toggle", "wait 0.1");
		// GroupChallenge needs a room chosen first, and its Play button is on the room page.
		if (mode == "GroupChallenge") Play.Do("click PlayMenu_GroupChallenge_Room1_Button");
		Play.Do("click " + (mode == "GroupChallenge" ? "PlayMenu_GroupChallengeRoom" : "PlayMenu_" + mode) + "_Play_Button");
		// GAMEMODE and the STARTGAME record are written on the click, before the wait lets the
		// server's answer start the race.
		Assert.Equal(saved, PlayerPrefs.GetString("GAMEMODE"));
		Assert.Contains("User:erin,Member:0", PlayerPrefs.GetString("STARTGAME"));
		Assert.Contains(",mode:" + mode + ",start:", PlayerPrefs.GetString("STARTGAME"));
		Play.Do("wait 0.1");
		Assert.True(GloVar.isPlaying);
		Assert.False(Play.Active("/PocketLeague"));
		Assert.Equal(mode + "Game", PLController.Instance.currentPage.ToString());

		// After the crash, the game's own Menu button stays hidden. ENDGAME keeps the start record
		// with an end time added, STARTGAME is removed, and a score that was sent leaves no
		// GAMEDATA or GAMEMODE.
		Crash();
		Assert.False(Play.Active("/Game/UIMenuResult/BtnMenu"));
		Assert.Contains(",mode:" + mode + ",start:", PlayerPrefs.GetString("ENDGAME"));
		Assert.Contains(",end:", PlayerPrefs.GetString("ENDGAME"));
		Assert.False(PlayerPrefs.HasKey("STARTGAME"));
		Assert.False(PlayerPrefs.HasKey("GAMEDATA") || PlayerPrefs.HasKey("GAMEMODE"));
		Assert.True(Play.Active("PocketLeagueGameOverButton"));

		// The wait covers the return to /Main and the reopening of the mode's page with its toggle
		// on.
		Play.Do("click PocketLeagueGameOverButton", "wait 0.2");
		Assert.True(Play.Active("/Main"));
		Assert.True(Play.Active("/PocketLeague/" + (mode == "GroupChallenge" ? "PlayMenu_GroupChallenge" : "PlayMenu_" + mode)));
		Assert.True(PageManager.Instance.GetToggleGameObject("PlayMenu_" + mode + "_Toggle").toggleRef.isOn);
	}

	[Fact]
	public void TheServerKeepsTheSubmittedScore()
	{
		Play.Start();
		SignIn("bob", "bob123");
		Play.Do("toggle PlayMenu_Tournament_Toggle", "wait 0.1", "click PlayMenu_Tournament_Play_Button", "wait 0.1");
		// Both score fields are set, so the submitted score starts from 5000. The range allows the
		// little that is added before the Boom hits.
		GloVar.currentScore = GloVar.behindScore = 5000;
		Crash();
		Play.Do("wait 0.1", "click PocketLeagueGameOverButton", "wait 0.2", "click PlayMenu_Tournament_Back_Button", "click ProfilePage_Back_Button");
		// A second sign-in reads the best score back from the server.
		SignIn("bob", "bob123");
		Assert.InRange(double.Parse(PlayerData.Instance.BestScore), 5000, 5002);
	}

	[Fact]
	public void AFailedSubmitOrStockCountOffersRetry()
	{
		Play.Start();
		SignIn("dave", "dave123");
		Play.Do("toggle PlayMenu_Practice_Toggle", "wait 0.1", "click PlayMenu_Practice_Play_Button", "wait 3");
		// With the proxy failing at the crash, the score can't be sent: the dialog offers only
		// Retry and keeps the score in GAMEDATA.
		Proxy(false);
		Crash();
		Assert.True(Play.Active("Dialog_Retry_Button"));
		Assert.False(Play.Active("Dialog_Back_Button"));
		// Practice sends its play time, in whole seconds, as its score; the password is kept encrypted.
		var unsent = PlayerPrefs.GetString("GAMEDATA").Split(' ');
		Assert.Equal("dave123", Encrypt.Decrypt(unsent[1], "ENCRYPTION_KEY_PLACEHOLDER"));
		// The encrypted password is blanked so the other fields can be compared as a fixed string;
		// the empty field leaves two spaces.
		unsent[1] = "";
		Assert.Equal("dave  0 1 0 Practice 4 4", string.Join(" ", unsent));
		Proxy(true);
		// A retry that reaches the server clears GAMEDATA and shows the game-over button.
		Play.Do("click Dialog_Retry_Button", "wait 0.1");
		Assert.False(PlayerPrefs.HasKey("GAMEDATA"));
		Assert.True(Play.Active("PocketLeagueGameOverButton"));

		// The game-over button's own request can fail too, and its retry opens the practice page.
		Proxy(false);
		Play.Do("click PocketLeagueGameOverButton", "wait 0.1");
		Assert.True(Play.Active("Dialog_Retry_Button"));
		Proxy(true);
		Play.Do("click Dialog_Retry_Button", "wait 0.1");
		Assert.True(Play.Active("/PocketLeague/PlayMenu_Practice"));
	}

	[Fact]
	public void AScoreLeftUnsentIsSentAgainOnlyOnTheDayOfTheLogin()
	{
		// An unsent tournament score in GAMEDATA's space-separated layout, with the password
		// encrypted as the game stores it.
		string unsent = "alice " + Encrypt.EncryptText("alice123", "ENCRYPTION_KEY_PLACEHOLDER") + " 0 1 0 Tournament 700 0";
		Play.Start(() =>
		{
			PlayerPrefs.SetString("GAMEDATA", unsent);
			// With the last login a day back, starting the game leaves the score unsent.
			PlayerPrefs.SetString("LOGINDATE", DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss"));
		});
		Play.Do("wait 0.1");
		Assert.Equal(unsent, PlayerPrefs.GetString("GAMEDATA"));

		// A login a year back also leaves it unsent.
		PlayerPrefs.SetString("LOGINDATE", DateTime.Now.AddYears(-1).ToString("yyyy-MM-dd HH:mm:ss"));
		Play.Restart();
		Play.Do("wait 0.1");
		Assert.Equal(unsent, PlayerPrefs.GetString("GAMEDATA"));

		// Only a login dated today sends the score and clears GAMEDATA.
		PlayerPrefs.SetString("LOGINDATE", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
		Play.Restart();
		Play.Do("wait 0.1");
		Assert.False(PlayerPrefs.HasKey("GAMEDATA"));

		// Saved before the password was kept encrypted.
		PlayerPrefs.SetString("GAMEDATA", "alice alice123 0 1 0 Tournament 800 0");
		// LOGINDATE is still today, so a plain-text password is sent too, and the server's best
		// score becomes 800.
		Play.Restart();
		Play.Do("wait 0.1");
		Assert.False(PlayerPrefs.HasKey("GAMEDATA"));
		SignIn("alice", "alice123");
		Assert.Equal("800", PlayerData.Instance.BestScore);
	}
}
