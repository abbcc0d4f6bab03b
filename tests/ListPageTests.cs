using UnityEngine;
using Xunit;

// The platform's list pages (SetListData pages 3 to 10), filled from the stand-in server.
public class ListPageTests
{
	static string Text(string name)
	{
		return PlatformTests.Text(name);
	}

	/// <summary>
	/// Every test starts a fresh run and signs in, since the list pages are reached only from the
	/// profile page.
	/// </summary>
	static void SignedIn()
	{
		Play.Start();
		PlatformTests.SignIn("alice", "alice123");
	}

	/// <summary>
	/// A name is looked up as a button first and as an image after that. activeInHierarchy is used,
	/// so an element hidden through a parent counts as not shown.
	/// </summary>
	static bool Shown(string name)
	{
		var button = PageManager.Instance.GetButtonGameObject(name);
		return (button != null ? button.buttonGO : PageManager.Instance.GetImageGameObject(name).imageGO).activeInHierarchy;
	}

	[Fact]
	public void NotificationsShowTheirTextMarkAndButton()
	{
		SignedIn();
		Play.Do("click ProfilePage_Notification_Button", "wait 0.1");
		Assert.Equal("bob wants to be your friend.", Text("Info_Notification_1_Description_Text"));
		// Notification 1 is a friend request and notification 2 a game notice, and each shows only
		// its own icon.
		Assert.True(Shown("Info_Notification_1_Friend_Icon_Image"));
		Assert.False(Shown("Info_Notification_1_Game_Icon_Image"));
		Assert.True(Shown("Info_Notification_2_Game_Icon_Image"));
		Assert.False(Shown("Info_Notification_2_Friend_Icon_Image"));
		Assert.True(Shown("Info_Notification_3_Description_Button"));
	}

	[Fact]
	public void NewsShowsTheNewestItemInTheLanguagesFont()
	{
		SignedIn();
		Play.Do("click ProfilePage_News_Button", "wait 0.1");
		Assert.Equal("New season", Text("Info_News_Title_Text"));
		Assert.StartsWith("The new season", Text("Info_News_Title_Description_Text"));
		// The title must use fontType[0], the font chosen for the current language.
		Assert.Same(PageManager.Instance.fontType[0], PageManager.Instance.GetTextGameObject("Info_News_Title_Text").textRef.font);
	}

	[Fact]
	public void HistoryShowsDateStatusTypeIconAndAButtonOnlyWhenCompleted()
	{
		SignedIn();
		Play.Do("click ProfilePage_History_Button", "wait 0.1");
		Assert.Equal("Quick match vs dave", Text("Info_History_Room1_Game_Text"));
		Assert.Equal("2026-12-01", Text("Info_History_Room1_Date_Text"));
		Assert.Equal(TranslateManager.Instance.TranslateText("COMPLETED"), Text("Info_History_Room1_Status_Text"));
		Assert.True(Shown("Info_History_Room1_QuickMatch_Icon_Image"));
		// Room 1 is completed and so has a button; room 2 is not, so its button is hidden.
		Assert.True(Shown("Info_History_Room1_Button"));
		Assert.True(Shown("Info_History_Room2_GroupChallenge_Icon_Image"));
		Assert.False(Shown("Info_History_Room2_QuickMatch_Icon_Image"));
		Assert.False(Shown("Info_History_Room2_Button"));
		Assert.True(Shown("Info_History_Room3_Tournament_Icon_Image"));
	}

	[Fact]
	public void FriendsShowTheirPictureNameAndButtonAndSearchRefillsTheRows()
	{
		SignedIn();
		Play.Do("click ProfilePage_Friend_Button", "wait 0.1");
		Assert.Equal("bob", Text("FriendPage_Friend1_Name_Text"));
		Assert.NotNull(PageManager.Instance.GetImageGameObject("FriendPage_Friend1_Image").imageRef.sprite);
		// alice has three friends, so row 3 has a button and row 4 has none.
		Assert.True(Shown("FriendPage_Friend3_Button"));
		Assert.False(Shown("FriendPage_Friend4_Button"));

		// The search ignores case, so ER finds erin. The rows left unused are emptied and their
		// buttons hidden, while the kept row still gets its picture.
		Play.Do("type FriendPage_Search_InputField ER", "wait 0.1");
		Assert.Equal("erin", Text("FriendPage_Friend1_Name_Text"));
		Assert.NotNull(PageManager.Instance.GetImageGameObject("FriendPage_Friend1_Image").imageRef.sprite);
		Assert.Equal("", Text("FriendPage_Friend2_Name_Text"));
		Assert.False(Shown("FriendPage_Friend2_Button"));

		// A search with no match empties even the first row.
		Play.Do("type FriendPage_Search_InputField nobody", "wait 0.1");
		Assert.Equal("", Text("FriendPage_Friend1_Name_Text"));
		Assert.False(Shown("FriendPage_Friend1_Button"));
	}

	[Fact]
	public void TheRankTabsShowPersonalFriendsAndTopRanks()
	{
		SignedIn();
		// The page opens on the personal tab, whose first row is dave at rank 3.
		Play.Do("click ProfilePage_Rank_Button", "wait 0.1");
		Assert.Equal("dave", Text("RankPage_User1_Name_Text"));
		Assert.Equal("3", Text("RankPage_User1_Rank_Text"));
		Assert.Equal("erin", Text("RankPage_User3_Name_Text"));
		Assert.NotNull(PageManager.Instance.GetImageGameObject("RankPage_User1_Image").imageRef.sprite);
		// The friends tab fills only three rows, one per friend.
		Play.Do("click RankPage_Friend_Button", "wait 0.1");
		Assert.Equal("bob", Text("RankPage_User1_Name_Text"));
		Assert.Equal("", Text("RankPage_User4_Name_Text"));
		// The top tab starts at rank 1 with carol and puts alice in the fourth row.
		Play.Do("click RankPage_Top_Button", "wait 0.1");
		Assert.Equal("carol", Text("RankPage_User1_Name_Text"));
		Assert.Equal("1", Text("RankPage_User1_Rank_Text"));
		Assert.Equal("alice", Text("RankPage_User4_Name_Text"));
	}
}
