/*
 * Plain data holders for user profiles. UserData keeps protected fields for name, id, rank, rank
 * points, picture URL and a Sprite. Its three sealed subclasses expose these through pass-through
 * properties that store and return values as given, with no parsing or checks. OpponentData adds
 * match score, standing and win amount. PlayerData adds best score, tournament rank fields and
 * lists of StockData and FriendData, and has a static Instance shared by callers, though its
 * public constructor allows other objects. StockData pairs an amount and grade with a User or Vip
 * type.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Carries only the shared profile fields, and is the element type of PlayerData.FriendList.
/// </summary>
public sealed class FriendData : UserData
{
	public string Name 
	{
		get { return name; }
		set { name = value; }
	}
	
    public string ID 
    {
        get { return id; }
        set { id = value; }
    }
	
    public string Rank 
    {
		get { return rank; }
        set { rank = value; }
    }
	
	public string RankPoint 
    {
		get { return rankPoint; }
        set { rankPoint = value; }
    }

    public string ProfilePicURL
    {
        get { return profilePicURL; }
        set { profilePicURL = value; }
    }

    public Sprite ProfilePicTexture
    {
        get { return profilePicTexture; }
        set { profilePicTexture = value; }
    }
}


public sealed class OpponentData : UserData
{
	public string Name 
	{
		get { return name; }
		set { name = value; }
	}
	
    public string ID 
    {
        get { return id; }
        set { id = value; }
    }
	
    public string Rank 
    {
		get { return rank; }
        set { rank = value; }
    }
	
	public string RankPoint 
    {
		get { return rankPoint; }
        set { rankPoint = value; }
    }

    public string ProfilePicURL
    {
        get { return profilePicURL; }
        set { profilePicURL = value; }
    }

    public Sprite ProfilePicTexture
    {
		get { return profilePicTexture; }
        set { profilePicTexture = value; }
    }

    /// <summary>
    /// Like the base fields, these start null, not empty, until a setter runs.
    /// </summary>
    private string score;          // current score
    private string standing;          // current standing
    private string winAmount;       // current win amount
    public string Score
    {
        get { return score; }
        set { score = value; }
    }
    public string Standing
    {
        get { return standing; }
        set { standing = value; }
    }
    public string WinAmount
    {
        get { return winAmount; }
        set { winAmount = value; }
    }
}


public sealed class PlayerData : UserData
{    
    public PlayerData () {}

    /// <summary>
    /// Built once when the type is first used, so every reader of PlayerData.Instance sees the same
    /// object while the app runs.
    /// </summary>
    public static readonly PlayerData Instance = new PlayerData();

    // Getter and setter methods        
	
    public string Name 
    {
		get { return name; }
        set { name = value; }
    }
	
    public string ID 
    {
        get { return id; }
        set { id = value; }
    }
	
    public string Rank 
    {
		get { return rank; }
        set { rank = value; }
    }
	
	public string RankPoint 
    {
		get { return rankPoint; }
        set { rankPoint = value; }
    }

    public string ProfilePicURL
    {
        get { return profilePicURL; }
        set { profilePicURL = value; }
    }

    public Sprite ProfilePicTexture
    {
        get { return profilePicTexture; }
        set { profilePicTexture = value; }
    }

    /// <summary>
    /// Starts as an empty string, so reading it before a score is set gives "" rather than null.
    /// </summary>
    private string bestScore = string.Empty;          // best score

    public string BestScore
    {
        get { return bestScore; }
        set { bestScore = value; }
    }

    private string tournamentRank = string.Empty;     // tournament rank
    private string tournamentRankPoint = string.Empty; // tournament rank point

    public string TournamentRank 
    {
        get { return tournamentRank; }
        set { tournamentRank = value; }
    }

    public string TournamentRankPoint 
    {
        get { return tournamentRankPoint; }
        set { tournamentRankPoint = value; }
    }

    /// <summary>
    /// Both lists start null, so callers must assign a list before adding to it or iterating
    /// through it.
    /// </summary>
    private List<StockData> playerStock;          // player stock list
	private List<FriendData> friendList;          // player friend list
	    
    public List<StockData> PlayerStock
    {
        get { return playerStock; }
        set { playerStock = value; }
    }
	
	public List<FriendData> FriendList
    {
        get { return friendList; }
        set { friendList = value; }
    }
        
}

public abstract class UserData
{
    protected string name;
    protected string id;
    protected string rank;
    protected string rankPoint;
    protected string profilePicURL;
    /// <summary>
    /// Stays null until a caller assigns a Sprite; nothing in these classes loads it from
    /// profilePicURL.
    /// </summary>
    protected Sprite profilePicTexture = null;
}

// A class to handle stock data
public sealed class StockData
{
	public enum StockType
	{
		User,								// User data
		Vip									// VIP data
	}
	
	public string amount;					// Stock amount
    /// <summary>
    /// New stock records count as User unless set otherwise.
    /// </summary>
    public StockType type = StockType.User;	// Stock type
    public string grade;					// Stock grade
}
