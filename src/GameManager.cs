/*
 * Runs the endless lane race. Each physics step eases the car's speed toward a time-based target
 * and scrolls six pools of pre-made items left by that speed. Whenever the spawn cursor
 * lastCheckPoint falls below boundaryLine, it calls generateLevel to place a new wave ahead.
 * Update drains fuel in real time, and an empty tank brakes the car to a stop before GameOver.
 * GameElement triggers call Contact to apply each item's effect. Awake must fill the pools before
 * Start runs InitGame, which deactivates them and resets speed, timers and trail.
 */
using System;
using UnityEngine;

[Serializable]
public class GameManager : MonoBehaviour
{
	private MainUI mainUI;
	private MoveBackground background;
	private PlayerController playerController;
	private float speed;
	/// <summary>
	/// The target speed eases from speedMin to speedMax over the first 200 seconds of currentTime;
	/// speeds are distances per physics step.
	/// </summary>
	private float speedMin = 15F;
	private float speedMax = 25F;
	/// <summary>
	/// Per-step change toward the target; without fuel the braking is five times speedDwRate, 0.5
	/// per step.
	/// </summary>
	private float speedUpRate = 0.2F;
	private float speedDwRate = 0.1F;
	private float currentSpeed;
	private Transform container;
	/// <summary>
	/// Waves left until a fuel or booster wave; once a count goes negative, that item spawns
	/// instead of obstacles.
	/// </summary>
	private int fuelGenerateCircle;
	private int boosterGenerateCircle;
	private GameElement[] reducers;
	private GameElement[] booms;
	private GameElement[] bounces;
	private GameElement[] boosters;
	private GameElement[] coins;
	private GameElement[] fuels;
	/// <summary>
	/// X of the spawn cursor: it drops by currentSpeed each step and rises by each wave's spacing,
	/// and new items are placed relative to it.
	/// </summary>
	private float lastCheckPoint;
	private bool isOutOfFuel;
	/// <summary>
	/// A random countdown of waves; when it runs out, isSpawnBounce flips, so waves with and
	/// without bounce pads come in runs.
	/// </summary>
	private int spawnBounceNum;
	private bool isSpawnBounce;
	private exSprite explosionSprite;
	private exSpriteAnimation explosionSpriteAnimation;
	private AlertDetect[] alertDetect = new AlertDetect[3];
	private LineRenderer carTrail;
	/// <summary>
	/// Seven trail points, oldest first; the last one follows the car.
	/// </summary>
	private Vector3[] carPositions = new Vector3[7];
	private Transform carTransform;

	public virtual void Awake()
	{
		mainUI = (MainUI)Camera.main.GetComponent(typeof(MainUI));
		background = (MoveBackground)GameObject.Find("/Game/Background").GetComponent(typeof(MoveBackground));
		playerController = (PlayerController)GameObject.Find("/Game/GamePlay/Player").GetComponent(typeof(PlayerController));
		container = GameObject.Find("/Game/GamePlay").transform;
		// Builds 30 inactive copies of each item; a wave that finds every copy active places
		// nothing.
		cacheReducer(30, Resources.Load("Prefabs/Reducer") as GameObject);
		cacheBoom(30, Resources.Load("Prefabs/Boom") as GameObject);
		cacheBounce(30, Resources.Load("Prefabs/Bounce") as GameObject);
		cacheBooster(30, Resources.Load("Prefabs/Booster") as GameObject);
		cacheFuel(30, Resources.Load("Prefabs/Fuel") as GameObject);
		cacheCoin(30, Resources.Load("Prefabs/Coin") as GameObject);
		explosionSprite = (exSprite)GameObject.Find("/Game/GamePlay/ExplosionEffect").GetComponent(typeof(exSprite));
		explosionSpriteAnimation = (exSpriteAnimation)GameObject.Find("/Game/GamePlay/ExplosionEffect").GetComponent(typeof(exSpriteAnimation));
		int i = 1;
		// Detectors named AlertDetectorContainer1 to 3 go to indices 0 to 2.
		for (; i <= 3; i++) alertDetect[i - 1] = (AlertDetect)GameObject.Find("/Game/GamePlay/AlertDetectorContainer" + i).GetComponent(typeof(AlertDetect));
		carTrail = (LineRenderer)GameObject.Find("/Game/GamePlay/CarTrail").GetComponent(typeof(LineRenderer));
		// Must match the seven carPositions written each step.
		carTrail.SetVertexCount(7);
		carTransform = GameObject.Find("/Game/GamePlay/Player/Car").transform;
	}

