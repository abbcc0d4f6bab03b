/*
 * Runs the platform pages. Start looks up the page objects by name and wires every button, toggle
 * and input field through IOManager. ReceiveReply then takes each PLEngine reply: on failure it
 * opens a dialog with retry and back choices, and on success it updates the pages. Every request
 * goes through Request, which shows the loading wheel and starts a PLEngine coroutine with the
 * session fields username, password, version, platform, isMember and world; ReceiveReply hides the
 * wheel again. List pages are filled by RefillList, which blanks a page's rows and then hands each
 * item to SetListData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The platform pages' joins: the callbacks wired in Start and the routing of PLEngine's replies.
public partial class PLController : MonoBehaviour
{
    /// <summary>
    /// Each of QuickMatch, GroupChallenge, Tournament and Practice has a Page member of the same
    /// name, which SelectMode depends on.
    /// </summary>
    public enum GameplayMode { None, Normal, QuickMatch, GroupChallenge, Tournament, Practice }

    /// <summary>
    /// SelectMode turns a mode's name into a Page with Enum.Parse, so renaming a mode here or there
    /// breaks it.
    /// </summary>
    public enum Page
    {
        None, Leaderboard, QuickMatch, GroupChallenge, Tournament, Practice,
        QuickMatchStartingGame, GroupChallengeStartingGame, TournamentStartingGame, PracticeStartingGame,
        QuickMatchGame, GroupChallengeGame, TournamentGame, PracticeGame, ReturningToPocketLeague
    }

    /// <summary>
    /// Set in Awake and used by PLEngine to deliver replies, so the controller that wakes last is
    /// the one that receives them.
    /// </summary>
    public static PLController Instance;

    public GameplayMode gameplayMode;
    public Page currentPage;

    /// <summary>
    /// OnClickGuestButton runs only when set, after the pages close for a guest.
    /// </summary>
    public Action OnClickGuestButton;
    public Action OnStartGame;
    public Action OnCompleteSubmitScore;
    public Action OnCompleteGame;

    /// <summary>
    /// Empty until Login reads the input fields; every request sends them as they stand at that
    /// moment.
    /// </summary>
    private string username = string.Empty;
    private string password = string.Empty;
    private string version = "1.0";
    /// <summary>
    /// Read once, when the controller is created.
    /// </summary>
    private string platform = Application.platform.ToString();
    /// <summary>
    /// "0" or "1", set by the user or VIP button through OpenLogin; GetIsMember checks for "1".
    /// </summary>
    private string isMember = "0";
    private string world = "1";
    /// <summary>
    /// Kept as typed text and replaced when editing of the bet field ends.
    /// </summary>
    private string quickMatchBet = "10";
    // The key that SaveScore encrypts the unsent score's password with, and RetrySubmitScoreAfterDisconnect decrypts it with: GameReport's.
    private const string passwordKey = "ENCRYPTION_KEY_PLACEHOLDER";
    private string gameID = "0";
    private string score = string.Empty;
    private string playTime = string.Empty;
    private float playTimer;
    private bool isPlaying;
    private bool succesfullySubmitScore;
    private GameObject gameOverObject;
    private GameObject gameOverButtonObject;
    private int groupChallengeChosenRow;
    /// <summary>
    /// These lists map a shown row to an index in the matching data list, and RefillList clears
    /// them before each refill.
    /// </summary>
    private List<int> groupChallengeRowNumber = new List<int>();
    private List<int> notificationRowNumber = new List<int>();
    private List<int> historyRowNumber = new List<int>();
    private List<int> friendRowNumber = new List<int>();
    private List<int> searchUserRowNumber = new List<int>();

    private GameObject pocketLeagueObject;
    private GameObject pocketLeagueButtonObject;
    private GameObject loadingWheelObject;
    private GameObject dialogObject;
    private Text dialogText;
    private Button dialogRetryButton;
    private Button dialogBackButton;

    /// <summary>
    /// BackToProfilePage turns each of these toggles off when leaving the play menus.
    /// </summary>
    private static readonly string[] modeToggles = { "PlayMenu_QuickMatch_Toggle", "PlayMenu_GroupChallenge_Toggle", "PlayMenu_Tournament_Toggle", "PlayMenu_Practice_Toggle" };

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        SetupGameOverButton();
        pocketLeagueObject = GameObject.Find("PocketLeague");
        pocketLeagueButtonObject = GameObject.Find("PocketLeagueButton");
        loadingWheelObject = GameObject.Find("PocketLeagueLoadingWheel");
        dialogObject = GameObject.Find("PocketLeagueDialog");
        dialogText = GameObject.Find("Dialog_Message_Text").GetComponent<Text>();
        dialogRetryButton = GameObject.Find("Dialog_Retry_Button").GetComponent<Button>();
        dialogBackButton = GameObject.Find("Dialog_Back_Button").GetComponent<Button>();

        IOManager io = IOManager.Instance;
        // The reopen button shows the pages without changing gameplayMode.
        io.SetCustomCallBack(pocketLeagueButtonObject.GetComponent<Button>(), () => TogglePocketLeague(true, false));
        // A guest plays in Normal mode with the pages closed, and the game's hook is called
        // afterwards.
        io.guestAction = () =>
        {
            gameplayMode = GameplayMode.Normal;
            TogglePocketLeague(false, false);
            if (OnClickGuestButton != null)
            {
                OnClickGuestButton();
            }
        };
        // The user and VIP buttons both open Login and differ only in the isMember value they set.
        io.userAction = () => OpenLogin("0");
        io.vipAction = () => OpenLogin("1");
        io.loginAction = Login;
        io.backAction = BackToProfilePage;
        // Toggles report both on and off; SelectMode ignores off.
        io.quickMatchAction = _on => SelectMode(_on, GameplayMode.QuickMatch);
        io.praticeAction = _on => SelectMode(_on, GameplayMode.Practice);

        io.SetButtonCallBack("Leaderboard_Guest_Button", io.GuestCallBack);
        io.SetButtonCallBack("Leaderboard_User_Button", io.UserCallBack);
        io.SetButtonCallBack("Leaderboard_VIP_Button", io.VipCallBack);
        io.SetButtonCallBack("Login_Login_Button", io.LoginCallBack);
        io.SetButtonCallBack("Login_Back_Button", BackToLeaderboard);
        io.SetButtonCallBack("ProfilePage_Back_Button", BackToLeaderboard);

        io.SetToggleCallBack("PlayMenu_QuickMatch_Toggle", io.QuickMatchCallBack);
        io.SetToggleCallBack("PlayMenu_GroupChallenge_Toggle", _on => SelectMode(_on, GameplayMode.GroupChallenge));
        io.SetToggleCallBack("PlayMenu_Tournament_Toggle", _on => SelectMode(_on, GameplayMode.Tournament));
        io.SetToggleCallBack("PlayMenu_Practice_Toggle", io.PraticeCallBack);
        io.SetInputFieldCallBack("PlayMenu_QuickMatch_Bet_InputField", _bet => quickMatchBet = _bet);
        // There are three room buttons, and each passes its zero-based row to
        // ChooseGroupChallengeRoom, so Room1 passes 0.
        for (int row = 0; row < 3; row++)
        {
            io.SetButtonCallBack("PlayMenu_GroupChallenge_Room" + (row + 1) + "_Button", ChooseGroupChallengeRoom, row);
        }
        // The group challenge Play button sits on the room page, not the room list page, which is
        // why this list names GroupChallengeRoom.
        foreach (string page in new[] { "PlayMenu_QuickMatch", "PlayMenu_GroupChallengeRoom", "PlayMenu_Tournament", "PlayMenu_Practice" })
        {
            io.SetButtonCallBack(page + "_Play_Button", StartGame);
        }
        foreach (string page in new[] { "PlayMenu_QuickMatch", "PlayMenu_GroupChallenge", "PlayMenu_Tournament", "PlayMenu_Practice", "Info_Notification", "Info_News", "Info_History", "FriendPage", "RankPage" })
        {
            io.SetButtonCallBack(page + "_Back_Button", io.BackCallBack);
        }
        // The room page's back button returns to the room list instead of using the shared back
        // callback.
        io.SetButtonCallBack("PlayMenu_GroupChallengeRoom_Back_Button", () => ChangeScene("PlayMenu_GroupChallenge"));

        io.SetButtonCallBack("ProfilePage_Notification_Button", () => OpenPage("Info_Notification", PLEngine.Instance.NotificationRequest));
        io.SetButtonCallBack("ProfilePage_News_Button", () => OpenPage("Info_News", PLEngine.Instance.NewsRequest));
        io.SetButtonCallBack("ProfilePage_History_Button", () => OpenPage("Info_History", PLEngine.Instance.HistoryRequest));
        io.SetButtonCallBack("ProfilePage_Friend_Button", () => OpenPage("FriendPage", PLEngine.Instance.FriendListRequest));
        io.SetButtonCallBack("ProfilePage_Rank_Button", () => OpenPage("RankPage", PLEngine.Instance.PersonalRankRequest));
        // Search starts its own coroutine because SearchUserRequest takes a seventh argument, the
        // search text, which Request can't pass.
        io.SetInputFieldCallBack("FriendPage_Search_InputField", _search =>
        {
            ToggleLoadingWheel(true, false);
            StartCoroutine(PLEngine.Instance.SearchUserRequest(username, password, version, platform, isMember, world, _search));
        });
        io.SetButtonCallBack("RankPage_Personal_Button", () => Request(PLEngine.Instance.PersonalRankRequest));
        // The friend ranking makes no request; it refills page 9 from the friend list already held
        // since login or the last friend list reply.
        io.SetButtonCallBack("RankPage_Friend_Button", () => RefillList(9, Count(PlayerData.Instance.FriendList)));
        io.SetButtonCallBack("RankPage_Top_Button", () => Request(PLEngine.Instance.TopRankRequest));

        // Start ends with the dialog and wheel hidden, retries any score that was left unsent, and
        // opens the leaderboard page.
        HideDialog();
        ToggleLoadingWheel(false, false);
        RetrySubmitScoreAfterDisconnect();
        TogglePocketLeague(true, false);
        SetCurrentPage(Page.Leaderboard);
        ChangeScene("Leaderboard");
    }

    public void ReceiveReply(PLEngine.Reply _reply, bool _success, string _message)
    {
        // The wheel hides for both failure and success.
        ToggleLoadingWheel(false, false);

        // On failure: a failed start offers retry or a return to the play menu; a failed score
        // submit offers only retry, which resends with the in-game wheel, so the dialog keeps
        // coming back until a send succeeds; a failed stock count offers only retry; every other
        // failure offers only a back button that hides the dialog.
        if (!_success)
        {
            switch (_reply)
            {
                case PLEngine.Reply.StartGame:
                    ShowDialog(_message, RetryStartGame, BackToPlayMenu);
                    break;
                case PLEngine.Reply.SubmitScore:
                    ShowDialog(_message, () => { HideDialog(); ToggleLoadingWheel(true, true); SubmitScore(); }, null);
                    break;
                case PLEngine.Reply.StockCount:
                    ShowDialog(_message, RetryRetrieveStockCount, null);
                    break;
                default:
                    ShowDialog(_message, null, HideDialog);
                    break;
            }
            return;
        }

        switch (_reply)
        {
            case PLEngine.Reply.Login:
                // The login time is stored in this fixed format and saved right away.
                PlayerPrefs.SetString("LOGINDATE", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                PlayerPrefs.Save();
                ShowProfile();
                ChangeScene("ProfilePage");
                break;
            case PLEngine.Reply.QuickMatchDetails:
            case PLEngine.Reply.TournamentDetails:
            case PLEngine.Reply.PracticeDetails:
                // The label comes from the reply name; for example QuickMatchDetails gives
                // PlayMenu_QuickMatch_Detail_Text, and the message is the reply's detail text.
                PageManager.Instance.GetTextGameObject("PlayMenu_" + _reply.ToString().Replace("Details", "") + "_Detail_Text").SetText(_message);
                break;
            case PLEngine.Reply.GroupChallengeList:
                RefillList(1, Count(GameData.Instance.GroupChallengeData));
                break;
            case PLEngine.Reply.StartGame:
                SucessfullyStartGame();
                break;
            case PLEngine.Reply.SubmitScore:
                CompleteSubmitScore();
                break;
            case PLEngine.Reply.StockCount:
                // The profile's stock is refreshed before ReturnToPocketLeague runs.
                ShowProfile();
                ReturnToPocketLeague();
                break;
            case PLEngine.Reply.Notification:
                RefillList(3, Count(InfoData.Instance.Notification));
                break;
            case PLEngine.Reply.News:
                RefillList(4, Count(InfoData.Instance.News));
                break;
            case PLEngine.Reply.History:
                RefillList(5, Count(InfoData.Instance.History));
                break;
            case PLEngine.Reply.FriendList:
                RefillList(6, Count(PlayerData.Instance.FriendList));
                break;
            case PLEngine.Reply.SearchUser:
                RefillList(7, Count(InfoData.Instance.SearchedUsers));
                break;
            case PLEngine.Reply.PersonalRank:
                RefillList(8, Count(InfoData.Instance.PersonalRankUser));
                break;
            case PLEngine.Reply.TopRank:
                RefillList(10, Count(InfoData.Instance.TopRankUsers));
                break;
        }
    }

    private void OpenLogin(string _isMember)
    {
        isMember = _isMember;
        ChangeScene("Login");
    }

    private void Login()
    {
        username = IOManager.Instance.GetInputFieldDataString("Login_Username_InputField");
        password = IOManager.Instance.GetInputFieldDataString("Login_Password_InputField");
        Request(PLEngine.Instance.LoginRequest);
    }

    private void BackToLeaderboard()
    {
        gameplayMode = GameplayMode.None;
        SetCurrentPage(Page.Leaderboard);
        ChangeScene("Leaderboard");
    }

    private void BackToProfilePage()
    {
        foreach (string toggle in modeToggles)
        {
            PageManager.Instance.GetToggleGameObject(toggle).toggleRef.isOn = false;
        }
        ChangeScene("ProfilePage");
    }

    /// <summary>
    /// Turning a toggle off does nothing. Turning one on records the mode, resets gameID to "0",
    /// sets the Page of the same name, opens PlayMenu_ plus the mode, and requests that mode's
    /// details or room list.
    /// </summary>
    private void SelectMode(bool _on, GameplayMode _mode)
    {
        if (!_on)
        {
            return;
        }

        gameplayMode = _mode;
        gameID = "0";
        SetCurrentPage((Page)Enum.Parse(typeof(Page), _mode.ToString()));
        ChangeScene("PlayMenu_" + _mode);

        switch (_mode)
        {
            case GameplayMode.QuickMatch:
                GetQuickMatchDetails();
                break;
            case GameplayMode.GroupChallenge:
                GetGroupChallengeList();
                break;
            case GameplayMode.Tournament:
                GetTournamentDetails();
                break;
            case GameplayMode.Practice:
                GetPracticeDetails();
                break;
        }
    }

    /// <summary>
    /// _row is the shown row. groupChallengeRowNumber maps it to an index in GroupChallengeData,
    /// and the chosen room's opponents, already held from the list reply, fill page 2 without a new
    /// request.
    /// </summary>
    private void ChooseGroupChallengeRoom(int _row)
    {
        groupChallengeChosenRow = _row;
        GroupChallengeRoomData room = GameData.Instance.GroupChallengeData[groupChallengeRowNumber[_row]];
        gameID = room.ID;
        ChangeScene("PlayMenu_GroupChallengeRoom");
        RefillList(2, Count(room.OpponentDataList));
    }

    private void OpenPage(string _page, Func<string, string, string, string, string, string, IEnumerator> _request)
    {
        // The page opens before the request starts, so the loading wheel shows over it.
        ChangeScene(_page);
        Request(_request);
    }

    private void Request(Func<string, string, string, string, string, string, IEnumerator> _request)
    {
        ToggleLoadingWheel(true, false);
        StartCoroutine(_request(username, password, version, platform, isMember, world));
    }

    /// <summary>
    /// A null list counts as zero, so RefillList then just blanks every row.
    /// </summary>
    private static int Count<T>(List<T> _list)
    {
        return _list == null ? 0 : _list.Count;
    }

    private void ShowProfile()
    {
        PlayerData player = PlayerData.Instance;
        // A VIP session shows the Vip stock and any other session shows the User stock; with no
        // stock list, or no entry of that type, the text shows "0".
        StockData.StockType stockType = GetIsMember() ? StockData.StockType.Vip : StockData.StockType.User;
        StockData stock = player.PlayerStock == null ? null : player.PlayerStock.Find(x => x.type == stockType);

        PageManager.Instance.GetImageGameObject("ProfilePage_Image").SetImage(player.ProfilePicTexture);
        PageManager.Instance.GetTextGameObject("ProfilePage_Name_Text").SetText(player.Name);
        PageManager.Instance.GetTextGameObject("ProfilePage_Rank_Text").SetText(player.Rank);
        PageManager.Instance.GetTextGameObject("ProfilePage_RankPoint_Text").SetText(player.RankPoint);
        PageManager.Instance.GetTextGameObject("ProfilePage_BestScore_Text").SetText(player.BestScore);
        PageManager.Instance.GetTextGameObject("ProfilePage_Stock_Text").SetText(stock == null ? "0" : stock.amount);
    }

    // Hides the page's rows and clears its row numbers, then fills a row for each item up to the page's row count.
    private void RefillList(int _page, int _count)
    {
        // These defaults, four rank rows of three parts each, serve pages 8, 9 and 10: the
        // personal, friend and top rank lists. Pages 6 and 7 share the friend page's rows, so both
        // clear both row lists.
        string row = "RankPage_User{0}";
        string[] parts = { "_Image", "_Rank_Text", "_Name_Text" };
        int rows = 4;

        switch (_page)
        {
            case 1:
                row = "PlayMenu_GroupChallenge_Room{0}";
                parts = new[] { "_Button", "_Name_Text", "_Player_Text", "_Fee_Text" };
                rows = 3;
                groupChallengeRowNumber.Clear();
                break;
            case 2:
                row = "PlayMenu_GroupChallengeRoom_Player{0}";
                parts = new[] { "_Text" };
                rows = 3;
                break;
            case 3:
                row = "Info_Notification_{0}";
                parts = new[] { "_Description_Text", "_Description_Button", "_Friend_Icon_Image", "_Game_Icon_Image" };
                rows = 3;
                notificationRowNumber.Clear();
                break;
            case 4:
                row = "Info_News_Title";
                parts = new[] { "_Text", "_Description_Text" };
                rows = 1;
                break;
            case 5:
                row = "Info_History_Room{0}";
                parts = new[] { "_Game_Text", "_Date_Text", "_Status_Text", "_QuickMatch_Icon_Image", "_GroupChallenge_Icon_Image", "_Tournament_Icon_Image", "_Button" };
                rows = 3;
                historyRowNumber.Clear();
                break;
            case 6:
            case 7:
                row = "FriendPage_Friend{0}";
                parts = new[] { "_Image", "_Name_Text", "_Button" };
                rows = 6;
                friendRowNumber.Clear();
                searchUserRowNumber.Clear();
                break;
        }

        // Row names count from 1; for example page 1 blanks PlayMenu_GroupChallenge_Room1_Button
        // through PlayMenu_GroupChallenge_Room3_Fee_Text. Page 4's name has no {0}, so
        // string.Format leaves it unchanged for its single row.
        for (int n = 1; n <= rows; n++)
        {
            foreach (string part in parts)
            {
                HideElement(string.Format(row, n) + part);
            }
        }
        // Items beyond the row count are not shown; for example 5 rooms fill rows 0 to 2 only.
        // SetListData receives the same index as both item and row.
        for (int i = 0; i < Math.Min(_count, rows); i++)
        {
            SetListData(i, i, _page);
        }
    }

    // Buttons and icons are hidden, pictures and texts emptied.
    private void HideElement(string _name)
    {
        // One name is looked up as a button, a text and an image, and whichever of these exist are
        // handled.
        PageManager.ButtonSetting button = PageManager.Instance.GetButtonGameObject(_name);
        PageManager.TextSetting text = PageManager.Instance.GetTextGameObject(_name);
        PageManager.ImageSetting image = PageManager.Instance.GetImageGameObject(_name);

        if (button != null)
        {
            button.buttonGO.SetActive(false);
        }
        if (text != null)
        {
            text.SetText(string.Empty);
        }
        // Icons are hidden because CheckNotificationType switches them back on by type; any other
        // image has its picture cleared instead.
        if (image != null && _name.EndsWith("_Icon_Image"))
        {
            image.imageGO.SetActive(false);
        }
        else if (image != null)
        {
            image.SetImage(null);
        }
    }

    private void ShowDialog(string _message, Action _retry, Action _back)
    {
        dialogText.text = _message;
        SetDialogButton(dialogRetryButton, _retry);
        SetDialogButton(dialogBackButton, _back);
        dialogObject.SetActive(true);
    }

    private void SetDialogButton(Button _button, Action _action)
    {
        // The button's callbacks are removed before the new one is set. A null action hides the
        // button, which is how ShowDialog drops a missing retry or back choice.
        IOManager.Instance.RemoveCustomCallBack(_button, null);
        IOManager.Instance.SetCustomCallBack(_button, _action);
        _button.gameObject.SetActive(_action != null);
    }

    public void ToggleLoadingWheel(bool _show, bool _inGame)
    {
        loadingWheelObject.SetActive(_show);
    }

    public void SetCurrentPage(Page _page)
    {
        currentPage = _page;
    }

    public void HideDialog()
    {
        dialogObject.SetActive(false);
    }

    public void ChangeScene(string _page)
    {
        IOManager.Instance.ChangeScene(_page);
    }

    // Shows or hides the platform pages; while they show, the button that reopens them hides.
    public void TogglePocketLeague(bool _show, bool _inGame)
    {
        pocketLeagueObject.SetActive(_show);
        if (_show)
        {
            TogglePocketLeagueButton(false);
        }
    }

    /// <summary>
    /// Resets playTimer to 0 and adds each frame's Time.deltaTime until isPlaying is cleared. Since
    /// deltaTime is scaled, a timeScale of 0 adds nothing.
    /// </summary>
    public IEnumerator StartPlayTimer()
    {
        playTimer = 0;
        isPlaying = true;
        while (isPlaying)
        {
            playTimer += Time.deltaTime;
            yield return null;
        }
    }

    public bool GetIsMember()
    {
        return isMember == "1";
    }

    public void ToggleGameOverButton(bool _show, int _x = 0, float _y = 0)
    {
        // The position is applied only when showing, as a local position with z set to 0.
        gameOverObject.SetActive(_show);
        if (_show)
        {
            gameOverObject.transform.localPosition = new Vector3(_x, _y, 0);
        }
    }

    public void TogglePocketLeagueButton(bool _show)
    {
        pocketLeagueButtonObject.SetActive(_show);
    }

    public void GetQuickMatchDetails()
    {
        Request(PLEngine.Instance.QuickMatchDetailsRequest);
    }

    public void GetGroupChallengeList()
    {
        Request(PLEngine.Instance.GroupChallengeListRequest);
    }

    public void GetTournamentDetails()
    {
        Request(PLEngine.Instance.TournamentDetailsRequest);
    }

    public void GetPracticeDetails()
    {
        Request(PLEngine.Instance.PracticeDetailsRequest);
    }

    // Shows the row's mark for the notification's type.
    public void CheckNotificationType(NotificationData _notification, int _row)
    {
        // Rows are one-based in names, so _row 0 gives Info_Notification_1. A type other than
        // FRIEND or GAME, in any case, hides both icons.
        string row = "Info_Notification_" + (_row + 1);
        PageManager.Instance.GetImageGameObject(row + "_Friend_Icon_Image").imageGO.SetActive(string.Equals(_notification.Type, "FRIEND", StringComparison.OrdinalIgnoreCase));
        PageManager.Instance.GetImageGameObject(row + "_Game_Icon_Image").imageGO.SetActive(string.Equals(_notification.Type, "GAME", StringComparison.OrdinalIgnoreCase));
    }
}
