/*
 * Drives the game's screens and HUD. Awake looks up the menu roots, buttons and HUD sprites by
 * scene path and loads the sound clips once per run. Start wires the click handlers and the
 * PLController callbacks, then SetScene shows either the main menu or the game. SetScene("Game")
 * calls InitGame, which resets the shared GloVar round state (score, fuel, isPlaying) and the HUD
 * before resetting GameManager and PlayerController. The pause, tutorial and result menus switch
 * Time.timeScale and GloVar.isPlaying together. The GameOver coroutine stores a new high score in
 * PlayerPrefs and passes the floored score to PLController.
 */
using UnityEngine;
using System.Collections;

public class MainUI : MonoBehaviour
{
	
	
	// Main Menu Component
	private GameObject	menuMain;
	private Button		btnPlay;
	
	// Game Play Component
	private GameObject		menuGame;
	private Button			btnPause;
	private exSpriteFont	fontGameScore;
	/// <summary>
	/// Fuel bar whose horizontal scale is the fuel fraction, 1 when full; displayFuelCap is moved
	/// along x from 0 to 200 so it follows the bar's end.
	/// </summary>
	private exSprite		displayFuel;
	private Transform		displayFuelCap;
	
	// Pause Menu Component
	private GameObject	menuPause;
	private Button		btnResume;
	private Button		btnRestart;
	private Button		btnMenu;
	
	// Game Over Menu Component
	private GameObject	menuResult;
	/// <summary>
	/// Result-menu versions of the pause-menu buttons; they use the same RestartGame and
	/// BackToMenuBtn handlers.
	/// </summary>
	private Button		btnRestart2;
	private Button		btnMenu2;
	private exSpriteFont fontScore;
	private exSpriteFont fontHighScore;
	
	// Tutorial Menu Component
	private GameObject	menuTutorial;
	private Button		btnClose;
	private Button		btnTutorial;

	// Game component
	private GameManager gameManager;
	private PlayerController playerController;

	// Use this for initialization
	public virtual void Awake()
	{		

		// Get Main Menu Component
		menuMain = GameObject.Find("/Main");
		// GameObject.Find only returns active objects, so every path looked up here must exist and
		// be active when Awake runs, or GetComponent is called on null.
		btnPlay = GameObject.Find("/Main/BtnPlay").GetComponent<Button>();
		
		// GameManager is taken from this same GameObject, not found by path.
		gameManager = (GameManager)GetComponent(typeof(GameManager));
		playerController = (PlayerController)GameObject.Find("/Game/GamePlay/Player").GetComponent(typeof(PlayerController));
		// Get Game Play Component
		menuGame  = GameObject.Find("/Game");
		fontGameScore= GameObject.Find("/Game/UI/FontScore").GetComponent<exSpriteFont>();
		displayFuel= GameObject.Find("/Game/UI/DisplayFuel/DisplayFuelBar").GetComponent<exSprite>();
		displayFuelCap = GameObject.Find("/Game/UI/DisplayFuel/DisplayFuelBarCap").transform;
		btnPause   = GameObject.Find("/Game/UI/BtnPause").GetComponent<Button>();
		menuPause  = GameObject.Find("/Game/UIMenuPause");
		menuResult = GameObject.Find("/Game/UIMenuResult");
		menuTutorial  = GameObject.Find("/Game/UIMenuTutorial");

		// Get Pause Menu Component
		btnResume  = GameObject.Find("/Game/UIMenuPause/BtnResume").GetComponent<Button>();
		btnRestart = GameObject.Find("/Game/UIMenuPause/BtnRestart").GetComponent<Button>();
		btnMenu    = GameObject.Find("/Game/UIMenuPause/BtnMenu").GetComponent<Button>();
		
		// Get Game Over Menu Component
		btnRestart2 = GameObject.Find("/Game/UIMenuResult/BtnPlay").GetComponent<Button>();
		btnMenu2    = GameObject.Find("/Game/UIMenuResult/BtnMenu").GetComponent<Button>();
		
		// Get Tutorial Component
		btnClose   = GameObject.Find("/Game/UIMenuTutorial/BtnClose").GetComponent<Button>();
		btnTutorial   = GameObject.Find("/Game/UI/BtnTutorial").GetComponent<Button>();
		
		fontScore = GameObject.Find("/Game/UIMenuResult/FontScore").GetComponent<exSpriteFont>();
		fontHighScore = GameObject.Find("/Game/UIMenuResult/FontHighscore").GetComponent<exSpriteFont>();
		
   			// The static flag makes sure the clips are loaded only once, even if Awake runs again
   			// later in the same run.
   			if (!GloVar.isSoundLoad)
			{
			    GloVar.isSoundLoad = true;
			    AudioManager.Load(new string[] {
			    	"bgm",
			    	"button",
			    	"gameover",
		        });
			    AudioManager.Load(new string[] {
			    	"start",
			    	"end",
			    	"bounce",
			    	"crash",
			    	"pickup",
			    	"alert",
			    	"coin"
		        });
			}
		
		// The Play button stays hidden; PlayGame is reached through the PLController callbacks set
		// in Start instead.
		btnPlay.gameObject.SetActive(false);
		AudioManager.SetMusicVolume(1.0f);
		
		// GetInt returns 0 when the key was never saved, so the tutorial turns on until
		// CloseTutorial stores 1.
		if(PlayerPrefs.GetInt("IsTutorial", 0) == 0)
			GloVar.isTutorialOn = true;
	}
	
