/*
 * Holds the game-mode data that the server replies fill in: one shared GameData instance with the
 * group challenge room list and the current quick match, plus the plain classes for a room and a
 * quick match. Every value is a string as read from the reply, sizes and fees included. Every
 * setter replaces the whole value, so a new room list swaps out the old one rather than merging
 * with it.
 */
using System.Collections.Generic;

public sealed class GameData
{
    /// <summary>
    /// The private constructor leaves Instance as the only GameData.
    /// </summary>
    private GameData() {}

    public static readonly GameData Instance = new GameData();

    /// <summary>
    /// The list starts empty rather than null, so the room list can be counted before any reply
    /// arrives.
    /// </summary>
    private List<GroupChallengeRoomData> groupChallengeData = new List<GroupChallengeRoomData>();   // group challenge rooms
    private QuickMatchData quickMatchData = new QuickMatchData();                                    // current quick match

    public List<GroupChallengeRoomData> GroupChallengeData
    {
        get { return groupChallengeData; }
        set { groupChallengeData = value; }
    }

    public QuickMatchData QuickMatchData
    {
        get { return quickMatchData; }
        set { quickMatchData = value; }
    }
}

public sealed class GroupChallengeRoomData
{
    private string id;
    private string name;
    private string currentSize;         // players in the room
    private string size;                // room capacity
    private string gemAmount;           // entry fee
    /// <summary>
    /// A new room starts with an empty opponent list; the setter can still replace it with any
    /// list, null included.
    /// </summary>
    private List<OpponentData> opponentDataList = new List<OpponentData>();

    public string ID
    {
        get { return id; }
        set { id = value; }
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public string CurrentSize
    {
        get { return currentSize; }
        set { currentSize = value; }
    }

    public string Size
    {
        get { return size; }
        set { size = value; }
    }

    public string GemAmount
    {
        get { return gemAmount; }
        set { gemAmount = value; }
    }

    public List<OpponentData> OpponentDataList
    {
        get { return opponentDataList; }
        set { opponentDataList = value; }
    }
}

public sealed class QuickMatchData
{
    /// <summary>
    /// Set from the quick match search reply's gameID field.
    /// </summary>
    private string gameID;

    public string GameID
    {
        get { return gameID; }
        set { gameID = value; }
    }
}
