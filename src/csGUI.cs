/*
 * Manages the game's UI panels, texts and fade curtain through one static instance set in Awake.
 * Panels are kept on a stack: Initialize seeds it from _panelsStackInitial. OpenPanel and
 * ClosePanel run coroutines that play the close animation on the top panel, wait, hide it, push or
 * pop, then show and animate the new top panel. The text setters format score, high score and
 * coins, and GameOverScreen counts its numbers up one after another. CurtainShow and CurtainHide
 * share _curtainAlpha as the target that every running fade eases toward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class csGUI : MonoBehaviour
{
	//panels names
	public const string _namePanelGame = "panelGame";
	public const string _namePanelPause = "panelPause";
	public const string _namePanelGameOver = "panelGameOver";
	public const string _namePanelTutorial = "panelTutorial";
	public const string _namePanelShop = "panelShop";
	public const string _namePanelMenuChoosePlayer = "panelMenuChoosePlayer";
	public const string _namePanelMenuInfo = "panelMenuInfo";

	//animations names
	public const string _nameAnimClose = "close";
	public const string _nameAnimOpen = "open";	

    //static instance
	public static csGUI _gui = null;

	/// <summary>
	/// GetPanel and SetPanelActive(string) search these by name, and the first match wins.
	/// </summary>
	public GameObject[] _panels;
	/// <summary>
	/// Initialize pushes these in array order, so the last element becomes the current (top) panel.
	/// </summary>
	public GameObject[] _panelsStackInitial;
	public Image _curtain;
	/// <summary>
	/// Target alpha for CurtainEnumerator: 1 while showing and 0 while hiding.
	/// </summary>
	private float _curtainAlpha;

	public csInput _panelInputRotateLeft;
	public csInput _panelInputRotateRight;

	public GameObject _panelTutorial;

	/// <summary>
	/// The top of the stack is the visible panel, and GetCurrentPanel peeks at it.
	/// </summary>
	private Stack<GameObject> _panelsStack = new Stack<GameObject>();

	public GameObject _buttonSoundOn;
	public GameObject _buttonSoundOff;

	public Text _textScore;
	public Text _textHighScore;
	public Text _textCoins;

	public GameObject _containerNewRecord;
	public GameObject _containerNoNewRecord;
	public Text _textScoreInGameOver;
	public Text _textHighScoreInGameOver;
	public Text _textEarnedCoinsInGameOver;
	public Text _textTotalCoinsInGameOver;
	
	public GameObject _hintBonuses;
	
	public AudioSource _soundButton;
	
	private void Awake()
	{
	    // static instance
	    _gui = this;
	}

	private void Start()
	{
		Initialize();
	}

	public void Initialize()
	{
		// The curtain object is made active here, and CurtainHide later fades it and turns it off.
		if (_curtain)
		{
			_curtain.gameObject.SetActive(true);
		}

		//initialize stack with state at the begging
		if (_panelsStackInitial != null)
		{
			for (int i = 0; i < _panelsStackInitial.Length; i++)
			{
				_panelsStack.Push(_panelsStackInitial[i]);
			}
		}		
	}

	//panel

	public void SetPanelActive(GameObject _panel, bool _value)
	{
		// Null or destroyed panels are ignored, so callers may pass GetCurrentPanel() when the
		// stack is empty.
		if (_panel)
		{
			_panel.SetActive(_value);
		}
	}

	public void SetPanelActive(string _name, bool _value)
	{
		if (_panels != null)
		{
			for (int i = 0; i < _panels.Length; i++)
			{
				// Only the first panel with a matching name is changed.
				if (_panels[i].name == _name)
				{
					SetPanelActive(_panels[i], _value);
					break;
				}
			}
		}
	}
	
	public void DeactivateAllPanels()
	{
		if (_panels != null)
		{
			for (int i = 0; i < _panels.Length; i++)
			{
				_panels[i].SetActive(false);
			}
		}
	}

	public GameObject GetPanel(string _name)
	{
		if (_panels != null)
		{
			for (int i = 0; i < _panels.Length; i++)
			{
				if (_panels[i].name == _name)
				{
					return _panels[i];
				}
			}
		}

		return null;
	}

	//text

	public void SetText(Transform _transform, string _text)
	{
		if (_transform && _transform.GetComponent<Text>())
		{
			_transform.GetComponent<Text>().text = _text;
		}
	}

	public void SetText(GameObject _gameObject, string _text)
	{
		if (_gameObject && _gameObject.transform)
		{
			SetText(_gameObject.transform, _text);
		}
	}
	
	public void SetTextScore(int _value)
	{
		if (_textScore)
		{
			_textScore.text = "score: " + _value;
		}
	}
    
    public void SetTextHighScore(int _value)
    {
        if (_textHighScore)
		{
			_textHighScore.text = "high: " + _value;
		}
    }
    
    public void SetTextCoins(int _value)
    {
        if (_textCoins)
		{
			_textCoins.text = "" + _value;
		}
    }
    
    /// <summary>
    /// Sets the high score at once, then counts score, earned coins and total coins in turn; each
    /// count is yielded, so it finishes before the next one starts.
    /// </summary>
    public IEnumerator GameOverScreen(int _score, int _high, int _earned, int _total)
    {
        if (_textHighScoreInGameOver)
		{
			_textHighScoreInGameOver.text = "high: " + _high;
		}
        
        if (_textScoreInGameOver)
		{
			yield return StartCoroutine(SetTextGradually(_textScoreInGameOver, "score: ", _score, 0.5f));
		}
        if (_textEarnedCoinsInGameOver)
		{
			yield return StartCoroutine(SetTextGradually(_textEarnedCoinsInGameOver, "earned: ", _earned, 0.5f));
		}
        if (_textTotalCoinsInGameOver)
		{
			yield return StartCoroutine(SetTextGradually(_textTotalCoinsInGameOver, "total: ", _total, 0.5f));
		}
    }
    
    public IEnumerator SetTextGradually(Text _text, string _prefix, int _number, float _time)
    {
        // Small numbers animate faster because the duration scales by _number/10, capped at _time.
        // For example, _number 3 with _time 0.5 gives 0.15 s, roughly three 0.05 s steps, while 20
        // stays at 0.5 s. For zero or negative numbers the duration is not positive, so the loop
        // is skipped and only the final value is written.
        _time = Mathf.Min(_time, _time*(_number/10f));
        
        if (_text != null)
        {
            float _current = 0;

            float _delay = 0.05f;

            while (_current < _time)
            {
                // Shows the share of _number reached so far, rounded to an int.
                _text.text = _prefix + (int)Mathf.Round(_current/_time*_number);
                yield return StartCoroutine(csApplication.WaitForRealSeconds(_delay));
                _current += _delay;
            }

            // Writes the exact target, because the loop stops before showing it.
            _text.text = _prefix + _number;
        }
    }

	//curtain

	public void CurtainShow()
	{
		if (_curtain)
		{
			_curtainAlpha = 1f;
			StartCoroutine(CurtainEnumerator());
		}
	}

	public void CurtainHide()
	{
		if (_curtain)
		{
			_curtainAlpha = 0f;
			StartCoroutine(CurtainEnumerator());
		}
	}

	private IEnumerator CurtainEnumerator()
	{
		// Each step closes a quarter of the remaining alpha gap every 0.05 s and stops within 0.05
		// of the target. Going from 0 to 1 takes 11 steps, since 0.75^11 is about 0.042.
		float _lerpDelta = 0.25f;
		float _absEpsilon = 0.05f;
		float _timeDelay = 0.05f;

		Color _destinationColor = new Color(_curtain.color.r, _curtain.color.g, _curtain.color.b, _curtainAlpha);

		// When showing, the curtain is activated before the fade-in so that the fade is visible.
		if (_curtainAlpha == 1f)
		{
			_curtain.gameObject.SetActive(true);	
		}

		// Several curtain coroutines can run at once; all ease toward the same _curtainAlpha, so the
		// last call wins.
		while (Mathf.Abs(_curtain.color.a-_curtainAlpha) > _absEpsilon)
		{
			_destinationColor.a = _curtainAlpha;
			_curtain.color = Color.Lerp(_curtain.color, _destinationColor, _lerpDelta);
			yield return StartCoroutine(csApplication.WaitForRealSeconds(_timeDelay));
		}
		
		// Snaps to the exact target once the alpha is within epsilon.
		_curtain.color = _destinationColor;

		// When hiding, the curtain is deactivated only after the fade-out ends.
		if (_curtainAlpha == 0f)
		{
			_curtain.gameObject.SetActive(false);	
		}

	}

	//stack

	public void PushPanelToStack(GameObject _panel)
	{
		_panelsStack.Push(_panel);
	}

	public void PushPanelToStack(string _panelName)
	{
		GameObject _panel = GetPanel(_panelName);
		// If no panel has this name, null is pushed, and the later set and animate calls skip it.
		_panelsStack.Push(_panel);
	}

	public GameObject PopPanelFromStack()
	{
		// Returns null instead of throwing when the stack is empty.
		return _panelsStack.Count > 0 ? _panelsStack.Pop() : null;
	}

	public GameObject GetCurrentPanel()
	{
		return _panelsStack.Count > 0 ? _panelsStack.Peek() : null;
	}

	public void OpenPanel(string _name, bool _pause = false)
	{
		StartCoroutine(OpenPanelCoroutine(_name, _pause));
	}

	public IEnumerator OpenPanelCoroutine(string _name, bool _pause)
	{
		AnimatePanel(_nameAnimClose);
		// With _pause, the close animation gets one second of scaled game time through
		// WaitForSeconds; otherwise the switch happens on the next frame.
		if (_pause) yield return new WaitForSeconds(1f); else yield return null;
		// The old top is hidden before the push, so only the new panel stays active.
		SetPanelActive(GetCurrentPanel(), false);
		PushPanelToStack(_name);
		SetPanelActive(GetCurrentPanel(), true);
		AnimatePanel(_nameAnimOpen);
	}

	public void ClosePanel(bool _pause = false)
	{
		StartCoroutine(ClosePanelCoroutine(_pause));
	}

	public IEnumerator ClosePanelCoroutine(bool _pause)
	{
		AnimatePanel(_nameAnimClose);
		if (_pause) yield return new WaitForSeconds(1f); else yield return null;

		Debug.Log("closing " + GetCurrentPanel().name);
		SetPanelActive(GetCurrentPanel(), false);
		// After the pop, the panel beneath becomes current and is reactivated.
		PopPanelFromStack();
		SetPanelActive(GetCurrentPanel(), true);
		Debug.Log("opening " + GetCurrentPanel().name);

		AnimatePanel(_nameAnimOpen);
	}

	private void AnimatePanel(string _direction)
	{
		GameObject _currentPanel = null;
		Animator _currentPanelAnimator = null;
		
		_currentPanel = GetCurrentPanel();
		if (_currentPanel)
		{
			_currentPanelAnimator = _currentPanel.GetComponent<Animator>();
		}
		
		if (_currentPanelAnimator)
		{
			// Layer -1 with normalized time 0 restarts the named state from its beginning, even if
			// it is already playing.
			_currentPanelAnimator.Play(_direction, -1, 0f);
		}
	}
}
