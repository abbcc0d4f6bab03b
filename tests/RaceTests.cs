/*
 * Drives the car race through typed commands and checks scoring, fuel, scrolling, lanes, swipes,
 * pickups, hazards, high scores and the pause menu. Field reads private fields of GameManager by
 * reflection, so renaming currentSpeed or lastCheckPoint breaks these tests only at run time. Race
 * starts a guest race and deactivates every pooled element, so that the one Play.Place puts down
 * is the only thing the car can meet. A Place at (-320, -102) lands on the car in its starting
 * lane.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The race, played through start/'s scene as a guest.
public class RaceTests
{
	/// <summary>
	/// GetField gives null for a name that is not a private instance field, and GetValue or
	/// SetValue on that null then throws.
	/// </summary>
	static FieldInfo Field(string name)
	{
		return typeof(GameManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
	}

	static float Speed()
	{
		// currentSpeed is read from the GameManager on /Main Camera.
		return (float)Field("currentSpeed").GetValue(Play.Get<GameManager>("/Main Camera"));
	}

	static void Race()
	{
		Play.Start();
		Play.Do("click Leaderboard_Guest_Button");
		// Clears the road and spawns no more rows, so only placed elements touch the car.
		Field("lastCheckPoint").SetValue(Play.Get<GameManager>("/Main Camera"), 1e6f);
		var pool = GameObject.Find("/Game/GamePlay").transform;
		// Deactivating every pooled element removes what the first frame spawned. Children without
		// a GameElement, such as the player, are skipped.
		for (int i = 0; i < pool.childCount; i++)
		{
			var element = pool.GetChild(i).GetComponent<GameElement>();
			if (element != null) element._active = false;
		}
	}

	static float CarY()
	{
		return GameObject.Find("/Game/GamePlay/Player").transform.position.y;
	}

	[Fact]
	public void StartShowsTheMenuWithMusicAndTheStoredHighScore()
	{
		// Play.Start returns what the first frame printed, and the music line is among it.
		Assert.Contains("[music] bgm", Play.Start(() => PlayerPrefs.SetInt("Player HighScore", 120)));
		Assert.True(Play.Active("/Main"));
		Assert.False(Play.Active("/Game"));
		Assert.Equal(120, GloVar.highScore);
	}

	[Fact]
	public void TheFirstPlayOpensTheTutorialAndClosingItIsRemembered()
	{
		// Play.Start sets IsTutorial to 1, so deleting it makes this the first play.
		Play.Start(() => PlayerPrefs.DeleteKey("IsTutorial"));
		Play.Do("click Leaderboard_Guest_Button");
		Assert.True(Play.Active("/Game/UIMenuTutorial"));
		// The tutorial freezes time, so a second of waiting adds no score.
		Assert.Equal(0, Time.timeScale);
		var score = GloVar.currentScore;
		Play.Do("wait 1");
		Assert.Equal(score, GloVar.currentScore);
		Assert.Contains("[sound] start", Play.Do("click BtnClose"));
		// Closing the tutorial stores IsTutorial as 1, so after a restart the tutorial opens only
		// from its button.
		Assert.Equal(1, PlayerPrefs.GetInt("IsTutorial"));

		Play.Restart();
		Play.Do("click Leaderboard_Guest_Button");
		Assert.False(Play.Active("/Game/UIMenuTutorial"));
		Play.Do("click BtnTutorial");
		Assert.True(Play.Active("/Game/UIMenuTutorial"));
	}

	[Fact]
	public void ARaceScoresDrainsFuelAndScrollsTheRoad()
	{
		Play.Start();
		Play.Do("click Leaderboard_Guest_Button");
		var road = GameObject.Find("/Game/Background/Road").transform;
		var back = GameObject.Find("/Game/Background/BuildingBack").transform;
		var tire = GameObject.Find("/Game/GamePlay/Player/Car/tire1").transform;
		float roadX = road.localPosition.x, backX = back.localPosition.x, tireZ = tire.eulerAngles.z;
		float score = GloVar.currentScore, fuel = GloVar.currentFuel;
		Play.Do("wait 0.2");
		// Over 0.2 seconds the road moves 10 × speed, which is 50 units per second per unit of
		// speed; at speed 15 that is 150. The score then rises by moved / 2 × 0.15, so 150 gives
		// 11.25, and fuel drops about 0.2.
		float moved = 10 * Speed();
		Assert.InRange(GloVar.currentScore - score, moved / 2 * 0.15f - 0.01f, moved / 2 * 0.15f + 0.01f);
		Assert.InRange(GloVar.currentFuel, fuel - 0.21f, fuel - 0.19f);
		Assert.InRange(roadX - road.localPosition.x, moved - 1, moved + 1);
		// The back buildings move at 0.16 of the road's pace, and the tire turns one degree per
		// unit moved.
		Assert.InRange(backX - back.localPosition.x, moved * 0.16f - 1, moved * 0.16f + 1);
		Assert.InRange(tireZ - tire.eulerAngles.z, moved - 1, moved + 1);
		var trail = Play.Get<LineRenderer>("/Game/GamePlay/CarTrail");
		var car = GameObject.Find("/Game/GamePlay/Player/Car").transform.position;
		// The trail's last point sits 55 left of the car, and the point before it sits a further 2
		// × speed back.
		Assert.Equal(car.x - 55, trail.GetPosition(6).x, 2);
		Assert.Equal(car.x - 55 - 2 * Speed(), trail.GetPosition(5).x, 2);

		// generateLevel fills the road ahead with rows of elements.
		Play.Do("wait 1");
		var pool = GameObject.Find("/Game/GamePlay").transform;
		// An active element right of x 0 lies ahead of the car at -320.
		Assert.Contains(Enumerable.Range(0, pool.childCount).Select(i => pool.GetChild(i)),
			t => t.GetComponent<GameElement>() != null && t.gameObject.activeSelf && t.position.x > 0);
	}

	[Fact]
	public void TheTargetSpeedClimbsFrom15To25Over200Seconds()
	{
		// linearEasing reads GloVar.currentTime: 100 of 200 seconds gives 20, halfway from 15 to
		// 25, and past the end it holds at 25.
		GloVar.currentTime = 100;
		Assert.Equal(20, GameManager.linearEasing(15, 25, 200));
		GloVar.currentTime = 300;
		Assert.Equal(25, GameManager.linearEasing(15, 25, 200));
	}

	[Fact]
	public void TheBackgroundLayersWrapAtTheirWidths()
	{
		Race();
		var road = GameObject.Find("/Game/Background/Road").transform;
		road.localPosition = new Vector3(-1000, road.localPosition.y, 0);
		// From -1000, one call with 30 lands the road at -6, so the layer is moved back by its
		// width rather than left to run off.
		Play.Get<MoveBackground>("/Game/Background").adjustBg(30);
		Assert.Equal(-6, road.localPosition.x, 3);
	}

	[Fact]
	public void TheKeysChangeLanesWithinTheRoadButNotMidBounce()
	{
		Race();
		// The lanes lie 122 apart, at 20, -102 and -224. Up from -102 reaches the top lane at 20,
		// where a further up changes nothing; three downs stop at -224.
		Play.Do("key up", "wait 0.2");
		Assert.Equal(20, CarY(), 1);
		Play.Do("key up", "wait 0.2");
		Assert.Equal(20, CarY(), 1);
		Play.Do("key down", "wait 0.2", "key down", "wait 0.2", "key down", "wait 0.2");
		Assert.Equal(-224, CarY(), 1);
		// Lane keys are ignored while the car is bouncing.
		Play.Get<PlayerController>("/Game/GamePlay/Player").Bounce();
		Play.Do("key up", "wait 0.2");
		Assert.Equal(-224, CarY(), 1);
	}

	[Fact]
	public void ASwipeOf50PixelsChangesLaneAndAShorterDragDoesNot()
	{
		Race();
		// A 40-pixel drag from 300 to 340 leaves the car at -102. A 50-pixel drag to 350 moves it
		// up one lane to 20, and the further move to 500 leaves it there.
		Play.Do("press 300", "move 340", "release", "wait 0.2");
		Assert.Equal(-102, CarY(), 1);
		Play.Do("press 300", "move 350", "wait 0.2", "move 500", "release", "wait 0.2");
		Assert.Equal(20, CarY(), 1);
	}

	[Fact]
	public void EachContactActsOnTheCar()
	{
		Race();
		var car = Play.Get<BoxCollider>("/Game/GamePlay/Player/Car");
		// A Booster adds about 15 to the speed.
		Play.Place("Booster", -320, -102);
		float speed = Speed();
		Play.Do("wait 0.02");
		Assert.InRange(Speed(), speed + 14, speed + 16);

		GloVar.currentFuel = 25;
		// A fuel can adds 5, taking 25 to just under 30 after the drain over 0.02 seconds, and it
		// is deactivated when picked up.
		var fuel = Play.Place("Fuel", -320, -102);
		Play.Do("wait 0.02");
		Assert.InRange(GloVar.currentFuel, 29.9f, 30f);
		Assert.False(fuel._active);

		var score = GloVar.currentScore;
		// A coin raises the score by 45 to 48 within 0.02 seconds.
		Play.Place("Coin", -320, -102);
		Play.Do("wait 0.02");
		Assert.InRange(GloVar.currentScore - score, 45, 48);

		// A Reducer cuts the speed below 4 and stays active, so the test turns it off itself.
		var reducer = Play.Place("Reducer", -320, -102);
		Play.Do("wait 0.02");
		Assert.True(Speed() < 4);
		Assert.True(reducer._active);
		reducer._active = false;

		// A Bounce plays its sound and disables the car's collider, which is enabled again within
		// 0.6 seconds.
		var bounce = Play.Place("Bounce", -320, -102);
		Assert.Contains("[sound] bounce", Play.Do("wait 0.02"));
		bounce._active = false;
		Assert.False(car.enabled);
		Play.Do("wait 0.6");
		Assert.True(car.enabled);

		// A Boom ends the race at once, and the result menu appears within the next 1.4 seconds.
		Play.Place("Boom", -320, -102);
		Assert.Contains("[sound] crash", Play.Do("wait 0.02"));
		Assert.False(GloVar.isPlaying);
		Play.Do("wait 1.4");
		Assert.True(Play.Active("/Game/UIMenuResult"));
	}

	[Fact]
	public void TheLaneAlertShowsWhileABoomIsInItsDetector()
	{
		Race();
		// A Boom far ahead in the top lane, at y 20, is seen only by the first lane detector.
		// Deactivating it hides the sign again.
		var boom = Play.Place("Boom", 900, 20);
		Assert.Contains("[sound] alert", Play.Do("wait 0.06"));
		Assert.True(Play.Active("/Game/GamePlay/AlertDetectorContainer1/AlertSign"));
		Assert.False(Play.Active("/Game/GamePlay/AlertDetectorContainer2/AlertSign"));
		boom._active = false;
		Play.Do("wait 0.06");
		Assert.False(Play.Active("/Game/GamePlay/AlertDetectorContainer1/AlertSign"));
	}

	[Fact]
	public void OutOfFuelTheCarBrakesToAStopAndTheRaceEnds()
	{
		Race();
		GloVar.currentFuel = 0.05f;
		// The 0.05 fuel runs out within 0.1 seconds. The end sound plays, but the race goes on
		// while the car brakes.
		Assert.Contains("[sound] end", Play.Do("wait 0.1"));
		Assert.True(GloVar.isPlaying);
		var reducer = Play.Place("Reducer", -320, -102);
		float speed = Speed();
		Play.Do("wait 0.02");
		// While braking, a Reducer costs only about 0.5 speed over 0.02 seconds instead of cutting
		// the speed below 4.
		Assert.InRange(Speed(), speed - 0.6f, speed - 0.4f);
		reducer._active = false;
		// Fuel picked up while braking ends the braking.
		Play.Place("Fuel", -320, -102);
		speed = Speed();
		Play.Do("wait 0.1");
		Assert.True(Speed() > speed);
		GloVar.currentFuel = 0.05f;
		// With the fuel run out again, 3 seconds bring the car to speed 0 and show the result
		// menu.
		Play.Do("wait 3");
		Assert.Equal(0, Speed());
		Assert.True(Play.Active("/Game/UIMenuResult"));
	}

	[Fact]
	public void ABetterScoreIsStoredAndSurvivesANewRun()
	{
		// The stored high score of 10 is beaten after a second of driving, so the result shows the
		// new score as both the score and the high score.
		Play.Start(() => PlayerPrefs.SetInt("Player HighScore", 10));
		Play.Do("click Leaderboard_Guest_Button", "wait 1");
		Play.Place("Boom", -320, -102);
		Play.Do("wait 1.5");
		int score = (int)GloVar.currentScore;
		Assert.Equal(score.ToString(), Play.Get<exSpriteFont>("/Game/UIMenuResult/FontScore").text);
		Assert.Equal(score.ToString(), Play.Get<exSpriteFont>("/Game/UIMenuResult/FontHighscore").text);
		// A restart reloads the stored high score.
		Play.Restart();
		Assert.Equal(score, GloVar.highScore);

		Play.Do("click Leaderboard_Guest_Button");
		// A crash right after the start scores less, so the stored high score stays.
		Play.Place("Boom", -320, -102);
		Play.Do("wait 1.5");
		Assert.Equal(score.ToString(), Play.Get<exSpriteFont>("/Game/UIMenuResult/FontHighscore").text);
		Assert.Equal(score, PlayerPrefs.GetInt("Player HighScore"));
	}

	[Fact]
	public void PauseResumeRestartAndBackToTheMenu()
	{
		Race();
		Play.Do("wait 0.5", "click BtnPause");
		Assert.True(Play.Active("/Game/UIMenuPause"));
		var score = GloVar.currentScore;
		// While paused, a second of waiting adds no score.
		Play.Do("wait 1");
		Assert.Equal(score, GloVar.currentScore);
		Play.Do("click BtnResume", "wait 0.2");
		Assert.True(GloVar.currentScore > score);
		// Restart sets the score back near 0 and closes the pause menu.
		Play.Do("wait 1", "click BtnPause", "click BtnRestart");
		Assert.True(GloVar.currentScore < 2);
		Assert.False(Play.Active("/Game/UIMenuPause"));
		// Menu goes back to /Main and hides /Game.
		Play.Do("click BtnPause", "click /Game/UIMenuPause/BtnMenu");
		Assert.True(Play.Active("/Main"));
		Assert.False(Play.Active("/Game"));
	}
}
