// Stand-in for the game's server and the ad server: answers from data.json, keeps submitted scores in memory.
using System.Text.Json.Nodes;

public static class ServerProgram
{
	static JsonNode data;
	static readonly HashSet<string> quickMatches = new HashSet<string>();

	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5099").WaitForShutdown();
	}

	// Requests come in absolute form through http_proxy: routes go by the path only, whatever the host.
	public static WebApplication Start(string urls)
	{
		data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
		byte[] png = File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "blank.png"));
		WebApplicationBuilder builder = WebApplication.CreateBuilder();
		builder.Logging.ClearProviders();
		builder.WebHost.UseUrls(urls);
		WebApplication app = builder.Build();
		app.MapGet("/adsMAPI.aspx", () => Results.Json(data["ad"]));
		app.MapGet("/images/{name}", (string name) => Results.Bytes(png, "image/png"));
		app.MapPost("/{call}", async (string call, HttpRequest request) => Results.Json(Answer(call, await request.ReadFormAsync())));
		app.StartAsync().Wait();
		return app;
	}

	static IEnumerable<JsonNode> Players => data["players"].AsArray();

	// Checks the player, then builds the call's reply.
	static JsonObject Answer(string call, IFormCollection form)
	{
		string name = form["username"], gameID = form["gameID"], score = form["score"], search = form["search"];
		JsonNode player = Players.FirstOrDefault(p => (string) p["name"] == name);
		if (player == null) return Refuse("Unknown player");
		if ((string) player["password"] != form["password"]) return Refuse("Wrong password");
		if (form["isMember"] == "1" && !(bool) player["vip"]) return Refuse("Not a VIP member");
		if ((call == "playgroupchallenge" || call == "submitgroupchallengescore") && !data["rooms"].AsArray().Any(r => (string) r["id"] == gameID)) return Refuse("Unknown room");
		if (call == "submitquickmatchscore" && !quickMatches.Contains(gameID)) return Refuse("Unknown game");
		JsonObject reply = new JsonObject { ["status"] = "OK" };
		List<JsonNode> ranked = Players.OrderBy(p => (int) p["rank"]).ToList();
		switch (call)
		{
			case "login":
				reply["player"] = Profile(player, "bestScore", "tournamentRank", "tournamentRankPoint");
				reply["stock"] = player["stock"].DeepClone();
				reply["friends"] = Friends(player);
				break;
			case "quickmatchdetails": case "tournamentdetails": case "practicedetails":
				reply["detail"] = (string) data["details"][call];
				break;
			case "groupchallengelist": reply["rooms"] = data["rooms"].DeepClone(); break;
			case "searchquickmatch":
				// The bet is taken from the stock of the sign-in's type, so the next stock count shows it.
				JsonNode stock = player["stock"].AsArray().FirstOrDefault(s => (string) s["type"] == (form["isMember"] == "1" ? "Vip" : "User"));
				if (stock == null || !int.TryParse(form["bet"], out int bet) || bet <= 0 || bet > (int) stock["amount"]) return Refuse("Not enough stock");
				stock["amount"] = (int) stock["amount"] - bet;
				reply["gameID"] = (5001 + quickMatches.Count).ToString();
				quickMatches.Add((string) reply["gameID"]);
				break;
			case "submitquickmatchscore": case "submitgroupchallengescore": case "submittournamentscore":
				if (double.Parse(score) > (double) player["bestScore"]) player["bestScore"] = double.Parse(score);
				break;
			case "stockcount": reply["stock"] = player["stock"].DeepClone(); break;
			case "notification": reply["notifications"] = data["notifications"].DeepClone(); break;
			case "news": case "history": reply[call] = data[call].DeepClone(); break;
			case "friendlist": reply["friends"] = Friends(player); break;
			case "searchuser": reply["users"] = Users(Players.Where(p => !string.IsNullOrEmpty(search) && ((string) p["name"]).Contains(search, StringComparison.OrdinalIgnoreCase))); break;
			case "personalrank": reply["users"] = Users(ranked.Skip(Math.Max(0, ranked.IndexOf(player) - 1)).Take(4)); break;
			case "toprank": reply["users"] = Users(ranked.Take(4)); break;
			case "playgroupchallenge": case "playtournament": case "playpractice": case "submitpracticetime": break;
			default: return Refuse("Unknown call " + call);
		}
		return reply;
	}

	static JsonObject Refuse(string message) => new JsonObject { ["status"] = "ERROR", ["message"] = message };

	static JsonArray Friends(JsonNode player) => Users(player["friends"].AsArray().Select(f => Players.First(p => (string) p["name"] == (string) f)));

	static JsonArray Users(IEnumerable<JsonNode> players) => new JsonArray(players.Select(p => (JsonNode) Profile(p)).ToArray());

	static JsonObject Profile(JsonNode player, params string[] more) =>
		new JsonObject(new[] { "name", "id", "rank", "rankPoint", "profilePicURL" }.Concat(more).Select(k => KeyValuePair.Create(k, player[k].DeepClone())));
}
