/*
 * Recreates the game scene in code, after Engine.Reset, between BeginLoad and EndLoad. It builds
 * menus and in-game UI, the background, the player car and three lane detectors, registers element
 * prefabs and sound clips with Resources, then builds the platform layer. Make places an object at
 * a local position and adds the listed components, and Box gives an object a collider.
 */
using System;
using UnityEngine;

// Builds what the scene file held: every object the scripts look up, under the paths in their code.
public static class Scene
{
	private static readonly string[] clips = { "bgm", "button", "gameover", "start", "end", "bounce", "crash", "pickup", "alert", "coin" };
	private static readonly string[] prefabs = { "Reducer", "Boom", "Bounce", "Booster", "Fuel", "Coin" };

	public static void Build()
	{
		Engine.Reset();
		Engine.BeginLoad();
		Make("Main Camera", null, 0, 0, typeof(Camera), typeof(MainUI), typeof(GameManager));
		// BtnPlay, BtnMenu and FontScore each appear under two parents, so a bare name alone
		// doesn't single one out.
		Make("BtnPlay", Make("Main", null, 0, 0).transform, 0, -100, typeof(Button));

		Transform game = Make("Game", null, 0, 0).transform;
		Transform ui = Make("UI", game, 0, 0).transform;
		Make("FontScore", ui, 0, 340, typeof(exSpriteFont));
		Transform fuel = Make("DisplayFuel", ui, -400, 340).transform;
		Make("DisplayFuelBar", fuel, 0, 0, typeof(exSprite));
		Make("DisplayFuelBarCap", fuel, 200, 0);
		Make("BtnPause", ui, 470, 340, typeof(Button));
		Make("BtnTutorial", ui, 400, 340, typeof(Button));
		Transform pause = Make("UIMenuPause", game, 0, 0).transform;
		Make("BtnResume", pause, 0, 100, typeof(Button));
		Make("BtnRestart", pause, 0, 0, typeof(Button));
		Make("BtnMenu", pause, 0, -100, typeof(Button));
		Transform result = Make("UIMenuResult", game, 0, 0).transform;
		Make("BtnPlay", result, -100, -150, typeof(Button));
		Make("BtnMenu", result, 100, -150, typeof(Button));
		Make("FontScore", result, 0, 50, typeof(exSpriteFont));
		Make("FontHighscore", result, 0, -50, typeof(exSpriteFont));
		Make("BtnClose", Make("UIMenuTutorial", game, 0, 0).transform, 300, 250, typeof(Button));
		Transform background = Make("Background", game, 0, 0, typeof(MoveBackground)).transform;
		Make("BuildingBack", background, 0, 150);
		Make("BuildingFront", background, 0, 100);
		Make("Road", background, 0, -102);
		Make("TouchArea", game, 0, 0, typeof(GameInput));

		Transform play = Make("GamePlay", game, 0, 0).transform;
		// The player starts at x -320 and y -102, level with Road.
		Transform player = Make("Player", play, -320, -102, typeof(PlayerController), typeof(Rigidbody)).transform;
		GameObject car = Make("Car", player, 0, 0, typeof(Animation), typeof(exSprite), typeof(exSpriteAnimation));
		Box(car, 0, 100, 60);
		Make("tire1", car.transform, -30, -25);
		Make("tire2", car.transform, 30, -25);
		Make("Particle System", player, -50, 0, typeof(ParticleSystem));
		Make("CarShadow", player, 0, -30);
		Make("CarTrail", play, 0, 0, typeof(LineRenderer));
		Make("ExplosionEffect", play, 0, 0, typeof(exSprite), typeof(exSpriteAnimation));
		// Each lane's detector reaches from ahead of the car to past the screen's edge, where its sign sits.
		for (int i = 1; i <= 3; i++)
		{
			// Lane i reads GloVar.lanePositions[i - 1], so that array needs at least three
			// entries. The box, centred 150 ahead and 1000 wide, spans local x -350 to 650, which
			// is world x 100 to 1100 because GamePlay and Game sit at 0.
			GameObject detector = Make("AlertDetectorContainer" + i, play, 450, GloVar.lanePositions[i - 1], typeof(AlertDetect), typeof(Rigidbody));
			Box(detector, 150, 1000, 60);
			Make("AlertSign", detector.transform, 0, 0, typeof(exSprite), typeof(exSpriteAnimation));
		}

		foreach (string name in prefabs)
		{
			GameObject prefab = Make(name, null, 0, 0, typeof(exSprite), typeof(GameElement));
			// Prefabs are root objects at the origin with a 60 by 60 collider, registered under
			// paths such as Prefabs/Coin.
			Box(prefab, 0, 60, 60);
			Resources.Register("Prefabs/" + name, prefab);
		}
		foreach (string name in clips) Resources.Register("Sounds/" + name, new AudioClip(name));
		PlatformScene.Build();
		Engine.EndLoad();
	}

	public static GameObject Make(string name, Transform parent, float x, float y, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		foreach (Type type in components) go.AddComponent(type);
		return go;
	}

	private static void Box(GameObject go, float x, float width, float height)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		// The centre is offset along x only and the depth is 1, so Box(car, 0, 100, 60) gives a
		// 100 by 60 box centred on the car.
		box.center = new Vector3(x, 0, 0);
		box.size = new Vector3(width, height, 1);
	}
}
