/*
 * Spawns bonuses and coins near target transforms on two timers, applies bonus effects and ends
 * them when they time out. ActivateBonus, called from pickups and buttons, stores the start time
 * of SloMo and X2. Update compares those times every frame against the durations and restores the
 * defaults afterwards. The effects act through shared state: csApplication._timeScale, the
 * player's _scoreMultiplier, a camera's MotionBlur and the X2 label. A bonus is generated at an
 * interval that lengthens with the player's level, and coins every 5 s.
 */
using UnityEngine;

public class csBonusesController : MonoBehaviour {
	
	public csBonus[] _bonuses;
	public string[] _bonusesNames;
	public Transform[] _area_targets;
	
	private float _lastupdated;
	[HideInInspector]
	public float _timeLastBonusSloMo;
	[HideInInspector]
	public float _timeLastBonusX2;
	[HideInInspector]
	public float _timeDurationBonusSloMo = 4.0f;
	[HideInInspector]
	public float _timeDurationBonusX2 = 15.0f;
	
	public AudioSource _audioSource;
	public Camera _camera;
	public GameObject _textBonusX2;
	
	public GameObject[] _coins;
	public string[] _coinsNames;
	private float _lastupdated_coins;
	
	public GameObject _coinSound;
	
	public float _area_min_radius = 42;
	public float _area_max_radius = 46;
	private float _bonusRadius = 1.0f;
	public const float _minTimeToUpdate = 50;
	public const float _maxTimeToUpdate = 300;
	private float _timetoupdate = 100;
	private float _coinRadius = 1.0f;
	private float _timetoupdate_coins = 5.0f;
	public const int _layerObstacle = 8;
	
	public GameObject _prefabShockwave;
	
	public static csBonusesController _bonusesController = null;
	private void Awake()
	{
		_bonusesController = this;
	}
	
	// Use this for initialization
	private void Start () 
	{
		
	}
	
	// Update is called once per frame
	private void Update () 
	{
		if(Time.time-_lastupdated>_timetoupdate)
		{
			_lastupdated = Time.time;
			
			if(_bonuses!=null && _bonusesNames!=null && _area_targets!=null)
			{
				GenerateBonus();
			}
		}
		// Interval = 350 - Lerp(50, 300, 1 - ratio): ratio 0 gives 50 s, ratio 0.5 gives 175 s and
		// ratio 1 gives 300 s.
		_timetoupdate = 350.0f-Mathf.Lerp(_minTimeToUpdate,_maxTimeToUpdate,1.0f-csPlayer.GetLevelRatio());
		
		// Time of the bonus SloMo ends
		if(Time.time-_timeLastBonusSloMo>_timeDurationBonusSloMo)
		{
			// Restore time scale and turn off effect
			csApplication._timeScale = 1.0f;
			// Whenever no SloMo is active, this resets the scale to 1 and turns off blur every
			// frame; csApplication.Update copies _timeScale into Time.timeScale.
			if(_bonusesController && _bonusesController._camera)
			{
				UnityStandardAssets.ImageEffects.MotionBlur _motionBlur = _bonusesController._camera.GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>();
				if(_motionBlur)
				{
					_motionBlur.enabled = false;
				}
			}
		}
		
		// Time of the bonus X2 ends
		if(Time.time-_timeLastBonusX2>_timeDurationBonusX2)
		{
			// Restore score multiplier
			if(csPlayer._player)
			{
				// Outside an X2 window the multiplier is forced back to its default every frame,
				// so any other change to it is overwritten.
				csPlayer._player._scoreMultiplier = csPlayer._player._scoreMultiplierDefault;
			}
			
			if(_textBonusX2!=null)
			{
				_textBonusX2.SetActive(false);
			}
		}
		
		///////////////////////////////////////////////////////////
		
		// Generate coins
		if(Time.time-_lastupdated_coins>_timetoupdate_coins)
		{
			// With _timetoupdate_coins at 5, a coin is attempted every 5 s of game time.
			_lastupdated_coins = Time.time;
			
			if(_coins!=null && _coinsNames!=null && _area_targets!=null)
			{
				GenerateCoins();
			}
		}
	}
	
	// Called by Update
	public void GenerateBonus()
	{
		// Choose bonus
		int _bonusIndex = Random.Range(0,_bonuses.Length);
		
		// Generate bonus in specific position
		int _targetIndex = Random.Range(0,_area_targets.Length);
		Vector3 _position;
		
		int _layerMask = 1<<_layerObstacle;
		
		do
		{
			// The sampling is the same as for heads, within 45 degrees of the target's forward,
			// and it repeats until no obstacle-layer collider lies within _bonusRadius.
			_position = _area_targets[_targetIndex].position+Random.Range(_area_min_radius,_area_max_radius)*(_area_targets[_targetIndex].TransformDirection(Vector3.forward)+Random.Range(-1.0f,+1.0f)*_area_targets[_targetIndex].TransformDirection(Vector3.right)).normalized;
			
		}
		while(Physics.CheckSphere(_position,_bonusRadius,_layerMask));
		
		// Generate in specific position
		GenerateSpecificBonusInPosition(_bonusIndex,_position);
	}
	
