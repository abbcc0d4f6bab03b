using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the program as ./play does: the stand-in server on loopback, start/'s scene, typed commands.
static class Play
{
	static Microsoft.AspNetCore.Builder.WebApplication server;
	public static string Proxy;

	// A new run: fresh PlayerPrefs (set first by `prefs`), the scene built and its first frame run.
	public static string Start(Action prefs = null)
	{
		if (server == null)
		{
			server = ServerProgram.Start("http://127.0.0.1:0");
			Proxy = server.Urls.First();
		}
		Environment.SetEnvironmentVariable("http_proxy", Proxy);
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
		PlayerPrefs.SetInt("IsTutorial", 1);
		if (prefs != null) prefs();
		return Restart();
	}

	// The same PlayerPrefs, a new run of the program.
	public static string Restart()
	{
		GloVar.currentScene = "Main";
		GloVar.isPlaying = false;
		GloVar.isTutorialOn = false;
		UnityEngine.Random.InitState(1);
		return Run(() => { Scene.Build(); Engine.Frame(); });
	}

	// Types the commands and returns what the program printed meanwhile.
	public static string Do(params string[] commands)
	{
		return Run(() => { foreach (var command in commands) Commands.Execute(command); });
	}

	public static string Run(Action action)
	{
		var output = new StringWriter();
		var console = Console.Out;
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	public static T Get<T>(string path) where T : Component
	{
		return GameObject.Find(path).GetComponent<T>();
	}

	public static bool Active(string path)
	{
		var found = GameObject.Find(path);
		return found != null && found.activeInHierarchy;
	}

	// Puts the first pooled element of that kind at (x, y), as generateLevel would.
	public static GameElement Place(string kind, float x, float y)
	{
		var pool = GameObject.Find("/Game/GamePlay").transform;
		var element = Enumerable.Range(0, pool.childCount).Select(i => pool.GetChild(i))
			.Where(t => t.name == kind && !t.gameObject.activeSelf).Select(t => t.GetComponent<GameElement>()).First();
		element._position = new Vector2(x, y);
		element._active = true;
		return element;
	}
}
