/*
 * A shared store for the profile pages' lists: notifications, news, match history, searched users
 * and two rank lists, all kept on one InfoData instance, along with the row classes for the first
 * three. Each list starts empty, and each setter replaces the list whole, so a reader sees one
 * reply's rows and never a mix. The user lists hold FriendData rows. Type and status stay strings
 * and are compared by whoever reads them.
 */
using System.Collections.Generic;

public sealed class InfoData
{
    /// <summary>
    /// The private constructor leaves Instance as the only InfoData.
    /// </summary>
    private InfoData() {}

    public static readonly InfoData Instance = new InfoData();

    /// <summary>
    /// Every list starts empty rather than null, so a page can count its rows before any reply
    /// arrives.
    /// </summary>
    private List<NotificationData> notification = new List<NotificationData>();
    private List<NewsData> news = new List<NewsData>();
    private List<HistoryData> history = new List<HistoryData>();
    /// <summary>
    /// Filled by a user search. Unlike the rank lists, no profile pictures are fetched for it.
    /// </summary>
    private List<FriendData> searchedUsers = new List<FriendData>();
    private List<FriendData> personalRankUser = new List<FriendData>();   // players around the player's rank
    private List<FriendData> topRankUsers = new List<FriendData>();

    public List<NotificationData> Notification
    {
        get { return notification; }
        set { notification = value; }
    }

    public List<NewsData> News
    {
        get { return news; }
        set { news = value; }
    }

    public List<HistoryData> History
    {
        get { return history; }
        set { history = value; }
    }

    public List<FriendData> SearchedUsers
    {
        get { return searchedUsers; }
        set { searchedUsers = value; }
    }

    public List<FriendData> PersonalRankUser
    {
        get { return personalRankUser; }
        set { personalRankUser = value; }
    }

    public List<FriendData> TopRankUsers
    {
        get { return topRankUsers; }
        set { topRankUsers = value; }
    }
}

public sealed class NotificationData
{
    private string content;
    /// <summary>
    /// PLController.CheckNotificationType matches these two values without regard to case; any
    /// other value shows neither icon.
    /// </summary>
    private string type;                // FRIEND or GAME

    public string Content
    {
        get { return content; }
        set { content = value; }
    }

    public string Type
    {
        get { return type; }
        set { type = value; }
    }
}

public sealed class NewsData
{
    private string title;
    private string content;

    public string Title
    {
        get { return title; }
        set { title = value; }
    }

    public string Content
    {
        get { return content; }
        set { content = value; }
    }
}

public sealed class HistoryData
{
    private string name;
    private string date;                // "date,time"
    private string status;              // COMPLETED or PENDING
    private string type;                // PVP, TOURNAMENT or BATTLEROYALE

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public string Date
    {
        get { return date; }
        set { date = value; }
    }

    public string Status
    {
        get { return status; }
        set { status = value; }
    }

    public string Type
    {
        get { return type; }
        set { type = value; }
    }
}
