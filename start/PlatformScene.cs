/*
 * Builds the platform UI as plain objects whose name suffix decides the component each gets, so
 * that PageManager can find them by name. Pages go under the PocketLeague root, list pages get
 * numbered rows, and PageManager is added last. The dialog, game-over screen, loading wheel and
 * PocketLeagueButton sit under a separate overlay root, which PageManager doesn't scan or switch.
 */
using UnityEngine;
using UnityEngine.UI;

// The platform layer's scene objects: PLController, GameReport, the pages under PocketLeague and the overlay.
public static class PlatformScene
{
	public static void Build()
	{
		new GameObject("PLController").AddComponent<PLController>();
		new GameObject("GameReport").AddComponent<GameReport>();

		Transform root = new GameObject("PocketLeague").transform;
		Add(Child(root, "Leaderboard"), "Leaderboard_Guest_Button", "Leaderboard_User_Button", "Leaderboard_VIP_Button");
		Add(Child(root, "Login"), "Login_Username_InputField", "Login_Password_InputField", "Login_Login_Button", "Login_Back_Button");
		Add(Child(root, "ProfilePage"), "ProfilePage_Image", "ProfilePage_Name_Text", "ProfilePage_Rank_Text", "ProfilePage_RankPoint_Text",
			"ProfilePage_BestScore_Text", "ProfilePage_Stock_Text", "PlayMenu_QuickMatch_Toggle", "PlayMenu_GroupChallenge_Toggle",
			"PlayMenu_Tournament_Toggle", "PlayMenu_Practice_Toggle", "ProfilePage_Notification_Button", "ProfilePage_News_Button",
			"ProfilePage_History_Button", "ProfilePage_Friend_Button", "ProfilePage_Rank_Button", "ProfilePage_Back_Button");
		Transform page = Child(root, "PlayMenu_QuickMatch");
		Add(page, "PlayMenu_QuickMatch_Detail_Text", "PlayMenu_QuickMatch_Bet_InputField", "PlayMenu_QuickMatch_Play_Button", "PlayMenu_QuickMatch_Back_Button");
		page.Find("PlayMenu_QuickMatch_Bet_InputField").GetComponent<InputField>().text = "10";
		Rows(Add(Child(root, "PlayMenu_GroupChallenge"), "PlayMenu_GroupChallenge_Back_Button"), "PlayMenu_GroupChallenge_Room{0}", 3, "_Button", "_Name_Text", "_Player_Text", "_Fee_Text");
		Rows(Add(Child(root, "PlayMenu_GroupChallengeRoom"), "PlayMenu_GroupChallengeRoom_Play_Button", "PlayMenu_GroupChallengeRoom_Back_Button"), "PlayMenu_GroupChallengeRoom_Player{0}", 3, "_Text");
		foreach (string mode in new[] { "PlayMenu_Tournament", "PlayMenu_Practice" })
			Add(Child(root, mode), mode + "_Detail_Text", mode + "_Play_Button", mode + "_Back_Button");
		Rows(Add(Child(root, "Info_Notification"), "Info_Notification_Back_Button"), "Info_Notification_{0}", 3, "_Description_Text", "_Description_Button", "_Friend_Icon_Image", "_Game_Icon_Image");
		Rows(Add(Child(root, "Info_News"), "Info_News_Back_Button"), "Info_News_Title", 1, "_Text", "_Description_Text");
		Rows(Add(Child(root, "Info_History"), "Info_History_Back_Button"), "Info_History_Room{0}", 3, "_Game_Text", "_Date_Text", "_Status_Text",
			"_QuickMatch_Icon_Image", "_GroupChallenge_Icon_Image", "_Tournament_Icon_Image", "_Button");
		Rows(Add(Child(root, "FriendPage"), "FriendPage_Search_InputField", "FriendPage_Back_Button"), "FriendPage_Friend{0}", 6, "_Image", "_Name_Text", "_Button");
		Rows(Add(Child(root, "RankPage"), "RankPage_Personal_Button", "RankPage_Friend_Button", "RankPage_Top_Button", "RankPage_Back_Button"), "RankPage_User{0}", 4, "_Image", "_Rank_Text", "_Name_Text");
		// PageManager is added after every page exists, so its Awake finds them even if it runs as
		// soon as the component is added; with a single font, only language index 0 has one.
		root.gameObject.AddComponent<PageManager>().fontType = new[] { new Font("Arial") };

		Transform overlay = new GameObject("PocketLeagueOverlay").transform;
		Add(Child(overlay, "PocketLeagueDialog"), "Dialog_Message_Text", "Dialog_Retry_Button", "Dialog_Back_Button");
		Add(Child(overlay, "PocketLeagueGameOver"), "PocketLeagueGameOverButton");
		Add(overlay, "PocketLeagueLoadingWheel", "PocketLeagueButton");
	}

	static Transform Child(Transform parent, string name)
	{
		Transform child = new GameObject(name).transform;
		child.parent = parent;
		return child;
	}

	// Children named by their UI component; a button gets its label, a child "Text".
	static Transform Add(Transform parent, params string[] names)
	{
		foreach (string name in names)
		{
			GameObject go = Child(parent, name).gameObject;
			// Suffixes are tested in this order, and a name with none of them, such as
			// PocketLeagueLoadingWheel, gets a plain object. A button's label child is named
			// "Text", so the recursive call gives it a Text component.
			if (name.EndsWith("Button"))
			{
				go.AddComponent<Button>();
				Add(go.transform, "Text");
			}
			else if (name.EndsWith("Toggle")) go.AddComponent<Toggle>();
			else if (name.EndsWith("InputField")) go.AddComponent<InputField>();
			else if (name.EndsWith("Text")) go.AddComponent<Text>();
			else if (name.EndsWith("Image")) go.AddComponent<Image>();
		}
		// Returning the parent lets a page be built and passed straight to Rows.
		return parent;
	}

	// List rows: the buttons and icons that PLController shows for filled rows start hidden.
	static void Rows(Transform page, string row, int count, params string[] parts)
	{
		for (int n = 1; n <= count; n++)
		{
			// Example: "FriendPage_Friend{0}" with count 6 gives FriendPage_Friend1 to
			// FriendPage_Friend6, each with children such as FriendPage_Friend1_Name_Text; a
			// pattern with no {0}, such as Info_News_Title, just gives that same name.
			string name = string.Format(row, n);
			Transform child = Add(Child(page, name), System.Array.ConvertAll(parts, part => name + part));
			// FriendPage_Friend1_Image stays visible because it ends in Image but not Icon_Image,
			// while Info_Notification_1_Description_Button is hidden because it ends in Button.
			foreach (string part in parts)
				if (part.EndsWith("Button") || part.EndsWith("Icon_Image")) child.Find(name + part).gameObject.SetActive(false);
		}
	}
}
