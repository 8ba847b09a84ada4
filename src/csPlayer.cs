using UnityEngine;

/// <summary>
/// The player's head: steered from the on-screen buttons; each body it drops scores, the score sets
/// the level, and its death ends the game.
/// </summary>
public class csPlayer : MonoBehaviour
{
	public const int _levelMax = 10;
	public const int _scorePerLevel = 20;
	
	public static csPlayer _player = null;
	public static int _level = 0;
	
	public csHead _head;
	public int _scoreMultiplierDefault = 1;
	[HideInInspector]
	public int _scoreMultiplier = 1;
	
	private int _score;
	private int _bodiesCounted;
	private int _coinsEarned;
	private bool _gameOver;
	
	private void Awake()
	{
		_player = this;
		_level = 0;
		_scoreMultiplier = _scoreMultiplierDefault;
	}
	
	private void Start()
	{
		UpdateTexts();
	}
	
	// 0 at the lowest level, 1 at the top
	public static float GetLevelRatio()
	{
		return (float)_level/_levelMax;
	}
	
	// Update is called once per frame
	private void Update()
	{
		if(!_head) return;
		
		if(_head._alive)
		{
			// Steer
			csGUI _gui = csGUI._gui;
			if(_gui && _gui._panelInputRotateLeft && _gui._panelInputRotateLeft.IsPressed()) _head.Rotate(-1.0f);
			if(_gui && _gui._panelInputRotateRight && _gui._panelInputRotateRight.IsPressed()) _head.Rotate(+1.0f);
			
			// Each new body scores the multiplier, and the level follows the score
			if(_head.GetBodiesNumber()>_bodiesCounted)
			{
				_score += (_head.GetBodiesNumber()-_bodiesCounted)*_scoreMultiplier;
				_bodiesCounted = _head.GetBodiesNumber();
				_level = Mathf.Min(_score/_scorePerLevel,_levelMax);
				UpdateTexts();
			}
		}
		else if(!_gameOver)
		{
			GameOver();
		}
	}
	
	public void AddCoins(int _value)
	{
		_coinsEarned += _value;
		csApplication.SetCoins(csApplication.GetCoins()+_value);
		UpdateTexts();
	}
	
	public void UpdateTexts()
	{
		if(csGUI._gui)
		{
			csGUI._gui.SetTextScore(_score);
			csGUI._gui.SetTextHighScore(Mathf.Max(_score,csApplication.GetHighScore()));
			csGUI._gui.SetTextCoins(csApplication.GetCoins());
		}
	}
	
	// Called once, when the head dies
	public void GameOver()
	{
		_gameOver = true;
		bool _newRecord = _score>csApplication.GetHighScore();
		csApplication.SetHighScore(_score);
		
		if(csGUI._gui)
		{
			csGUI._gui.SetPanelActive(csGUI._gui._containerNewRecord,_newRecord);
			csGUI._gui.SetPanelActive(csGUI._gui._containerNoNewRecord,!_newRecord);
		}
		if(csButtonsController._buttonsController)
		{
			csButtonsController._buttonsController.GameOver();
		}
		if(csGUI._gui)
		{
			csGUI._gui.StartCoroutine(csGUI._gui.GameOverScreen(_score,csApplication.GetHighScore(),_coinsEarned,csApplication.GetCoins()));
		}
	}
}