	public virtual void Update()
	{
		if (!GloVar.isPlaying) return;
		// Fuel drops one unit per real second; the end sound plays only when isOutOfFuel first
		// becomes set.
		GloVar.currentFuel -= Time.deltaTime;
		GloVar.currentTime += Time.deltaTime;
		mainUI.UpdateFuel();
		if (GloVar.currentFuel <= 0)
		{
			if (!isOutOfFuel) AudioManager.PlaySound("end");
			isOutOfFuel = true;
		}
	}

	public virtual void FixedUpdate()
	{
		if (!GloVar.isPlaying) return;
		// At 100 seconds, for example, the target is (25-15)*100/200+15 = 20.
		speed = linearEasing(speedMin, speedMax, 200F);
		if (isOutOfFuel)
		{
			// Without fuel the car ignores the target and slows until it reaches zero, which
			// starts GameOver.
			currentSpeed = Mathf.Max(currentSpeed - speedDwRate * 5F, 0);
			if (currentSpeed == 0)
			{
				StartCoroutine(mainUI.GameOver(0.5F));
				carTrail.enabled = false;
			}
		}
		else if (currentSpeed < speed) currentSpeed = Mathf.Min(currentSpeed + speedUpRate, speed);
		else if (currentSpeed > speed) currentSpeed = Mathf.Max(currentSpeed - speedDwRate, speed);
		playerController.UpdateSpeed(currentSpeed);
		// Passes half of this step's travel to the score.
		mainUI.UpdateScore(currentSpeed / 2);
		background.adjustBg(currentSpeed);
		updateObjectPosition(reducers);
		updateObjectPosition(booms);
		updateObjectPosition(bounces);
		updateObjectPosition(boosters);
		updateObjectPosition(fuels);
		updateObjectPosition(coins);
		// The cursor scrolls with the items, and the loop keeps adding waves until it is back at
		// boundaryLine or beyond, so one step can spawn several waves.
		lastCheckPoint -= currentSpeed;
		while (lastCheckPoint < GloVar.boundaryLine) generateLevel();
		int i = 0;
		for (; i < carPositions.Length; i++)
		{
			// Ascending order reads each right-hand neighbour before it is overwritten, so each
			// point takes that neighbour's previous value shifted left by twice the speed; the
			// last is offset 55 left, 5 up and z plus 1 from the car.
			if (i != carPositions.Length - 1) carPositions[i] = carPositions[i + 1] - new Vector3(currentSpeed * 2, 0F, 0F);
			else carPositions[i] = carTransform.position - new Vector3(55, -5, -1);
		}
		i = 0;
		for (; i < carPositions.Length; i++) carTrail.SetPosition(i, carPositions[i]);
	}

	public virtual void Start()
	{
		InitGame();
	}

