/*
 * Runs a game session from the menu lists through to score submission. SetListData copies entries
 * from GameData, InfoData and PlayerData into fixed, named UI slots, and for several pages records
 * which data index each slot shows. StartGame saves the gameplay mode to PlayerPrefs and starts
 * that mode's PLEngine request. SucessfullyStartGame enters play, and EndGame leads to
 * SubmitScore, which restores the saved mode, writes GAMEDATA and sends the score.
 * CompleteSubmitScore deletes the saved keys and sets succesfullySubmitScore, which CompleteGame
 * (bound to the game-over button) needs before it requests the stock count; ReturnToPocketLeague
 * reloads the played mode's menu. RetrySubmitScoreAfterDisconnect resends GAMEDATA saved on the
 * login day, and every step shares the credential, gameplayMode, gameID, score and playTime
 * fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public partial class PLController : MonoBehaviour
{
    /// <summary>
    /// Fills one visible slot of a list page from one data entry. _page picks the data source and
    /// the family of slot names. _row picks the slot: 0–2 for rooms, opponents, notifications and
    /// history, 0–5 for friend slots, 0–3 for rank slots, and only 0 for news. _rowNumber is the
    /// index into the source list. A _row with no matching case changes no UI, yet pages 1, 3, 5, 6
    /// and 7 still append _rowNumber to their tracking list.
    /// </summary>
    private void SetListData(int _row, int _rowNumber, int _page)
    {
        switch (_page)
        {
            case 1: //Groupchallenge list
                // The room entry is read before the slot switch, so it is looked up even when _row
                // matches no room slot.
                GroupChallengeRoomData groupChallengeData = GameData.Instance.GroupChallengeData[_rowNumber];

                switch (_row)
                {
                    case 0:
                        // Each room slot's button is only switched on here; nothing in this method
                        // turns a slot off, so a slot not refilled keeps its earlier active state.
                        PageManager.Instance.GetButtonGameObject("PlayMenu_GroupChallenge_Room1_Button").buttonGO.SetActive(true);

                        PageManager.Instance.GetTextGameObject("PlayMenu_GroupChallenge_Room1_Name_Text").SetText(groupChallengeData.Name);
                        // Shows occupancy as current over capacity: a CurrentSize of 3 and a Size
                        // of 8 give "3/8".
                        PageManager.Instance.GetTextGameObject("PlayMenu_GroupChallenge_Room1_Player_Text").SetText(groupChallengeData.CurrentSize + "/" + groupChallengeData.Size);
                        PageManager.Instance.GetTextGameObject("PlayMenu_GroupChallenge_Room1_Fee_Text").SetText(groupChallengeData.GemAmount);

                        break;
                    case 1:
                        PageManager.Instance.GetButtonGameObject("PlayMenu_GroupChallenge_Room2_Button").buttonGO.SetActive(true);

                        PageManager.Instance.GetTextGameObject("PlayMenu_GroupChallenge_Room2_Name_Text").SetText(groupChallengeData.Name);
                        PageManager.Instance.GetTextGameObject("PlayMenu_GroupChallenge_Room2_Player_Text").SetText(groupChallengeData.CurrentSize + "/" + groupChallengeData.Size);
                        PageManager.Instance.GetTextGameObject("PlayMenu_GroupChallenge_Room2_Fee_Text").SetText(groupChallengeData.GemAmount);
                        break;
                    case 2:
                        PageManager.Instance.GetButtonGameObject("PlayMenu_GroupChallenge_Room3_Button").buttonGO.SetActive(true);

                        PageManager.Instance.GetTextGameObject("PlayMenu_GroupChallenge_Room3_Name_Text").SetText(groupChallengeData.Name);
                        PageManager.Instance.GetTextGameObject("PlayMenu_GroupChallenge_Room3_Player_Text").SetText(groupChallengeData.CurrentSize + "/" + groupChallengeData.Size);
                        PageManager.Instance.GetTextGameObject("PlayMenu_GroupChallenge_Room3_Fee_Text").SetText(groupChallengeData.GemAmount);
                        break;
                }
                // Appended in call order, so if the list starts empty, its positions follow the
                // order in which rooms were filled. For example, rooms filled from data indices 3,
                // 4 and 5 give [3, 4, 5], and a chosen row of 1 then maps back to room 4 on page
                // 2.
                groupChallengeRowNumber.Add(_rowNumber);
                break;
            case 2: //GroupChallenge List Opponents
                // Resolves in two steps. groupChallengeChosenRow picks a position in
                // groupChallengeRowNumber, which gives the room's index in GroupChallengeData.
                // _rowNumber then picks the opponent in that room's OpponentDataList. Page 1 must
                // have filled groupChallengeRowNumber first, so that the chosen position exists.
                OpponentData opponentData = GameData.Instance.GroupChallengeData[groupChallengeRowNumber[groupChallengeChosenRow]].OpponentDataList[_rowNumber];

                switch (_row)
                {
                    case 0:
                        // Opponent slots only set a name and show no button, unlike the room
                        // slots.
                        PageManager.Instance.GetTextGameObject("PlayMenu_GroupChallengeRoom_Player1_Text").SetText(opponentData.Name);
                        break;
                    case 1:
                        PageManager.Instance.GetTextGameObject("PlayMenu_GroupChallengeRoom_Player2_Text").SetText(opponentData.Name);
                        break;
                    case 2:
                        PageManager.Instance.GetTextGameObject("PlayMenu_GroupChallengeRoom_Player3_Text").SetText(opponentData.Name);
                        break;
                }
                break;
            case 3: //Info_Notification
                // Notifications come from InfoData rather than GameData.
                NotificationData notificationData = InfoData.Instance.Notification[_rowNumber];
                switch (_row)
                {
                    case 0:
                        // Each notification slot writes the description, passes the entry and this
                        // slot's index to CheckNotificationType, and then shows the slot's button.
                        PageManager.Instance.GetTextGameObject("Info_Notification_1_Description_Text").SetText(notificationData.Content);
                        CheckNotificationType(notificationData, 0);
                        PageManager.Instance.GetButtonGameObject("Info_Notification_1_Description_Button").buttonGO.SetActive(true);
                        break;
                    case 1:
                        PageManager.Instance.GetTextGameObject("Info_Notification_2_Description_Text").SetText(notificationData.Content);
                        CheckNotificationType(notificationData, 1);
                        PageManager.Instance.GetButtonGameObject("Info_Notification_2_Description_Button").buttonGO.SetActive(true);
                        break;
                    case 2:
                        PageManager.Instance.GetTextGameObject("Info_Notification_3_Description_Text").SetText(notificationData.Content);
                        CheckNotificationType(notificationData, 2);
                        PageManager.Instance.GetButtonGameObject("Info_Notification_3_Description_Button").buttonGO.SetActive(true);
                        break;
                }
                // Appended in call order, so a notification slot's position maps back to its index
                // in InfoData.Notification.
                notificationRowNumber.Add(_rowNumber);
                break;
            case 4: //News
                NewsData newsData = InfoData.Instance.News[_rowNumber];

                switch (_row)
                {
                    case 0:
                        // Only slot 0 exists, so news shows one entry at a time. Both the title
                        // and the description take their font from PageManager.fontType at the
                        // index TranslateManager.SelectLanguage returns, so the font follows the
                        // selected language.
                        PageManager.Instance.GetTextGameObject("Info_News_Title_Text").textRef.font = PageManager.Instance.fontType[TranslateManager.Instance.SelectLanguage()];
                        PageManager.Instance.GetTextGameObject("Info_News_Title_Text").SetText(newsData.Title);
                        PageManager.Instance.GetTextGameObject("Info_News_Title_Description_Text").textRef.font = PageManager.Instance.fontType[TranslateManager.Instance.SelectLanguage()];
                        PageManager.Instance.GetTextGameObject("Info_News_Title_Description_Text").SetText(newsData.Content);
                        break;
                }
                break;
            case 5: //History
                HistoryData historyData = InfoData.Instance.History[_rowNumber];
                // Only the text before the first comma of Date is shown, so a value of "A,B" shows
                // as "A". A Date with no comma is shown whole.
                string[] dateSplit = historyData.Date.Split(','); 
                // Status is translated once for display, but the COMPLETED check below compares
                // the untranslated value.
                string status = TranslateManager.Instance.TranslateText(historyData.Status);
                switch (_row)
                {
                    case 0:
                        PageManager.Instance.GetTextGameObject("Info_History_Room1_Game_Text").SetText(historyData.Name);
                            PageManager.Instance.GetTextGameObject("Info_History_Room1_Date_Text").SetText(dateSplit[0]);
                            PageManager.Instance.GetTextGameObject("Info_History_Room1_Status_Text").SetText(status);
                            // Type picks one icon by a case-insensitive match. PVP turns on the
                            // QuickMatch icon, TOURNAMENT the GroupChallenge icon, and
                            // BATTLEROYALE the Tournament icon. Any other Type turns on none of
                            // them and leaves them as they were.
                            if (string.Equals(historyData.Type, "PVP", StringComparison.OrdinalIgnoreCase))
                            {
                                PageManager.Instance.GetImageGameObject("Info_History_Room1_QuickMatch_Icon_Image").imageGO.SetActive(true);
                            }else if (string.Equals(historyData.Type, "TOURNAMENT", StringComparison.OrdinalIgnoreCase))
                            {
                                PageManager.Instance.GetImageGameObject("Info_History_Room1_GroupChallenge_Icon_Image").imageGO.SetActive(true);
                            }else if (string.Equals(historyData.Type, "BATTLEROYALE", StringComparison.OrdinalIgnoreCase))
                            {
                                PageManager.Instance.GetImageGameObject("Info_History_Room1_Tournament_Icon_Image").imageGO.SetActive(true);
                            }

                            // The row's button is switched on only when Status is COMPLETED, in
                            // any letter case. Other statuses leave it as it was.
                            if (string.Equals(historyData.Status, "COMPLETED", StringComparison.OrdinalIgnoreCase))
                            {
                                PageManager.Instance.GetButtonGameObject("Info_History_Room1_Button").buttonGO.SetActive(true);
                            }

                            break;
                    case 1:
                        PageManager.Instance.GetTextGameObject("Info_History_Room2_Game_Text").SetText(historyData.Name);
                        PageManager.Instance.GetTextGameObject("Info_History_Room2_Date_Text").SetText(dateSplit[0]);
                        PageManager.Instance.GetTextGameObject("Info_History_Room2_Status_Text").SetText(status);
                        if (string.Equals(historyData.Type, "PVP", StringComparison.OrdinalIgnoreCase))
                        {
                            PageManager.Instance.GetImageGameObject("Info_History_Room2_QuickMatch_Icon_Image").imageGO.SetActive(true);
                        }
                        else if (string.Equals(historyData.Type, "TOURNAMENT", StringComparison.OrdinalIgnoreCase))
                        {
                            PageManager.Instance.GetImageGameObject("Info_History_Room2_GroupChallenge_Icon_Image").imageGO.SetActive(true);
                        }
                        else if (string.Equals(historyData.Type, "BATTLEROYALE", StringComparison.OrdinalIgnoreCase))
                        {
                            PageManager.Instance.GetImageGameObject("Info_History_Room2_Tournament_Icon_Image").imageGO.SetActive(true);
                        }

                        if (string.Equals(historyData.Status, "COMPLETED", StringComparison.OrdinalIgnoreCase))
                        {
                            PageManager.Instance.GetButtonGameObject("Info_History_Room2_Button").buttonGO.SetActive(true);
                        }
                        break;
                    case 2:
                        PageManager.Instance.GetTextGameObject("Info_History_Room3_Game_Text").SetText(historyData.Name);
                        PageManager.Instance.GetTextGameObject("Info_History_Room3_Date_Text").SetText(dateSplit[0]);
                        PageManager.Instance.GetTextGameObject("Info_History_Room3_Status_Text").SetText(status);
                        if (string.Equals(historyData.Type, "PVP", StringComparison.OrdinalIgnoreCase))
                        {
                            PageManager.Instance.GetImageGameObject("Info_History_Room3_QuickMatch_Icon_Image").imageGO.SetActive(true);
                        }
                        else if (string.Equals(historyData.Type, "TOURNAMENT", StringComparison.OrdinalIgnoreCase))
                        {
                            PageManager.Instance.GetImageGameObject("Info_History_Room3_GroupChallenge_Icon_Image").imageGO.SetActive(true);
                        }
                        else if (string.Equals(historyData.Type, "BATTLEROYALE", StringComparison.OrdinalIgnoreCase))
                        {
                            PageManager.Instance.GetImageGameObject("Info_History_Room3_Tournament_Icon_Image").imageGO.SetActive(true);
                        }

                        if (string.Equals(historyData.Status, "COMPLETED", StringComparison.OrdinalIgnoreCase))
                        {
                            PageManager.Instance.GetButtonGameObject("Info_History_Room3_Button").buttonGO.SetActive(true);
                        }

                        break;
                }
                // Appended in call order, so a history slot's position maps back to its index in
                // InfoData.History.
                historyRowNumber.Add(_rowNumber);
                break;
            case 6: //FriendPage
                // Friend slots take the texture the entry already holds. Page 7 fills the same
                // slot names by passing a URL to ChangeUserImage instead.
                FriendData friendFData = PlayerData.Instance.FriendList[_rowNumber];
                switch (_row)
                {
                    case 0:
                        Debug.Log(friendFData.ProfilePicTexture);
                        PageManager.Instance.GetImageGameObject("FriendPage_Friend1_Image").SetImage(friendFData.ProfilePicTexture);
                        PageManager.Instance.GetTextGameObject("FriendPage_Friend1_Name_Text").SetText(friendFData.Name);
                        PageManager.Instance.GetButtonGameObject("FriendPage_Friend1_Button").buttonGO.SetActive(true);
                        break;
                    case 1:
                        PageManager.Instance.GetImageGameObject("FriendPage_Friend2_Image").SetImage(friendFData.ProfilePicTexture);
                        PageManager.Instance.GetTextGameObject("FriendPage_Friend2_Name_Text").SetText(friendFData.Name);
                        PageManager.Instance.GetButtonGameObject("FriendPage_Friend2_Button").buttonGO.SetActive(true);
                        break;
                    case 2:
                        PageManager.Instance.GetImageGameObject("FriendPage_Friend3_Image").SetImage(friendFData.ProfilePicTexture);
                        PageManager.Instance.GetTextGameObject("FriendPage_Friend3_Name_Text").SetText(friendFData.Name);
                        PageManager.Instance.GetButtonGameObject("FriendPage_Friend3_Button").buttonGO.SetActive(true);
                        break;
                    case 3:
                        PageManager.Instance.GetImageGameObject("FriendPage_Friend4_Image").SetImage(friendFData.ProfilePicTexture);
                        PageManager.Instance.GetTextGameObject("FriendPage_Friend4_Name_Text").SetText(friendFData.Name);
                        PageManager.Instance.GetButtonGameObject("FriendPage_Friend4_Button").buttonGO.SetActive(true);
                        break;
                    case 4:
                        PageManager.Instance.GetImageGameObject("FriendPage_Friend5_Image").SetImage(friendFData.ProfilePicTexture);
                        PageManager.Instance.GetTextGameObject("FriendPage_Friend5_Name_Text").SetText(friendFData.Name);
                        PageManager.Instance.GetButtonGameObject("FriendPage_Friend5_Button").buttonGO.SetActive(true);
                        break;
                    case 5:
                        PageManager.Instance.GetImageGameObject("FriendPage_Friend6_Image").SetImage(friendFData.ProfilePicTexture);
                        PageManager.Instance.GetTextGameObject("FriendPage_Friend6_Name_Text").SetText(friendFData.Name);
                        PageManager.Instance.GetButtonGameObject("FriendPage_Friend6_Button").buttonGO.SetActive(true);
                        break;
                }
                // Appended in call order, so a friend slot's position maps back to its index in
                // PlayerData.FriendList.
                friendRowNumber.Add(_rowNumber);
                break;
            case 7: //SearchFriend
                // Search results reuse the FriendPage slot names of page 6, so a search page and
                // the friend list write over each other's slots.
                FriendData friendData = InfoData.Instance.SearchedUsers[_rowNumber];
                switch (_row)
                {
                    case 0:
                        // The image is set from ProfilePicURL through PageManager.ChangeUserImage
                        // rather than from a stored texture.
                        PageManager.Instance.ChangeUserImage("FriendPage_Friend1_Image", friendData.ProfilePicURL);
                        PageManager.Instance.GetTextGameObject("FriendPage_Friend1_Name_Text").SetText(friendData.Name);
                        PageManager.Instance.GetButtonGameObject("FriendPage_Friend1_Button").buttonGO.SetActive(true);
                        break;
                    case 1:
                        PageManager.Instance.ChangeUserImage("FriendPage_Friend2_Image", friendData.ProfilePicURL);
                        PageManager.Instance.GetTextGameObject("FriendPage_Friend2_Name_Text").SetText(friendData.Name);
                        PageManager.Instance.GetButtonGameObject("FriendPage_Friend2_Button").buttonGO.SetActive(true);
                        break;
                    case 2:
                        PageManager.Instance.ChangeUserImage("FriendPage_Friend3_Image", friendData.ProfilePicURL);
                        PageManager.Instance.GetTextGameObject("FriendPage_Friend3_Name_Text").SetText(friendData.Name);
                        PageManager.Instance.GetButtonGameObject("FriendPage_Friend3_Button").buttonGO.SetActive(true);
                        break;
                    case 3:
                        PageManager.Instance.ChangeUserImage("FriendPage_Friend4_Image", friendData.ProfilePicURL);
                        PageManager.Instance.GetTextGameObject("FriendPage_Friend4_Name_Text").SetText(friendData.Name);
                        PageManager.Instance.GetButtonGameObject("FriendPage_Friend4_Button").buttonGO.SetActive(true);
                        break;
                    case 4:
                        PageManager.Instance.ChangeUserImage("FriendPage_Friend5_Image", friendData.ProfilePicURL);
                        PageManager.Instance.GetTextGameObject("FriendPage_Friend5_Name_Text").SetText(friendData.Name);
                        PageManager.Instance.GetButtonGameObject("FriendPage_Friend5_Button").buttonGO.SetActive(true);
                        break;
                    case 5:
                        PageManager.Instance.ChangeUserImage("FriendPage_Friend6_Image", friendData.ProfilePicURL);
                        PageManager.Instance.GetTextGameObject("FriendPage_Friend6_Name_Text").SetText(friendData.Name);
                        PageManager.Instance.GetButtonGameObject("FriendPage_Friend6_Button").buttonGO.SetActive(true);
                        break;
                }
                // Tracks the InfoData.SearchedUsers index behind each search slot, in call order.
                searchUserRowNumber.Add(_rowNumber);
                break;
            case 8: //Play menu page Rank 
                // Pages 8, 9 and 10 all write the same four RankPage_User slots and differ only in
                // their source list: InfoData.PersonalRankUser here, PlayerData.FriendList on page
                // 9, and InfoData.TopRankUsers on page 10. None of these pages appends row numbers
                // to a tracking list.
                FriendData friendRankData = InfoData.Instance.PersonalRankUser[_rowNumber];
                switch (_row)
                {
                    case 0:
                        PageManager.Instance.GetImageGameObject("RankPage_User1_Image").SetImage(friendRankData.ProfilePicTexture);
                        // Each rank slot sets the picture, the Rank value and the name, and shows
                        // no button.
                        PageManager.Instance.GetTextGameObject("RankPage_User1_Rank_Text").SetText(friendRankData.Rank);
                        PageManager.Instance.GetTextGameObject("RankPage_User1_Name_Text").SetText(friendRankData.Name);
                        break;
                    case 1:
                        PageManager.Instance.GetImageGameObject("RankPage_User2_Image").SetImage(friendRankData.ProfilePicTexture);
                        PageManager.Instance.GetTextGameObject("RankPage_User2_Rank_Text").SetText(friendRankData.Rank);
                        PageManager.Instance.GetTextGameObject("RankPage_User2_Name_Text").SetText(friendRankData.Name);
                        break;
                    case 2:
                        PageManager.Instance.GetImageGameObject("RankPage_User3_Image").SetImage(friendRankData.ProfilePicTexture);
                        PageManager.Instance.GetTextGameObject("RankPage_User3_Rank_Text").SetText(friendRankData.Rank);
                        PageManager.Instance.GetTextGameObject("RankPage_User3_Name_Text").SetText(friendRankData.Name);
                        break;
                    case 3:
                        PageManager.Instance.GetImageGameObject("RankPage_User4_Image").SetImage(friendRankData.ProfilePicTexture);
                        PageManager.Instance.GetTextGameObject("RankPage_User4_Rank_Text").SetText(friendRankData.Rank);
                        PageManager.Instance.GetTextGameObject("RankPage_User4_Name_Text").SetText(friendRankData.Name);
                        break;
                }
                break;
            case 9: //Playmenu page BATTLE royalle page friend rank
                // Reads the same PlayerData.FriendList that page 6 shows, so the same _rowNumber
                // gives the same friend on both pages.
                FriendData personalRankData = PlayerData.Instance.FriendList[_rowNumber];
                switch (_row)
                {
                    case 0:
                        Debug.Log(personalRankData.Name + "  " + personalRankData.ProfilePicTexture);
                        PageManager.Instance.GetImageGameObject("RankPage_User1_Image").SetImage(personalRankData.ProfilePicTexture);
                        PageManager.Instance.GetTextGameObject("RankPage_User1_Rank_Text").SetText(personalRankData.Rank);
                        PageManager.Instance.GetTextGameObject("RankPage_User1_Name_Text").SetText(personalRankData.Name);
                        break;
                    case 1:
                        Debug.Log(personalRankData.Name + "  " + personalRankData.ProfilePicTexture);
                        PageManager.Instance.GetImageGameObject("RankPage_User2_Image").SetImage(personalRankData.ProfilePicTexture);
                        PageManager.Instance.GetTextGameObject("RankPage_User2_Rank_Text").SetText(personalRankData.Rank);
                        PageManager.Instance.GetTextGameObject("RankPage_User2_Name_Text").SetText(personalRankData.Name);
                        break;
                    case 2:
                        Debug.Log(personalRankData.Name + "  " + personalRankData.ProfilePicTexture);
                        PageManager.Instance.GetImageGameObject("RankPage_User3_Image").SetImage(personalRankData.ProfilePicTexture);
                        PageManager.Instance.GetTextGameObject("RankPage_User3_Rank_Text").SetText(personalRankData.Rank);
                        PageManager.Instance.GetTextGameObject("RankPage_User3_Name_Text").SetText(personalRankData.Name);
                        break;
                    case 3:
                        Debug.Log(personalRankData.Name + "  " + personalRankData.ProfilePicTexture);
                        PageManager.Instance.GetImageGameObject("RankPage_User4_Image").SetImage(personalRankData.ProfilePicTexture);
                        PageManager.Instance.GetTextGameObject("RankPage_User4_Rank_Text").SetText(personalRankData.Rank);
                        PageManager.Instance.GetTextGameObject("RankPage_User4_Name_Text").SetText(personalRankData.Name);
                        break;
                }
                break;
            case 10: //Play menu page TopRank
                // Fills the shared rank slots from InfoData.TopRankUsers.
                FriendData topRankData = InfoData.Instance.TopRankUsers[_rowNumber];
                switch (_row)
                {
                    case 0:
                        PageManager.Instance.GetImageGameObject("RankPage_User1_Image").SetImage(topRankData.ProfilePicTexture);
                        PageManager.Instance.GetTextGameObject("RankPage_User1_Rank_Text").SetText(topRankData.Rank);
                        PageManager.Instance.GetTextGameObject("RankPage_User1_Name_Text").SetText(topRankData.Name);
                        break;
                    case 1:
                        PageManager.Instance.GetImageGameObject("RankPage_User2_Image").SetImage(topRankData.ProfilePicTexture);
                        PageManager.Instance.GetTextGameObject("RankPage_User2_Rank_Text").SetText(topRankData.Rank);
                        PageManager.Instance.GetTextGameObject("RankPage_User2_Name_Text").SetText(topRankData.Name);
                        break;
                    case 2:
                        PageManager.Instance.GetImageGameObject("RankPage_User3_Image").SetImage(topRankData.ProfilePicTexture);
                        PageManager.Instance.GetTextGameObject("RankPage_User3_Rank_Text").SetText(topRankData.Rank);
                        PageManager.Instance.GetTextGameObject("RankPage_User3_Name_Text").SetText(topRankData.Name);
                        break;
                    case 3:
                        PageManager.Instance.GetImageGameObject("RankPage_User4_Image").SetImage(topRankData.ProfilePicTexture);
                        PageManager.Instance.GetTextGameObject("RankPage_User4_Rank_Text").SetText(topRankData.Rank);
                        PageManager.Instance.GetTextGameObject("RankPage_User4_Name_Text").SetText(topRankData.Name);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Starts a session for the current gameplayMode. It hides the page, shows the loading wheel,
    /// writes the mode to PlayerPrefs, moves to the mode's starting page and starts the matching
    /// PLEngine request coroutine. Saving the mode first lets SubmitScore restore it later through
    /// GetGameplayMode. GroupChallenge sends gameID and QuickMatch sends quickMatchBet; Tournament
    /// and Practice send neither. With GameplayMode.None no request starts, but the page is still
    /// hidden, the wheel turned on and the start recorded.
    /// </summary>
    private void StartGame()
    {
        PageManager.Instance.HidePage();
        ToggleLoadingWheel(true, false);

        SaveGameplayMode(gameplayMode);

        switch (gameplayMode)
        {
            case GameplayMode.QuickMatch:
                // The starting page is set before the coroutine is started.
                SetCurrentPage(Page.QuickMatchStartingGame);
                StartCoroutine(PLEngine.Instance.SearchQuickMatchRequest(username, password, version, platform, isMember, world, quickMatchBet));
                break;

            case GameplayMode.GroupChallenge:
                SetCurrentPage(Page.GroupChallengeStartingGame);
                StartCoroutine(PLEngine.Instance.PlayGroupChallengeGameRequest(username, password, version, platform, isMember, world, gameID));
                break;

            case GameplayMode.Tournament:
                SetCurrentPage(Page.TournamentStartingGame);
                StartCoroutine(PLEngine.Instance.PlayTournamentGameRequest(username, password, version, platform, isMember, world));
                break;

            case GameplayMode.Practice:
                SetCurrentPage(Page.PracticeStartingGame);
                StartCoroutine(PLEngine.Instance.PlayPracticeGameRequest(username, password, version, platform, isMember, world));
                break;

        }

        // Runs for every mode once the coroutine has been started, without waiting for the request
        // to finish.
        GameReport.Instance.RecordStartGame(gameplayMode, username, isMember, gameID, world);
    }

    /// <summary>
    /// Sends the same start request again with the current fields and hides the dialog. It does not
    /// change the page or save the mode, so it relies on StartGame having done both for this
    /// attempt. GameplayMode.None starts nothing but still turns on the wheel.
    /// </summary>
    private void RetryStartGame()
    {
        ToggleLoadingWheel(true, false);
        HideDialog();

        switch (gameplayMode)
        {
            case GameplayMode.QuickMatch:
                StartCoroutine(PLEngine.Instance.SearchQuickMatchRequest(username, password, version, platform, isMember, world, quickMatchBet));
                break;

            case GameplayMode.GroupChallenge:
                StartCoroutine(PLEngine.Instance.PlayGroupChallengeGameRequest(username, password, version, platform, isMember, world, gameID));
                break;

            case GameplayMode.Tournament:
                StartCoroutine(PLEngine.Instance.PlayTournamentGameRequest(username, password, version, platform, isMember, world));
                break;

            case GameplayMode.Practice:
                StartCoroutine(PLEngine.Instance.PlayPracticeGameRequest(username, password, version, platform, isMember, world));
                break;
        }
    }

    /// <summary>
    /// Leaves a start attempt for the mode's menu, hiding the dialog. GroupChallenge loads
    /// PlayMenu_GroupChallengeRoom here, while ReturnToPocketLeague loads PlayMenu_GroupChallenge
    /// for the same mode. GameplayMode.None matches no case, so only the dialog is hidden.
    /// </summary>
    private void BackToPlayMenu()
    {
        HideDialog();

        switch (gameplayMode)
        {
            case GameplayMode.QuickMatch:
                SetCurrentPage(Page.QuickMatch);
                ChangeScene("PlayMenu_QuickMatch");
                break;

            case GameplayMode.GroupChallenge:
                SetCurrentPage(Page.GroupChallenge);
                ChangeScene("PlayMenu_GroupChallengeRoom");
                break;

            case GameplayMode.Tournament:
                SetCurrentPage(Page.Tournament);
                ChangeScene("PlayMenu_Tournament");
                break;

            case GameplayMode.Practice:
                SetCurrentPage(Page.Practice);
                ChangeScene("PlayMenu_Practice");
                break;
        }
    }

    /// <summary>
    /// Moves from loading into play. It calls TogglePocketLeague(false, false), turns off the
    /// wheel, sets the mode's game page, starts the StartPlayTimer coroutine and raises
    /// OnStartGame. Every mode, None included, starts the timer and raises the event.
    /// </summary>
    private void SucessfullyStartGame() //Function to call after succesfully start game
    {
        TogglePocketLeague(false, false);
        ToggleLoadingWheel(false, false);

        switch (gameplayMode)
        {
            case GameplayMode.QuickMatch:
                // QuickMatch has no gameID until this point. It is copied from
                // GameData.Instance.QuickMatchData so that SubmitScore and SaveScore send it
                // later; GroupChallenge keeps the gameID it started with.
                gameID = GameData.Instance.QuickMatchData.GameID;
                SetCurrentPage(Page.QuickMatchGame);
                break;

            case GameplayMode.GroupChallenge:
                SetCurrentPage(Page.GroupChallengeGame);
                break;

            case GameplayMode.Tournament:
                SetCurrentPage(Page.TournamentGame);
                break;

            case GameplayMode.Practice:
                SetCurrentPage(Page.PracticeGame);
                break;

            case GameplayMode.None:
                SetCurrentPage(Page.None);
                break;
        }

        StartCoroutine(StartPlayTimer());

        // The null check skips the call when no handler is attached, since invoking an empty
        // delegate would throw.
        if(OnStartGame != null)
        {
            OnStartGame();
        }
    }


    /// <summary>
    /// Public entry point that reports the final score; _score defaults to 0. The flag is cleared
    /// first, so a CompleteGame call made before this submit completes does nothing.
    /// Convert.ToString turns the float into text: 1250 gives "1250", and the default gives "0".
    /// </summary>
    public void EndGame(float _score = 0)
    {
        succesfullySubmitScore = false;

        score = Convert.ToString(_score);

        ToggleLoadingWheel(true, true);
        SubmitScore();
    }

    /// <summary>
    /// Restores gameplayMode from PlayerPrefs before branching, so the mode saved by StartGame
    /// takes precedence over the in-memory value. Each branch writes GAMEDATA with SaveScore before
    /// starting its request, so the data stays in PlayerPrefs for RetrySubmitScoreAfterDisconnect
    /// if the submit never completes. If no mode matches, nothing is saved or sent, but
    /// RecordEndGame still runs.
    /// </summary>
    private void SubmitScore()
    {
        GetGameplayMode();
        // Cleared before any request starts, in every case, including when no mode matches.
        isPlaying = false;

        switch (gameplayMode)
        {
            case GameplayMode.QuickMatch:
                SaveScore(score, gameplayMode, gameID);
                StartCoroutine(PLEngine.Instance.SubmitQuickMatchScoreRequest(username, password, version, platform, isMember, world, gameID, score));
                break;

            case GameplayMode.GroupChallenge:
                SaveScore(score, gameplayMode, gameID);
                StartCoroutine(PLEngine.Instance.SubmitGroupChallengeScoreRequest(username, password, version, platform, isMember, world, gameID, score));
                break;

            case GameplayMode.Tournament:
                SaveScore(score, gameplayMode, gameID);
                // Tournament sends no gameID, although SaveScore still stores one in GAMEDATA.
                StartCoroutine(PLEngine.Instance.SubmitTournamentScoreRequest(username, password, version, platform, isMember, world, score));
                break;

            case GameplayMode.Practice:
                // Practice sends the floored playTimer instead of a score: 83.7 floors to 83 and
                // becomes "83". playTime fills both the score and play-time fields of GAMEDATA,
                // with "0" as the game id.
                playTime = Convert.ToString(Math.Floor(playTimer));
                SaveScore(playTime, gameplayMode, "0", playTime);
                StartCoroutine(PLEngine.Instance.SubmitPlayPracticeTimeRequest(username, password, version, platform, isMember, world, playTime));
                break;
        }

        GameReport.Instance.RecordEndGame();
    }

    /// <summary>
    /// Finishes a submit. It clears the wheel and dialog, sets succesfullySubmitScore so that
    /// CompleteGame will proceed, and empties score and playTime. Deleting SCORE, GAMEMODE,
    /// GAMEDATA and GAMEID means RetrySubmitScoreAfterDisconnect finds nothing to resend, and
    /// GetGameplayMode leaves the in-memory mode unchanged.
    /// </summary>
    private void CompleteSubmitScore()
    {
        ToggleLoadingWheel(false, false);
        HideDialog();
        succesfullySubmitScore = true;

        score = string.Empty;
        playTime = string.Empty;

        if (PlayerPrefs.HasKey("SCORE"))
        {
            PlayerPrefs.DeleteKey("SCORE");
        }

        if (PlayerPrefs.HasKey("GAMEMODE"))
        {
            PlayerPrefs.DeleteKey("GAMEMODE");
        }

        if (PlayerPrefs.HasKey("GAMEDATA"))
        {
            PlayerPrefs.DeleteKey("GAMEDATA");
        }

        if (PlayerPrefs.HasKey("GAMEID"))
        {
            PlayerPrefs.DeleteKey("GAMEID");
        }

        // Only the record key that matches GetIsMember is removed: VIP_RECORD for members,
        // USER_RECORD otherwise. The other key is left in place.
        if (GetIsMember())
        {
            if (PlayerPrefs.HasKey("VIP_RECORD"))
            {
                PlayerPrefs.DeleteKey("VIP_RECORD");
            }
        }else if (PlayerPrefs.HasKey("USER_RECORD"))
        {
            PlayerPrefs.DeleteKey("USER_RECORD");
        }

        // Raised last, after the flag is set and the keys are gone, so handlers see the finished
        // state.
        if (OnCompleteSubmitScore != null)
        {
            OnCompleteSubmitScore();
        }
    }

    /// <summary>
    /// Writes a single space-separated GAMEDATA string and saves PlayerPrefs right away, so the
    /// data persists even if the app closes before the submit returns.
    /// RetrySubmitScoreAfterDisconnect splits on this order: 0 username, 1 encrypted password, 2
    /// isMember, 3 world, 4 game id, 5 mode, 6 score, 7 play time. The mode is written as the enum
    /// name, such as "QuickMatch", not the upper-case GAMEMODE form. Fields must contain no spaces
    /// for the split to line up.
    /// </summary>
    private void SaveScore(string _score, GameplayMode _gameplayMode, string _gameID = "0", string _playTime = "0")
    {
        // The password is kept encrypted, so the stored data doesn't show it.
        string gameData = username + " " + Encrypt.EncryptText(password, passwordKey) + " " + isMember + " " + world + " " + _gameID + " " + _gameplayMode + " " + _score + " " + _playTime;

        PlayerPrefs.SetString("GAMEDATA", gameData);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Stores the mode under GAMEMODE as an upper-case tag that GetGameplayMode maps back.
    /// GameplayMode.None writes no tag, so any earlier tag stays, and Save still runs.
    /// </summary>
    private void SaveGameplayMode(GameplayMode _gameplayMode)
    {
        Debug.Log("Saving gamemode for resubmit");
        switch (_gameplayMode)
        {
            case GameplayMode.QuickMatch:
                PlayerPrefs.SetString("GAMEMODE", "QUICKMATCH");
                break;

            case GameplayMode.GroupChallenge:
                PlayerPrefs.SetString("GAMEMODE", "GROUPCHALLENGE");
                break;

            case GameplayMode.Tournament:
                PlayerPrefs.SetString("GAMEMODE", "TOURNAMENT");
                break;

            case GameplayMode.Practice:
                PlayerPrefs.SetString("GAMEMODE", "PRACTICE");
                break;
        }
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reads GAMEMODE back into gameplayMode. A missing key or an unknown tag leaves gameplayMode
    /// unchanged. For example, after a Practice start the stored "PRACTICE" restores
    /// GameplayMode.Practice even if the field changed during play.
    /// </summary>
    private void GetGameplayMode()
    {
        if (PlayerPrefs.HasKey("GAMEMODE"))
        {
            switch (PlayerPrefs.GetString("GAMEMODE"))
            {
                case "QUICKMATCH":
                    gameplayMode = GameplayMode.QuickMatch;
                    break;

                case "GROUPCHALLENGE":
                    gameplayMode = GameplayMode.GroupChallenge;
                    break;

                case "TOURNAMENT":
                    gameplayMode = GameplayMode.Tournament;
                    break;

                case "PRACTICE":
                    gameplayMode = GameplayMode.Practice;
                    break;
            }
        }
        Debug.Log(gameplayMode);
    }

    /// <summary>
    /// Resends a score kept in GAMEDATA and needs both GAMEDATA and LOGINDATE to exist. It restores
    /// the credential, world, game id, score and play-time fields from the saved string, then picks
    /// the request by the enum name at index 5; the gameplayMode field is left untouched. GAMEDATA
    /// itself stays in PlayerPrefs here. RecordEndGame runs whenever both keys exist, whether or
    /// not a request was sent.
    /// </summary>
    private void RetrySubmitScoreAfterDisconnect()
    {
        if (PlayerPrefs.HasKey("GAMEDATA") && PlayerPrefs.HasKey("LOGINDATE"))
        {
            // Counts whole days between the calendar dates of now and LOGINDATE. A login at 23:50
            // checked at 00:10 the next day gives 1 and skips the resend, while a check later the
            // same day gives 0. DateTime.Parse throws on text it cannot read.
            int dayDiff = (DateTime.Now.Date - DateTime.Parse(PlayerPrefs.GetString("LOGINDATE")).Date).Days;

            if (dayDiff < 1) //If on the same day as the login, then resubmit, else no need to bother
            {
                // Split(' ') gives the eight fields in the order SaveScore wrote them.
                string[] gameDataSplit = PlayerPrefs.GetString("GAMEDATA").Split(' ');

                username = gameDataSplit[0];
                try
                {
                    // Stored passwords are decrypted with the same passwordKey that SaveScore used
                    // to encrypt them.
                    password = Encrypt.Decrypt(gameDataSplit[1], passwordKey);
                }
                catch (Exception) // saved before the password was kept encrypted
                {
                    password = gameDataSplit[1];
                }
                isMember = gameDataSplit[2];
                world = gameDataSplit[3];
                gameID = gameDataSplit[4];
                // An empty score leaves two adjacent spaces in GAMEDATA. Split turns them into an
                // empty element, which is replaced here by "0".
                score = string.IsNullOrEmpty(gameDataSplit[6]) ? "0" : gameDataSplit[6];
                playTime = gameDataSplit[7];

                // Matches the enum names SaveScore wrote, such as "QuickMatch", not the upper-case
                // GAMEMODE tags. An unknown name sends nothing.
                switch (gameDataSplit[5])
                {
                    case "QuickMatch":
                        StartCoroutine(PLEngine.Instance.SubmitQuickMatchScoreRequest(username, password, version, platform, isMember, world, gameID, score));
                        break;

                    case "GroupChallenge":
                        StartCoroutine(PLEngine.Instance.SubmitGroupChallengeScoreRequest(username, password, version, platform, isMember, world, gameID, score));
                        break;

                    case "Tournament":
                        StartCoroutine(PLEngine.Instance.SubmitTournamentScoreRequest(username, password, version, platform, isMember, world, score));
                        break;

                    case "Practice":
                        StartCoroutine(PLEngine.Instance.SubmitPlayPracticeTimeRequest(username, password, version, platform, isMember, world, playTime));
                        break;
                }
            }
            GameReport.Instance.RecordEndGame();
        }
        Debug.Log("Resaving...");
    }

    /// <summary>
    /// Public handler, also bound to the game-over button in SetupGameOverButton. It acts only
    /// after CompleteSubmitScore has set the flag, and clears it at once, so repeated clicks
    /// request the stock count once per submit. It then sets the returning page, hides the
    /// game-over button if its object is active, and starts the stock count request.
    /// </summary>
    public void CompleteGame()
    {
        if(succesfullySubmitScore == true)
        {
            SetCurrentPage(Page.ReturningToPocketLeague);
            succesfullySubmitScore = false;

            if (gameOverObject.activeSelf)
            {
                ToggleGameOverButton(false);
            }

            //Retrieve user stocks.
            StartCoroutine(PLEngine.Instance.RetrieveStockCountRequest(username, password, version, platform, isMember, world));
        }
    }

    /// <summary>
    /// Repeats the stock count request after hiding the dialog, with the wheel on. It does not
    /// check succesfullySubmitScore, which CompleteGame has already cleared.
    /// </summary>
    private void RetryRetrieveStockCount() //Retry if retrieve user stock error
    {
        HideDialog();
        ToggleLoadingWheel(true, true);
        StartCoroutine(PLEngine.Instance.RetrieveStockCountRequest(username, password, version, platform, isMember, world));
    }

    /// <summary>
    /// Leaves the game for the played mode's menu. It raises OnCompleteGame first, turns off the
    /// wheel and calls TogglePocketLeague(true, false). It then loads the mode's scene, sets that
    /// mode's toggle on and fetches its details. GameplayMode.None, or any other value, falls
    /// through to the default and opens ProfilePage.
    /// </summary>
    private void ReturnToPocketLeague()
    {
        if(OnCompleteGame != null)
        {
            OnCompleteGame();
        }

        ToggleLoadingWheel(false, false);
        TogglePocketLeague(true, false);

        switch (gameplayMode)
        {
            case GameplayMode.QuickMatch:
                ChangeScene("PlayMenu_QuickMatch");
                // The toggle is set after the scene change, so the PageManager lookup uses the
                // objects of the newly loaded page.
                PageManager.Instance.GetToggleGameObject("PlayMenu_QuickMatch_Toggle").toggleRef.isOn = true;
                GetQuickMatchDetails();
                break;

            case GameplayMode.GroupChallenge:
                ChangeScene("PlayMenu_GroupChallenge");
                PageManager.Instance.GetToggleGameObject("PlayMenu_GroupChallenge_Toggle").toggleRef.isOn = true;
                GetGroupChallengeList();
                break;

            case GameplayMode.Tournament:
                ChangeScene("PlayMenu_Tournament");
                PageManager.Instance.GetToggleGameObject("PlayMenu_Tournament_Toggle").toggleRef.isOn = true;
                GetTournamentDetails();
                break;

            case GameplayMode.Practice:
                ChangeScene("PlayMenu_Practice");
                PageManager.Instance.GetToggleGameObject("PlayMenu_Practice_Toggle").toggleRef.isOn = true;
                GetPracticeDetails();
                break;

            default:
                // Only the scene changes here; no toggle is set and no details are fetched.
                ChangeScene("ProfilePage");
                break;
        }
    }

    /// <summary>
    /// Binds the game-over UI. It finds PocketLeagueGameOver and PocketLeagueGameOverButton by
    /// name, translates the button, hooks its click to CompleteGame, and then hides the container.
    /// GameObject.Find returns only active objects, so both must be active when this runs, or
    /// GetComponent on the null result throws. That is also why the container is hidden only after
    /// the lookups.
    /// </summary>
    private void SetupGameOverButton()
    {
        Debug.Log("Setting up GameOver button");
        gameOverObject = GameObject.Find("PocketLeagueGameOver");
        gameOverButtonObject = GameObject.Find("PocketLeagueGameOverButton");
        Button gameOverButton = gameOverButtonObject.GetComponent<Button>();
        TranslateManager.Instance.TranslateCustomButton(gameOverButton);
        // A click now calls CompleteGame, which does nothing until a submit has completed.
        IOManager.Instance.SetCustomCallBack(gameOverButtonObject.GetComponent<Button>(), CompleteGame);
        // The container ends inactive; CompleteGame checks activeSelf on it before calling
        // ToggleGameOverButton(false).
        gameOverObject.SetActive(false);
    }
}