	public void GenerateSpecificBonusInPosition(int _bonusIndex, Vector3 _position)
	{
		// An index outside _bonusesNames spawns nothing.
		if(csObjectPooling._objectPooling && _bonusIndex>=0 && _bonusIndex<_bonusesNames.Length)
		{
			csObjectPooling._objectPooling.PopInstance(_bonusesNames[_bonusIndex],_position);
		}
	}
	
	public void ActivateBonus(string _name)
	{
		// Check bonus
		switch(_name)
		{
		case csBonus._nameBonusKillAll:
			// Destroy all heads
			if(csObjectPooling._objectPooling)
			{
				// Heads other than the player's, and all bodies, go back to the pool; each
				// csBody's OnDisable then pops its own particle instance.
				csHead[] _heads = FindObjectsOfType<csHead>();
				for(int i=0;i<_heads.Length;i++)
				{
					if(_heads[i]!=csPlayer._player._head)
					{
						csObjectPooling._objectPooling.PushInstance(_heads[i].gameObject);
					}
				}
				csBody[] _bodies = FindObjectsOfType<csBody>();
				for(int i=0;i<_bodies.Length;i++)
				{
					csObjectPooling._objectPooling.PushInstance(_bodies[i].gameObject);
				}
				
				// Shockwave effect
				if(_prefabShockwave)
				{
					// The shockwave appears at the player's head, or at the origin without one,
					// and is destroyed 0.75 s later.
					GameObject _shockwave = Instantiate(_prefabShockwave,(csPlayer._player && csPlayer._player._head)?csPlayer._player._head.transform.position:Vector3.zero,Quaternion.identity);
					_shockwave.SetActive(true);
					Destroy(_shockwave,0.75f);
				}
			}
			break;
		case csBonus._nameBonusSloMo:
			if(_bonusesController)
			{
				_bonusesController._timeLastBonusSloMo = Time.time;
			}
			if(csObjectPooling._objectPooling)
			{
				// Halving the scale also slows Time.time, so the 4 s SloMo duration lasts about 8
				// real seconds.
				csApplication._timeScale = 0.5f;
				if(_bonusesController && _bonusesController._camera)
				{
					UnityStandardAssets.ImageEffects.MotionBlur _motionBlur = _bonusesController._camera.GetComponent<UnityStandardAssets.ImageEffects.MotionBlur>();
					if(_motionBlur)
					{
						_motionBlur.enabled = true;
					}
				}
			}
			break;
		case csBonus._nameBonusX2:
			if(_bonusesController)
			{
				// Taking X2 again while it is active restarts the 15 s window; the multiplier
				// stays at twice the default rather than doubling again.
				_bonusesController._timeLastBonusX2 = Time.time;
				if(_bonusesController._textBonusX2!=null)
				{
					_bonusesController._textBonusX2.SetActive(true);
				}	
			}
			if(csPlayer._player)
			{
				csPlayer._player._scoreMultiplier = 2*csPlayer._player._scoreMultiplierDefault;
			}
			break;
		default:
			break;
		}
		
		// Bonus sound
		if(_bonusesController._audioSource && 
			csSound._soundState == 1)
		{
			// The sound plays for any name, including one that matched no case.
			_bonusesController._audioSource.Play();
		}
	}

	// Called by Update
	public void GenerateCoins()
	{
		// Choose coin
		int _coinIndex = Random.Range(0,_coins.Length);
		
		// Generate coin in specific position
		int _targetIndex = Random.Range(0,_area_targets.Length);
		Vector3 _position;
		
		int _layerMask = 1<<_layerObstacle;
		
		do
		{
			// The coin position is sampled the same way, clear of obstacles within _coinRadius.
			_position = _area_targets[_targetIndex].position+Random.Range(_area_min_radius,_area_max_radius)*(_area_targets[_targetIndex].TransformDirection(Vector3.forward)+Random.Range(-1.0f,+1.0f)*_area_targets[_targetIndex].TransformDirection(Vector3.right)).normalized;
			
		}
		while(Physics.CheckSphere(_position,_coinRadius,_layerMask));
		
		// Generate in specific position
		if(csObjectPooling._objectPooling)
		{
			csObjectPooling._objectPooling.PopInstance(_coinsNames[_coinIndex],_position);
		}
	}
}