	public virtual void InitGame()
	{
		int i = 0;
		// Frees every pooled item so nothing from a previous run remains.
		for (; i < reducers.Length; i++) if (reducers[i]._active) reducers[i]._active = false;
		i = 0;
		for (; i < booms.Length; i++) if (booms[i]._active) booms[i]._active = false;
		i = 0;
		for (; i < bounces.Length; i++) if (bounces[i]._active) bounces[i]._active = false;
		i = 0;
		for (; i < boosters.Length; i++) if (boosters[i]._active) boosters[i]._active = false;
		i = 0;
		for (; i < fuels.Length; i++) if (fuels[i]._active) fuels[i]._active = false;
		i = 0;
		for (; i < coins.Length; i++) if (coins[i]._active) coins[i]._active = false;
		i = 0;
		for (; i < alertDetect.Length; i++) alertDetect[i].InitGame();
		currentSpeed = speedMin;
		// The first step's movement drops the cursor below boundaryLine, so the first wave spawns
		// almost at once.
		lastCheckPoint = GloVar.boundaryLine;
		// The integer overloads exclude the maximum, so the counters start at 8 to 12 and 4 to 6.
		fuelGenerateCircle = UnityEngine.Random.Range(8, 13);
		boosterGenerateCircle = UnityEngine.Random.Range(4, 7);
		GloVar.currentTime = 0;
		isOutOfFuel = false;
		spawnBounceNum = 0;
		isSpawnBounce = false;
		explosionSpriteAnimation.Stop();
		explosionSprite.enabled = false;
		carTrail.enabled = true;
		for (i = 0; i < carPositions.Length; i++) carPositions[i] = new Vector3(-375, -102, 0F);
	}

	/// <summary>
	/// Instantiates num copies under the GamePlay container and leaves them inactive. Renaming them
	/// lets GameElement and Contact tell item kinds apart by name. The other cache methods do the
	/// same for their own pools.
	/// </summary>
	public virtual void cacheReducer(int num, GameObject prefab)
	{
		reducers = new GameElement[num];
		for (int i = 0; i < num; i++)
		{
			reducers[i] = ((GameElement)((GameObject)UnityEngine.Object.Instantiate(prefab)).GetComponent(typeof(GameElement)));
			reducers[i].name = "Reducer";
			reducers[i]._transform.parent = container;
			reducers[i]._active = false;
		}
	}

	public virtual void cacheBoom(int num, GameObject prefab)
	{
		booms = new GameElement[num];
		for (int i = 0; i < num; i++)
		{
			booms[i] = ((GameElement)((GameObject)UnityEngine.Object.Instantiate(prefab)).GetComponent(typeof(GameElement)));
			booms[i].name = "Boom";
			booms[i]._transform.parent = container;
			booms[i]._active = false;
		}
	}

	public virtual void cacheBounce(int num, GameObject prefab)
	{
		bounces = new GameElement[num];
		for (int i = 0; i < num; i++)
		{
			bounces[i] = ((GameElement)((GameObject)UnityEngine.Object.Instantiate(prefab)).GetComponent(typeof(GameElement)));
			bounces[i].name = "Bounce";
			bounces[i]._transform.parent = container;
			bounces[i]._active = false;
		}
	}

	public virtual void cacheBooster(int num, GameObject prefab)
	{
		boosters = new GameElement[num];
		for (int i = 0; i < num; i++)
		{
			boosters[i] = ((GameElement)((GameObject)UnityEngine.Object.Instantiate(prefab)).GetComponent(typeof(GameElement)));
			boosters[i].name = "Booster";
			boosters[i]._transform.parent = container;
			boosters[i]._active = false;
		}
	}

	public virtual void cacheFuel(int num, GameObject prefab)
	{
		fuels = new GameElement[num];
		for (int i = 0; i < num; i++)
		{
			fuels[i] = ((GameElement)((GameObject)UnityEngine.Object.Instantiate(prefab)).GetComponent(typeof(GameElement)));
			fuels[i].name = "Fuel";
			fuels[i]._transform.parent = container;
			fuels[i]._active = false;
		}
	}

	public virtual void cacheCoin(int num, GameObject prefab)
	{
		coins = new GameElement[num];
		for (int i = 0; i < num; i++)
		{
			coins[i] = ((GameElement)((GameObject)UnityEngine.Object.Instantiate(prefab)).GetComponent(typeof(GameElement)));
			coins[i].name = "Coin";
			coins[i]._transform.parent = container;
			coins[i]._active = false;
		}
	}

