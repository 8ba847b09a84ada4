/*
 * Lets a living controller head strike the first other living head within range each frame,
 * killing it and spawning a lightning effect. A strike near the player turns the main scene light
 * off. While playing, Update turns the light back on once _lightDisabledDuration has passed.
 */
using UnityEngine;

public class csLightningGenerator : MonoBehaviour
{

	public csHead _controllerHead;
	private Light _light;
	/// <summary>
	/// Static, so a strike by any generator delays relighting for all of them.
	/// </summary>
	public static float _lightDisabledLast = 0;

	public GameObject _prefab;

	public Transform _start;
	public Transform _end;

	public bool _isPlaying = true;
	public float _lightDisabledDuration = 0.1f;
	public float _lightDisabledDistanceToPlayer = 28f;
	
	public bool _killNear = true;
	public float _killNearDistance = 10f;

	void Start() {Initialize();}

	public void Initialize()
	{
		if (csLight._light)
		{
			_light = csLight._light._lightMain;
		}
		_lightDisabledLast = Time.time;
	}
	
	// Update is called once per frame
	void Update()
	{
	    //kill the first living head nearby
	    
		if (_controllerHead && _controllerHead._alive && _killNear)
		{
		    // Searches every head in the scene each frame while the controller head lives.
		    csHead[] _heads = FindObjectsOfType<csHead>();
		    
		    for (int i = 0; i < _heads.Length; i++)
		    {
		        if (_heads[i]._alive && Vector3.Distance(_heads[i].transform.position, transform.position) < _killNearDistance && _heads[i] != _controllerHead)
		        {
		            KillNear(_heads[i]);
		            break;
		        }
		    }
		}
		
	    // Only ever re-enables the light, so after Stop the light stays off after a strike until
	    // Play is called.
	    if (Time.time - _lightDisabledLast >= _lightDisabledDuration && _isPlaying)
		{
			if (_light && !_light.enabled)
			{
				_light.enabled = true;
			}
		}
	}

	/// <summary>
	/// kill near method
	/// </summary>
	/// <param name="_head"></param>
	public void KillNear(csHead _head)
	{
		//triger light
		_lightDisabledLast = Time.time;
		// The light only goes off when the player's head is within _lightDisabledDistanceToPlayer
		// of this generator's head.
		if (_light && csPlayer._player && csPlayer._player._head && Vector3.Distance(csPlayer._player._head.transform.position, _controllerHead.transform.position) < _lightDisabledDistanceToPlayer)
		{
			_light.enabled = false;
		}
		
		//kill it
		if (_head)
		{
			_end = _head.transform;
			
			_head.Die();
		}

		//visual effect
		GameObject _go = Instantiate(_prefab, Vector3.zero, Quaternion.identity);
		csLightning _l = _go.GetComponent<csLightning>();
		if (_l)
		{
			// Both ends of the bolt are raised one unit above their transforms.
			_l._start = _start.position + Vector3.up;
			_l._end = _end.position + Vector3.up;
		}
		_go.transform.parent = transform;
		_go.name = "_lightning";

		if (_killNear)
		{
		    // With _killNear set, the target transform is dropped after each strike.
		    _end = null;
		}
	}
	
	public void Play()
	{
		_isPlaying = true;
	}

	public void Stop()
	{
		_isPlaying = false;
	}
}
