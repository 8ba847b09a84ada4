using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

using UnityEngine.UI;


public class csApplication : MonoBehaviour {
	
	public const string _sceneGame = "sceneGame";
	public const string _sceneMenu = "sceneMenu";
	public const string _sceneIntro = "sceneIntro";
	
	public static csApplication _application;
	
	private csGUI _gui;
	public static float _timeScale = 1.0f;
	
	// Use this for initialization
	private void Awake()
	{
		_application = this;
		
		// Update launch number
		if(SceneManager.GetActiveScene().name.Equals(_sceneGame))
		{
			// Only entering the game scene counts as a launch; menu and intro loads do not.
			SetLaunchNumber(GetLaunchNumber()+1);
		}
	}
	
	private void Start () 
	{
		// GameObject application inicialization
		Initialize();
	}
	
	public void Initialize()
	{
		_timeScale = 1.0f;
		_gui = csGUI._gui;
		if(_gui)
		{
			_gui.CurtainHide();
		}
	}
	
	// Update is called once per frame
	private void Update () 
	{
		// A timeScale of 0 means paused or loading, so it is left alone; otherwise the slow-motion
		// scale is applied each frame.
		if(Time.timeScale!=0)
		{
			Time.timeScale = _timeScale;
		}
	}
	
	public void Restart()
	{
		LoadLevel(_sceneGame);
	}
	
	public void Play()
	{
		LoadLevel(_sceneGame);
	}
	
	public void ToMenu()
	{
		LoadLevel(_sceneMenu);
	}
	
	public void Quit()
	{
		Application.Quit();
	}
	
	// Change scene to _level
	public void LoadLevel(string _level)
	{
		StartCoroutine(LoadLevelCoroutine(_level));
	}
	
	// Change scene to _level
	private IEnumerator LoadLevelCoroutine(string _level)
	{
		// Change game time scale to 0, to avoid gameplay problems
		Time.timeScale = 0;
		
		// Curtain
		if(_gui) _gui.CurtainShow();
		
		// Yield gameobjects to call Awake and Start before scene changed
		float _timeDelay = 1.0f;
		yield return StartCoroutine(WaitForRealSeconds(_timeDelay));
		
		// Change game time scale to 1, to avoid gameplay problems
		Time.timeScale = _timeScale;
		
		// Change scene
		SceneManager.LoadScene(_level);
	}
	
	public static IEnumerator WaitForRealSeconds(float _time)
	{
		float _start = Time.realtimeSinceStartup;
		// Counts unscaled seconds, so this still ends while Time.timeScale is 0.
		while (Time.realtimeSinceStartup < _start+_time)
		{
			yield return null;
		}
	}
	
	// Called by csAI.AvoidObstacles
	public static string Procrastination()
	{
		return "zZz";
	}
	
	///////////////////////////////////////////////////////////////////////////////////////////////
	
	// Get current high score
	public static int GetHighScore()
	{
		return PlayerPrefs.GetInt("hs",0);
	}
	
	// Keep high score up to date
	public static void SetHighScore(int _value)
	{
		// Stores only a value above the saved one, so a lower score never overwrites the record.
		PlayerPrefs.SetInt("hs",Mathf.Max(_value,GetHighScore()));
	}
	
	// Get game instance coins
	public static int GetCoins()
	{
		return PlayerPrefs.GetInt("coins",0);
	}
	
	// Change game instance coins
	public static void SetCoins(int _value)
	{
		PlayerPrefs.SetInt("coins",_value);
	}
	
	// Return sound state
	public static int GetSoundState()
	{
		// Any stored value other than 1 reads as off.
		return PlayerPrefs.GetInt("sound",1)==1?1:0;
	}
	
	// Set sound state
	public static void SetSoundState(int _value)
	{
		PlayerPrefs.SetInt("sound",_value==1?1:0);
	}
	
	// Return launch number
	public static int GetLaunchNumber()
	{
		return PlayerPrefs.GetInt("launchnumber",0);
	}
	
	// Set launch number
	public static void SetLaunchNumber(int _value)
	{
		PlayerPrefs.SetInt("launchnumber",_value);
	}
	
	// Return current player
	public static int GetPlayerCurrent()
	{
		return PlayerPrefs.GetInt("player",0);
	}
	
	// Set which is the current player
	public static void SetPlayerCurrent(int _value)
	{
		PlayerPrefs.SetInt("player",_value);
	}
	
	// Open some url from web
	public void OpenUrl(string _url)
	{
		Application.OpenURL(_url);
	}
}