	/// <summary>
	/// Places one wave at the cursor, then advances the cursor by the wave's spacing.
	/// </summary>
	public virtual void generateLevel()
	{
		int j = UnityEngine.Random.Range(0, 3);
		// The integer overload gives 1, 2 or 3; it chooses the pattern once the time gates have
		// passed.
		float rate = UnityEngine.Random.Range(1, 4);
		// Spacing is inverse to speed, so the time between waves stays similar: at speed 20 it is
		// 800 to 950.
		float delay = Mathf.Round(UnityEngine.Random.Range(16000, 19000) / speed);
		if (spawnBounceNum <= 0)
		{
			isSpawnBounce = !isSpawnBounce;
			spawnBounceNum = UnityEngine.Random.Range(15, 25);
		}
		else spawnBounceNum--;
		if (fuelGenerateCircle < 0)
		{
			// Fuel grows rarer: the gap eases from 6 to 15 waves over 420 seconds, plus 0 to 2
			// more. A fuel wave takes priority over a booster wave.
			int adjustCircle = (int)Mathf.Round(linearEasing(6F, 15F, 420F));
			generateObject(fuels, j);
			fuelGenerateCircle = adjustCircle + UnityEngine.Random.Range(0, 3);
		}
		else if (boosterGenerateCircle < 0)
		{
			generateObject(boosters, j);
			boosterGenerateCircle = UnityEngine.Random.Range(4, 8);
		}
		else if (UnityEngine.Random.value < linearEasing(0.95F, 0.4F, 240F))
		{
			// Before 13 seconds only lane j is blocked, and before 30 at most the two lanes other
			// than j. After that, rate picks one lane, two lanes, or all three with a bounce pad
			// in lane j.
			if (rate == 1 || GloVar.currentTime < 13)
			{
				// An adjustX of -4000/speed puts the pad that much nearer than the obstacle, so it
				// arrives first.
				if (isSpawnBounce) generateObject(bounces, j, -4000 / speed);
				generateObject(reducers, j);
			}
			else if (rate == 2 || GloVar.currentTime < 30)
			{
				int i = 0;
				for (; i < 3; i++)
				{
					if (i != j)
					{
						if (isSpawnBounce) generateObject(bounces, i, -4000 / speed);
						generateObject(reducers, i);
					}
				}
			}
			else
			{
				generateObject(bounces, j, -4000 / speed);
				int i = 0;
				for (; i < 3; i++) generateObject(reducers, i);
			}
		}
		else if (rate == 1 || GloVar.currentTime < 70)
		{
			if (isSpawnBounce) generateObject(bounces, j, -4000 / speed);
			generateObject(booms, j);
		}
		else if (rate == 2 || GloVar.currentTime < 100)
		{
			int i = 0;
			for (; i < 3; i++)
			{
				if (i != j)
				{
					if (isSpawnBounce) generateObject(bounces, i, -4000 / speed);
					generateObject(booms, i);
				}
			}
		}
		else
		{
			generateObject(bounces, j, -4000 / speed);
			int i = 0;
			for (; i < 3; i++) generateObject(booms, i);
		}
		// The coin chance rises from 0.2 to 0.8 over 240 seconds. A coin wave widens the spacing
		// to 21000/speed and lines five coins up in one random lane. At speed 20 the spacing is
		// 1050, the gap about 108, and the coins sit about 308, 417, 525, 633 and 742 past the
		// cursor.
		if (UnityEngine.Random.value < linearEasing(0.2F, 0.8F, 240F))
		{
			delay = 21000 / speed;
			int num1 = 5;
			int num2 = UnityEngine.Random.Range(0, 3);
			float eachDelay = (delay - 8000 / speed) / (num1 + 1);
			int k = 0;
			for (; k < num1; k++) generateObject(coins, num2, eachDelay * (k + 1) + 4000 / speed);
		}
		// Both counters tick on every wave, including fuel and booster waves.
		fuelGenerateCircle--;
		boosterGenerateCircle--;
		lastCheckPoint += delay;
	}

