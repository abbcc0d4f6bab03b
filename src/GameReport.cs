/*
 * Singleton component that keeps a plain-text play log in PlayerPrefs. RecordStartGame saves a
 * start entry under STARTGAME. RecordEndGame turns it into a finished entry under ENDGAME and
 * deletes STARTGAME. SubmitRecord encrypts ENDGAME into an email body.
 */
using UnityEngine;

public class GameReport : MonoBehaviour {
	
	// It is suggested to put this script istance in DontDestroyOnLoad scene, like the MainPage
	
	private string startGame;
	private string endGame;

	public static GameReport Instance {
		get;
		private set;
	}

	private void Awake() {
		
		// A later copy destroys its own GameObject, so the first one stays as Instance.
		if (Instance) {
			Destroy(gameObject);
			return;
		}
		
		Instance = this;
	}
	
	private void Update () {
	}

	public void RecordStartGame(PLController.GameplayMode mode, string _user, string _member, string _id, string _world)
	{
		string _end = string.Empty;
		string _date = string.Empty;

		if(PlayerPrefs.HasKey("ENDGAME"))
		{
			_end = PlayerPrefs.GetString("ENDGAME");
		}
		if(PlayerPrefs.HasKey("LOGINDATE"))
		{
			// User details are written only when LOGINDATE exists.
			_date = "User:" + _user + ",Member:" + _member + ",ID:" + _id + ",World:" + _world + ",Date:" + PlayerPrefs.GetString("LOGINDATE");
		}

		// The previous ENDGAME text comes first, so each entry carries all earlier ones and the
		// log grows with every game.
		startGame = _end + _date + ",mode:" + mode.ToString() + ",start:" + System.DateTime.Now.ToShortTimeString();
		PlayerPrefs.SetString("STARTGAME", startGame);
		PlayerPrefs.Save();
	}
	
	public void RecordEndGame() {

		string _start = string.Empty;
		
		if(PlayerPrefs.HasKey("STARTGAME"))
		{
			_start = PlayerPrefs.GetString("STARTGAME");
			PlayerPrefs.DeleteKey("STARTGAME");
		}
		else
		{
			_start = "mode: " + ",start: ";
		}

		endGame = _start + ",end:" + System.DateTime.Now.ToShortTimeString() + " | ";
		PlayerPrefs.SetString("ENDGAME", endGame);
		PlayerPrefs.Save();
	}

	public void SubmitRecord()
	{
		string _to = "reports@mail.example";
        string _subject = "Bug Report";
        string _body = Encrypt.EncryptText(PlayerPrefs.GetString("ENDGAME"), "ENCRYPTION_KEY_PLACEHOLDER"); 

   		EtceteraAndroid.showEmailComposer(_to, _subject, _body, false);  
	}
	
	private string MyEscapeURL(string url) {
		
		return WWW.EscapeURL(url).Replace("+", "%20");
	}
}
