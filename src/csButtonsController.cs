/*
 * Handlers for UI buttons that pass each request on to the application, GUI, sound, shop and bonus
 * singletons. Start caches csApplication and csGUI, and handlers that use these cached copies do
 * nothing if either was missing then. Pause, GameOver and OpenTutorial stop time, while Resume and
 * CloseTutorial restore csApplication._timeScale. ActivateBonus spends one shop item on a bonus
 * or, with none left, pauses and opens the shop.
 */
using UnityEngine;
using UnityEngine.UI;

public class csButtonsController : MonoBehaviour {
	
	private csApplication _application;
	private csGUI _gui;
	
	public static csButtonsController _buttonsController = null;
	private void Awake()
	{
		_buttonsController = this;
	}
	
	// Use this for initialization
	private void Start () 
	{
		Initialize();
	}
	
	public void Initialize()
	{
		_application = csApplication._application;
		_gui = csGUI._gui;
	}
	
	public void Restart()
	{
		if(_application)
		{
			_application.Restart();
		}
	}
	
	public void Quit()
	{
		if(_application)
		{
			_application.Quit();
		}
	}

	public void Play()
	{
		// Play starts only when the current player is not blocked.
		if(_application && csPlayersController._playersController && !csPlayersController._playersController.IsBlockedPlayer(csPlayersController._playerCurrent))
		{
			_application.Play();
		}
	}
	
	public void ToMenu()
	{
		if(_application)
		{
			_application.ToMenu();
		}
	}
	
	public void Back()
	{
		if(_gui)
		{
			_gui.ClosePanel(false);
		}
	}
	
	public void Pause()
	{
		// csApplication.Update writes Time.timeScale only while it is nonzero, so the game stays
		// frozen until a handler here restores it.
		Time.timeScale = 0;
		if(_gui)
		{
			_gui.DeactivateAllPanels();
			_gui.OpenPanel(csGUI._namePanelPause,false);
		}
	}
	
	public void Resume()
	{
		// Restoring _timeScale rather than 1 keeps slow motion going if SloMo is active, since
		// _timeScale is 0.5 then.
		Time.timeScale = csApplication._timeScale;
		if(_gui)
		{
			_gui.ClosePanel(false);
		}
	}
	
	public void GameOver()
	{
		Time.timeScale = 0;
		if(_gui)
		{
			_gui.DeactivateAllPanels();
			_gui.OpenPanel(csGUI._namePanelGameOver,false);
		}
	}
	
	public void SoundOn()
	{
		if(csSound._sound)
		{
			csSound._sound.SoundOn();
		}
	}
	
	public void SoundOff()
	{
		if(csSound._sound)
		{
			csSound._sound.SoundOff();
		}
	}
	
	// Play an audiosource only if the sound option is activated
	public void PlaySound(AudioSource _audioSource)
	{
		if(_audioSource && csSound._soundState == 1)
		{
			_audioSource.Play();
		}
	}
	
	public void ActivateObject(GameObject _gameObject)
	{
		_gameObject.SetActive(true);
	}
	
	public void DeactivateObject(GameObject _gameObject)
	{
		_gameObject.SetActive(false);
	}
	
	public void OpenTutorial()
	{
		if(_gui)
		{
			_gui.OpenPanel(csGUI._namePanelTutorial,false);
		}
		Time.timeScale = 0;
	}
	
	public void CloseTutorial()
	{
		if(_gui)
		{
			_gui.ClosePanel(false);
		}
		Time.timeScale = csApplication._timeScale;
	}
	
	public void MenuChoosePlayer()
	{
		if(csGUI._gui)
		{
			csGUI._gui.DeactivateAllPanels();
			csGUI._gui.OpenPanel(csGUI._namePanelMenuChoosePlayer,false);
		}
	}
	
	public void MenuInfo()
	{
		if(csGUI._gui)
		{
			csGUI._gui.DeactivateAllPanels();
			csGUI._gui.OpenPanel(csGUI._namePanelMenuInfo,false);
		}
	}
	
	public void NavigationAuto(Button _button)
	{
		// Configure navigations in buttons (to avoid selector in choose player in gamepad)
		Navigation _navigationAuto = new Navigation();
		// Automatic lets gamepad or keyboard selection reach this button; NavigationNone below
		// removes it from navigation.
		_navigationAuto.mode = Navigation.Mode.Automatic;
		if(_button)
		{
			_button.navigation = _navigationAuto;
		}
	}
	
	public void NavigationNone(Button _button)
	{
		// Configure navigations in buttons to avoid selector
		Navigation _navigationNone = new Navigation();
		_navigationNone.mode = Navigation.Mode.None;
		if(_button)
		{
			_button.navigation = _navigationNone;
		}
	}

	public void ResetSelection()
	{
		csFirstSelected _firstSelected = FindObjectOfType<csFirstSelected>();
		if(_firstSelected)
		{
			_firstSelected.Initialize();
		}
	}
	
	public void OpenShop()
	{
		if(csGUI._gui)
		{
			csGUI._gui.DeactivateAllPanels();
			csGUI._gui.OpenPanel(csGUI._namePanelShop,false);
		}
	}
	
	public void ActivateBonus(int _index)
	{
		if(csBonusesController._bonusesController && _index>=0 && _index<csBonusesController._bonusesController._bonusesNames.Length)
		{
			// Check item count
			int _itemCount = csShop._instance.GetItemCount(_index);
			if(_itemCount>0)
			{
				// Choose name of the bonus
				string _bonusName = string.Empty;
				// Indices 0, 1 and 2 map to x2, slomo and killall; any other index in range leaves
				// the name empty, which matches no case in ActivateBonus.
				if(_index==0)
				{
					_bonusName = csBonus._nameBonusX2;
				}
				else if(_index==1)
				{
					_bonusName = csBonus._nameBonusSloMo;
				}
				else if(_index==2)
				{
					_bonusName = csBonus._nameBonusKillAll;
				}
				
				// Activate bonus
				csBonusesController._bonusesController.ActivateBonus(_bonusName);
				
				// Count item
				if(csShop._instance)
				{
					// The count drops only after activation; for example, 3 becomes 2.
					csShop._instance.SetItemCount(_index,_itemCount-1);
				}
			}
			else
			{
				// Open the shop	
				Pause();
				OpenShop();
				
				// Sound
				if(csGUI._gui)
				{
					PlaySound(csGUI._gui._soundButton);
				}
			}
		}
	}
}
