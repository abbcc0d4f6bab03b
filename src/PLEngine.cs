/*
 * Builds each server request as a Unity coroutine that does nothing until a MonoBehaviour runs it,
 * as PLController does with StartCoroutine. Every form carries the six session fields plus any
 * name-value extras. Several routes share one Reply value: all four play routes report StartGame
 * and all four submit routes report SubmitScore, so the controller handles each mode's start or
 * submit the same way. MiniJSON parses replies into dictionaries and lists, and the readers cast
 * straight to those shapes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Talks to the platform's server: each request posts a form, reads the JSON reply into PlayerData,
/// GameData or InfoData, fetches the profile pictures it needs and tells PLController.
/// </summary>
public class PLEngine
{
	/// <summary>
	/// ReceiveReply switches on these values; a route is known to it only through the Reply value
	/// it reports.
	/// </summary>
	public enum Reply
	{
		Login, QuickMatchDetails, GroupChallengeList, TournamentDetails, PracticeDetails, StartGame, SubmitScore,
		StockCount, Notification, News, History, FriendList, SearchUser, PersonalRank, TopRank
	}

	private PLEngine() {}

	public static readonly PLEngine Instance = new PLEngine();

	/// <summary>
	/// Each route is appended directly to this base, so it must end with a slash.
	/// </summary>
	private string serverURL = "http://api.platform.example/";

	public IEnumerator LoginRequest(string username, string password, string version, string platform, string isMember, string world)
	{
		return Send(Reply.Login, "login", Form(username, password, version, platform, isMember, world), json =>
		{
			// The login reply is read from its player, stock and friends entries.
			Dictionary<string, object> player = (Dictionary<string, object>) json["player"];
			PlayerData data = PlayerData.Instance;
			data.Name = Text(player, "name");
			data.ID = Text(player, "id");
			data.Rank = Text(player, "rank");
			data.RankPoint = Text(player, "rankPoint");
			data.ProfilePicURL = Text(player, "profilePicURL");
			data.BestScore = Text(player, "bestScore");
			data.TournamentRank = Text(player, "tournamentRank");
			data.TournamentRankPoint = Text(player, "tournamentRankPoint");
			data.PlayerStock = Stock(json["stock"]);
			data.FriendList = Users(json["friends"]);
			// The player's own picture is fetched first, then each friend's, all before Login is
			// reported, so ShowProfile sees the new picture if its download succeeded.
			return Pictures(data.FriendList).Prepend(Picture(data.ProfilePicURL, sprite => data.ProfilePicTexture = sprite));
		});
	}

	public IEnumerator QuickMatchDetailsRequest(string username, string password, string version, string platform, string isMember, string world)
	{
		// The details routes store nothing; their reply's detail text reaches the controller as
		// the message, which puts it on the mode's detail label.
		return Send(Reply.QuickMatchDetails, "quickmatchdetails", Form(username, password, version, platform, isMember, world), json => null);
	}

	public IEnumerator TournamentDetailsRequest(string username, string password, string version, string platform, string isMember, string world)
	{
		return Send(Reply.TournamentDetails, "tournamentdetails", Form(username, password, version, platform, isMember, world), json => null);
	}

	public IEnumerator PracticeDetailsRequest(string username, string password, string version, string platform, string isMember, string world)
	{
		return Send(Reply.PracticeDetails, "practicedetails", Form(username, password, version, platform, isMember, world), json => null);
	}

	public IEnumerator GroupChallengeListRequest(string username, string password, string version, string platform, string isMember, string world)
	{
		return Send(Reply.GroupChallengeList, "groupchallengelist", Form(username, password, version, platform, isMember, world), json =>
		{
			// Each room's opponents are read from that room's own opponents list.
			GameData.Instance.GroupChallengeData = Rows(json["rooms"], room => new GroupChallengeRoomData
			{
				ID = Text(room, "id"),
				Name = Text(room, "name"),
				CurrentSize = Text(room, "currentSize"),
				Size = Text(room, "size"),
				GemAmount = Text(room, "gemAmount"),
				OpponentDataList = Rows(room["opponents"], opponent => new OpponentData
				{
					Name = Text(opponent, "name"),
					ID = Text(opponent, "id"),
					Rank = Text(opponent, "rank"),
					RankPoint = Text(opponent, "rankPoint"),
					ProfilePicURL = Text(opponent, "profilePicURL"),
					Score = Text(opponent, "score"),
					Standing = Text(opponent, "standing"),
					WinAmount = Text(opponent, "winAmount")
				})
			});
			return null;
		});
	}

	public IEnumerator SearchQuickMatchRequest(string username, string password, string version, string platform, string isMember, string world, string bet)
	{
		// A quick match search reports StartGame and stores the reply's gameID on QuickMatchData.
		return Send(Reply.StartGame, "searchquickmatch", Form(username, password, version, platform, isMember, world, "bet", bet), json =>
		{
			GameData.Instance.QuickMatchData.GameID = Text(json, "gameID");
			return null;
		});
	}

	public IEnumerator PlayGroupChallengeGameRequest(string username, string password, string version, string platform, string isMember, string world, string gameID)
	{
		return Send(Reply.StartGame, "playgroupchallenge", Form(username, password, version, platform, isMember, world, "gameID", gameID), json => null);
	}

	public IEnumerator PlayTournamentGameRequest(string username, string password, string version, string platform, string isMember, string world)
	{
		return Send(Reply.StartGame, "playtournament", Form(username, password, version, platform, isMember, world), json => null);
	}

	public IEnumerator PlayPracticeGameRequest(string username, string password, string version, string platform, string isMember, string world)
	{
		return Send(Reply.StartGame, "playpractice", Form(username, password, version, platform, isMember, world), json => null);
	}

	public IEnumerator SubmitQuickMatchScoreRequest(string username, string password, string version, string platform, string isMember, string world, string gameID, string score)
	{
		return Send(Reply.SubmitScore, "submitquickmatchscore", Form(username, password, version, platform, isMember, world, "gameID", gameID, "score", score), json => null);
	}

	public IEnumerator SubmitGroupChallengeScoreRequest(string username, string password, string version, string platform, string isMember, string world, string gameID, string score)
	{
		return Send(Reply.SubmitScore, "submitgroupchallengescore", Form(username, password, version, platform, isMember, world, "gameID", gameID, "score", score), json => null);
	}

	public IEnumerator SubmitTournamentScoreRequest(string username, string password, string version, string platform, string isMember, string world, string score)
	{
		return Send(Reply.SubmitScore, "submittournamentscore", Form(username, password, version, platform, isMember, world, "score", score), json => null);
	}

	public IEnumerator SubmitPlayPracticeTimeRequest(string username, string password, string version, string platform, string isMember, string world, string playTime)
	{
		return Send(Reply.SubmitScore, "submitpracticetime", Form(username, password, version, platform, isMember, world, "playTime", playTime), json => null);
	}

	public IEnumerator RetrieveStockCountRequest(string username, string password, string version, string platform, string isMember, string world)
	{
		return Send(Reply.StockCount, "stockcount", Form(username, password, version, platform, isMember, world), json =>
		{
			PlayerData.Instance.PlayerStock = Stock(json["stock"]);
			return null;
		});
	}

	public IEnumerator NotificationRequest(string username, string password, string version, string platform, string isMember, string world)
	{
		return Send(Reply.Notification, "notification", Form(username, password, version, platform, isMember, world), json =>
		{
			InfoData.Instance.Notification = Rows(json["notifications"], row => new NotificationData { Content = Text(row, "content"), Type = Text(row, "type") });
			return null;
		});
	}

	public IEnumerator NewsRequest(string username, string password, string version, string platform, string isMember, string world)
	{
		return Send(Reply.News, "news", Form(username, password, version, platform, isMember, world), json =>
		{
			InfoData.Instance.News = Rows(json["news"], row => new NewsData { Title = Text(row, "title"), Content = Text(row, "content") });
			return null;
		});
	}

	public IEnumerator HistoryRequest(string username, string password, string version, string platform, string isMember, string world)
	{
		return Send(Reply.History, "history", Form(username, password, version, platform, isMember, world), json =>
		{
			InfoData.Instance.History = Rows(json["history"], row => new HistoryData { Name = Text(row, "name"), Date = Text(row, "date"), Status = Text(row, "status"), Type = Text(row, "type") });
			return null;
		});
	}

	public IEnumerator FriendListRequest(string username, string password, string version, string platform, string isMember, string world)
	{
		// The new friend list is stored, and that same list's pictures are then fetched.
		return Send(Reply.FriendList, "friendlist", Form(username, password, version, platform, isMember, world), json => Pictures(PlayerData.Instance.FriendList = Users(json["friends"])));
	}

	public IEnumerator SearchUserRequest(string username, string password, string version, string platform, string isMember, string world, string search)
	{
		return Send(Reply.SearchUser, "searchuser", Form(username, password, version, platform, isMember, world, "search", search), json =>
		{
			// Searched users get no picture downloads, unlike the friend and rank lists.
			InfoData.Instance.SearchedUsers = Users(json["users"]);
			return null;
		});
	}

	public IEnumerator PersonalRankRequest(string username, string password, string version, string platform, string isMember, string world)
	{
		return Send(Reply.PersonalRank, "personalrank", Form(username, password, version, platform, isMember, world), json => Pictures(InfoData.Instance.PersonalRankUser = Users(json["users"])));
	}

	public IEnumerator TopRankRequest(string username, string password, string version, string platform, string isMember, string world)
	{
		return Send(Reply.TopRank, "toprank", Form(username, password, version, platform, isMember, world), json => Pictures(InfoData.Instance.TopRankUsers = Users(json["users"])));
	}

	private WWWForm Form(string username, string password, string version, string platform, string isMember, string world, params string[] fields)
	{
		WWWForm form = new WWWForm();
		form.AddField("username", username);
		form.AddField("password", password);
		form.AddField("version", version);
		form.AddField("platform", platform);
		form.AddField("isMember", isMember);
		form.AddField("world", world);

		// Extras come as name-value pairs; for example "gameID", id, "score", s adds two fields
		// after the six fixed ones.
		for (int i = 0; i < fields.Length; i += 2)
		{
			form.AddField(fields[i], fields[i + 1]);
		}

		return form;
	}

	/// <summary>
	/// Posts the form; a transport error, a reply that isn't a JSON object or a reply whose status
	/// isn't OK is reported as a failure.
	/// On OK, read stores the reply and returns the picture fetches to wait for (or null), and the
	/// reply's detail text, if any, goes to PLController as the message.
	/// </summary>
	private IEnumerator Send(Reply reply, string route, WWWForm form, Func<Dictionary<string, object>, IEnumerable<IEnumerator>> read)
	{
		WWW www = new WWW(serverURL + route, form);
		// Yielding the WWW pauses the coroutine until the post completes.
		yield return www;

		if (www.error != null)
		{
			PLController.Instance.ReceiveReply(reply, false, www.error);
			yield break;
		}

		// The "as" cast turns any reply that is not a JSON object, such as an array, into null,
		// the same as unparseable text.
		Dictionary<string, object> json = Json.Deserialize(www.text) as Dictionary<string, object>;

		if (json == null)
		{
			PLController.Instance.ReceiveReply(reply, false, "Unreadable reply");
			yield break;
		}

		// The status must equal "OK" exactly; any other value reports failure with the reply's
		// message field.
		if (Text(json, "status") != "OK")
		{
			PLController.Instance.ReceiveReply(reply, false, Text(json, "message"));
			yield break;
		}

		// read runs only after the status check. A null result means there are no pictures to wait
		// for.
		IEnumerable<IEnumerator> pictures = read(json);

		if (pictures != null)
		{
			// Each download is yielded as a nested coroutine, so pictures load one after another.
			foreach (IEnumerator picture in pictures)
			{
				yield return picture;
			}
		}

		// A missing detail entry is sent as an empty message.
		PLController.Instance.ReceiveReply(reply, true, json.ContainsKey("detail") ? Text(json, "detail") : string.Empty);
	}

	private IEnumerable<IEnumerator> Pictures(List<FriendData> users)
	{
		// Select is lazy, so no download starts until Send enumerates the pictures, and each
		// lambda sets the picture of its own user.
		return users.Select(user => Picture(user.ProfilePicURL, sprite => user.ProfilePicTexture = sprite));
	}

	private IEnumerator Picture(string url, Action<Sprite> setPicture)
	{
		WWW www = new WWW(url);
		yield return www;

		// A failed download leaves the user's current picture as it was.
		if (www.error == null)
		{
			Texture2D texture = www.texture;
			// The sprite covers the whole texture, with a centred pivot and 100 pixels per unit.
			setPicture(Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100));
		}
	}

	private List<StockData> Stock(object list)
	{
		return Rows(list, row => new StockData
		{
			amount = Text(row, "amount"),
			type = (StockData.StockType) Enum.Parse(typeof(StockData.StockType), Text(row, "type"), true),
			grade = Text(row, "grade")
		});
	}

	private List<FriendData> Users(object list)
	{
		return Rows(list, row => new FriendData
		{
			Name = Text(row, "name"),
			ID = Text(row, "id"),
			Rank = Text(row, "rank"),
			RankPoint = Text(row, "rankPoint"),
			ProfilePicURL = Text(row, "profilePicURL")
		});
	}

	private List<T> Rows<T>(object list, Func<Dictionary<string, object>, T> readRow)
	{
		// Every row becomes a new object in a new list, so the stored list shares nothing with the
		// parsed JSON.
		return ((List<object>) list).Select(row => readRow((Dictionary<string, object>) row)).ToList();
	}

	private string Text(Dictionary<string, object> json, string key)
	{
		// Uses the invariant culture, so a parsed number such as 3.5 becomes "3.5" on any device
		// locale; a null JSON value gives an empty string.
		return Convert.ToString(json[key], CultureInfo.InvariantCulture);
	}
}