	public virtual void Start()
	{
		// The static flag makes sure ads are loaded only once per run.
		if(!GloVar.isLoadAds){
			GloVar.isLoadAds = true;
			AdManager.LoadGame();
		}
		
		AudioManager.PlayMusic("bgm", 0, false);
		PLController.Instance.OnClickGuestButton = PlayGame;
		
		// A missing key reads as 0, so the first round with any positive score sets a high score.
		GloVar.highScore = PlayerPrefs.GetInt("Player HighScore");
		
		// define listener
		btnPause.AddClickEvent((btn)=>{ PauseGame(btn); });
		btnResume.AddClickEvent((btn)=>{ ResumeGame(btn); });
		btnRestart.AddClickEvent((btn)=>{ RestartGame(btn); });
		btnRestart2.AddClickEvent((btn)=>{ RestartGame(btn); });
		btnMenu.AddClickEvent((btn)=>{ BackToMenuBtn(btn); });
		btnMenu2.AddClickEvent((btn)=>{ BackToMenuBtn(btn); });
		btnClose.AddClickEvent((btn)=>{ CloseTutorial(btn); });
		btnTutorial.AddClickEvent((btn)=>{ OpenTutorial(btn); });
		
		// This restores the last scene name kept in GloVar; an unset or unknown name falls to the
		// default case and shows the main menu.
		SetScene(GloVar.currentScene);
		

		
		PLController.Instance.OnStartGame = PlayGame;
		// Once the score submit completes, PLController's game-over button is shown; when
		// PLController completes the game, control returns to the main menu.
		PLController.Instance.OnCompleteSubmitScore = ()=>{
			GameOverButton();
		};
		PLController.Instance.OnCompleteGame = ()=>{
			BackToMenu();
		};
		
		
	}
	
	public virtual void SetScene(string sceneName)
	{
		GloVar.currentScene = sceneName;
		
		// Only "Game" activates the game root, lowers the music to half volume and starts a fresh
		// round; "Main" and any other name show the main menu at full volume.
		switch(sceneName) {
			case "Main":
				menuGame.SetActive(false);
				menuMain.SetActive(true);
				AudioManager.SetMusicVolume(1.0f);
				break;
			case "Game":
				menuGame.SetActive(true);
				menuMain.SetActive(false);
				AudioManager.SetMusicVolume(0.5f);
				InitGame();
				break;
			default:
				menuGame.SetActive(false);
				menuMain.SetActive(true);
				AudioManager.SetMusicVolume(1.0f);
				break;
		}
	}
	
	public virtual void PlayGame()
	{
		AudioManager.PlaySound("button");
		SetScene("Game");
	}
	
	
	public virtual void InitGame()
	{
		// Hide All Menu & notify that game is continue
		menuPause.SetActive(false);
		menuResult.SetActive(false);
		menuTutorial.SetActive(false);
		// PauseGame and GameOver hide these outside Normal mode, so a new game shows them again.
		btnRestart.gameObject.SetActive(true);
		btnMenu.gameObject.SetActive(true);
		btnRestart2.gameObject.SetActive(true);
		btnMenu2.gameObject.SetActive(true);
		// Pause and the tutorial leave timeScale at 0, and RestartGame can come straight from the
		// pause menu, so time must be restored here or the new round stays frozen.
		Time.timeScale = 1;
		
		GloVar.isPlaying = true;
		GloVar.currentScore = 0;
		GloVar.behindScore = 0;
		// Refilling to GloVar.Fuel gives a fuel ratio of 1, which matches the full bar set just
		// below: scale 1 and cap x 200.
		GloVar.currentFuel = GloVar.Fuel;
		
		fontGameScore.text = "0";
		Vector2 fuelScale = displayFuel.scale;
		fuelScale.x = 1;
		displayFuel.scale = fuelScale;
		Vector3 capPosition = displayFuelCap.localPosition;
		capPosition.x = 200;
		displayFuelCap.localPosition = capPosition;
		
		// A first-time player gets the tutorial, which pauses the game; the "start" sound then
		// plays when the tutorial is closed instead of here.
		if(GloVar.isTutorialOn)
			OpenTutorial(null);
		else
			AudioManager.PlaySound("start");
		
		gameManager.InitGame();
		playerController.InitGame();
		
	}
	
	public virtual void OpenTutorial(Button btn)
	{
		// isPlaying was already set true above, so the automatic call from InitGame passes this
		// guard; a click while paused or over the result screen does nothing.
		if(menuResult.activeSelf || !GloVar.isPlaying) return;
		
		// btn is null when InitGame opens the tutorial, so no click sound plays in that case.
		if(btn)
			AudioManager.PlaySound("button");
		
		Time.timeScale = 0;
		menuTutorial.SetActive(true);
		
		GloVar.isPlaying = false;
	}
	
