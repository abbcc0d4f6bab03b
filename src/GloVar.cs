/*
 * Static state shared by the game scripts. GameManager advances currentTime, which drives every
 * difficulty ramp, and drains currentFuel. isPlaying gates input and updates, boundaryLine sets
 * the distance for spawning and despawning, and lanePositions gives the three lane heights.
 */
using System;
using UnityEngine;

[Serializable]
public class GloVar : MonoBehaviour
{
	[NonSerialized]
	public static string currentScene = "Main";
	[NonSerialized]
	public static bool isPlaying;
	[NonSerialized]
	public static float currentScore;
	[NonSerialized]
	public static float behindScore;
	[NonSerialized]
	public static int highScore;
	[NonSerialized]
	public static float currentTime;
	[NonSerialized]
	public static bool isSoundLoad;
	[NonSerialized]
	public static bool isLoadAds;
	[NonSerialized]
	public static bool isTutorialOn;
	[NonSerialized]
	public static float currentFuel;
	[NonSerialized]
	public static bool isHoldingControl;
	[NonSerialized]
	public static string GCLeaderboardID = "com.torrinia.carrace.highscore";
	[NonSerialized]
	public static int boundaryLine = 1500;
	/// <summary>
	/// Lane heights for indices 0 to 2, as chosen by Random.Range(0, 3).
	/// </summary>
	[NonSerialized]
	public static int[] lanePositions = new int[] {20, -102, -224};
	/// <summary>
	/// Tank size in seconds of driving, since fuel drains one unit per second; each pickup adds
	/// AddFuel up to this cap.
	/// </summary>
	[NonSerialized]
	public static float Fuel = 30F;
	[NonSerialized]
	public static float AddFuel = 8.5F;
}