	public virtual void generateObject(ExGameObject[] objectArray, int laneNum)
	{
		generateObject(objectArray, laneNum, 0F);
	}

	/// <summary>
	/// Takes the first inactive item in the pool, sets x to the cursor plus adjustX and y to the
	/// lane height, and activates it. Nothing is placed if every item is active. laneNum must be 0
	/// to 2.
	/// </summary>
	public virtual void generateObject(ExGameObject[] objectArray, int laneNum, float adjustX)
	{
		for (int i = 0; i < objectArray.Length; i++)
		{
			if (!objectArray[i]._active)
			{
				Vector2 tempV = objectArray[i]._position;
				tempV.x = lastCheckPoint + adjustX;
				objectArray[i]._position = tempV;
				tempV = objectArray[i]._position;
				tempV.y = GloVar.lanePositions[laneNum];
				objectArray[i]._position = tempV;
				objectArray[i]._active = true;
				break;
			}
		}
	}

	/// <summary>
	/// Moves each active item left by currentSpeed and returns it to the pool once it passes
	/// -boundaryLine.
	/// </summary>
	public virtual void updateObjectPosition(ExGameObject[] objectArray)
	{
		for (int i = 0; i < objectArray.Length; i++)
		{
			if (objectArray[i]._active)
			{
				Vector2 tempV = objectArray[i]._position;
				tempV.x -= currentSpeed;
				objectArray[i]._position = tempV;
				if (objectArray[i]._position.x < -GloVar.boundaryLine) objectArray[i]._active = false;
			}
		}
	}

	/// <summary>
	/// Applies an item's effect by its name. A reducer drops speed to 3, while a bounce pad or
	/// booster sets it 10 or 15 above the target, and FixedUpdate then eases it back. None of these
	/// apply while out of fuel.
	/// </summary>
	public virtual void Contact(GameObject target)
	{
		if (!GloVar.isPlaying) return;
		if (target.name == "Reducer")
		{
			if (!isOutOfFuel) currentSpeed = 3F;
		}
		else if (target.name == "Boom")
		{
			// A boom ends the run after 1.35 seconds and shows the explosion at the boom's x and
			// y, at z -3.
			StartCoroutine(mainUI.GameOver(1.35F));
			explosionSprite.enabled = true;
			playerController.Explode();
			AudioManager.PlaySound("crash");
			explosionSpriteAnimation.PlayDefault();
			explosionSprite.transform.position = new Vector3(target.transform.position.x, target.transform.position.y, -3F);
			carTrail.enabled = false;
		}
		else if (target.name == "Bounce")
		{
			if (!isOutOfFuel)
			{
				AudioManager.PlaySound("bounce");
				playerController.Bounce();
				currentSpeed = speed + 10F;
			}
		}
		else if (target.name == "Booster")
		{
			if (!isOutOfFuel)
			{
				currentSpeed = speed + 15F;
				AudioManager.PlaySound("pickup");
			}
		}
		else if (target.name == "Fuel")
		{
			AudioManager.PlaySound("pickup");
			isOutOfFuel = false;
			// Clearing the flag lets a braking car recover. The refill is capped at GloVar.Fuel:
			// with 25 left, 25+8.5 becomes 30.
			GloVar.currentFuel = Mathf.Min(GloVar.Fuel, GloVar.currentFuel + GloVar.AddFuel);
		}
		else if (target.name == "Coin")
		{
			AudioManager.PlaySound("coin");
			mainUI.UpdateScore(300);
		}
	}

	/// <summary>
	/// Interpolates linearly from b at time 0 to c at d seconds of currentTime, then holds c. b may
	/// be larger than c, which makes the value fall over time.
	/// </summary>
	public static float linearEasing(float b, float c, float d)
	{
		float t = GloVar.currentTime;
		return t < d ? (c - b) * t / d + b : c;
	}
}