	public virtual void CloseTutorial(Button btn)
	{
		AudioManager.PlaySound("button");
		Time.timeScale = 1;
		menuTutorial.SetActive(false);
		GloVar.isPlaying = true;
		
		// Only the first close after the automatic tutorial plays "start" and saves the
		// completion, so later sessions skip the tutorial.
		if(GloVar.isTutorialOn){
			AudioManager.PlaySound("start");
			GloVar.isTutorialOn = false;
			PlayerPrefs.SetInt("IsTutorial", 1);
		}
	}
	
	//PAUSE MENUS
	public virtual void PauseGame(Button btn)
	{
		// No pausing over the result screen or while already paused; isPlaying is false in both
		// cases.
		if(menuResult.activeSelf || !GloVar.isPlaying) return;
		
		AudioManager.PlaySound("button");
		Time.timeScale = 0;
		menuPause.SetActive(true);
		
		// In any mode other than Normal, the pause menu leaves only Resume visible.
		if(PLController.Instance.gameplayMode != PLController.GameplayMode.Normal)
		{
			btnRestart.gameObject.SetActive(false);
			btnMenu.gameObject.SetActive(false);
		}
			 
		GloVar.isPlaying = false;
	}
	
	public virtual void ResumeGame(Button btn)
	{
		AudioManager.PlaySound("button");
		Time.timeScale = 1;
		menuPause.SetActive(false);
		
		GloVar.isPlaying = true;
	}
	
	// GAME OVER MENUS
	
	public virtual void RestartGame(Button btn)
	{
		// Reached from both the pause and result menus; InitGame hides both menus and restores
		// timeScale.
		AudioManager.PlaySound("button");
		InitGame();
	}
	
	public virtual void BackToMenuBtn(Button btn)
	{
		BackToMenu();
	}
	
	public virtual void BackToMenu()
	{
		PLController.Instance.TogglePocketLeagueButton(true);
		AudioManager.PlaySound("button");
		// Time is restored because this can be reached from the paused menu; clearing isPlaying
		// stops keyboard lane changes in PlayerController.
		Time.timeScale = 1;
		GloVar.isPlaying = false;
		SetScene("Main");
	}

	/// <summary>
	/// Must be started as a coroutine. isPlaying is cleared and any lane tween is stopped at once.
	/// WaitForSeconds counts scaled time, so the result menu appears only while timeScale is above
	/// 0.
	/// </summary>
	public virtual IEnumerator GameOver(float delay)
	{
		GloVar.isPlaying = false;
		playerController.CancelMove();
		
		yield return new WaitForSeconds(delay);
		
		AudioManager.PlaySound("gameover");
		menuPause.SetActive(false);
		menuResult.SetActive(true);
		
		// Strictly greater, so tying the high score saves nothing. The int cast truncates: a score
		// of 123.9 is stored as 123.
		if(GloVar.currentScore > GloVar.highScore)
		{
			PlayerPrefs.SetInt("HighScoreNeedUpload", 1);
			PlayerPrefs.SetInt("Player HighScore", (int)GloVar.currentScore);
			GloVar.highScore = (int)GloVar.currentScore;
		}
		
		// Floor gives whole numbers, and concatenating with string.Empty turns the float into the
		// label text.
		fontScore.text = string.Empty + Mathf.Floor(GloVar.currentScore);
		fontHighScore.text = string.Empty + Mathf.Floor(GloVar.highScore);
		
		// Unless the leaderboard page is open, the score goes to PLController.EndGame and both
		// result buttons are hidden.
		if(PLController.Instance.currentPage != PLController.Page.Leaderboard)
		{
			PLController.Instance.EndGame(Mathf.Floor(GloVar.currentScore));
			btnMenu2.gameObject.SetActive(false);
			btnRestart2.gameObject.SetActive(false);
		}
	}
	
	public virtual void UpdateScore(float addScore)
	{
		// Only 15% of each addition counts: addScore 10 adds 1.5. currentScore only ever rises
		// here, and the label is redrawn only when it does.
		GloVar.behindScore += addScore*0.15f;
		
		if(GloVar.behindScore > GloVar.currentScore){
			GloVar.currentScore = GloVar.behindScore;
			fontGameScore.text = string.Empty + Mathf.Floor(GloVar.currentScore);
		}
	}
	
	public virtual void UpdateFuel()
	{
		// The ratio is clamped to 0..1. For example, currentFuel 30 of Fuel 120 gives bar scale
		// 0.25 and cap x 50.
		var number = Mathf.Clamp01(GloVar.currentFuel/GloVar.Fuel);
		Vector2 fuelScale = displayFuel.scale;
		fuelScale.x = number;
		displayFuel.scale = fuelScale;
		Vector3 capPosition = displayFuelCap.localPosition;
		capPosition.x = Mathf.Clamp((GloVar.currentFuel/GloVar.Fuel)*200, 0, 200);
		displayFuelCap.localPosition = capPosition;
	}
	
	public virtual void GameOverButton()
	{
		
		// Reached through OnCompleteSubmitScore, which Start assigns.
		PLController.Instance.ToggleGameOverButton(true, 0, -2f);
	}
}
