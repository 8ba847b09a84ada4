/*
 * Moves this object up or down depending on how far the player is in the horizontal plane. Within
 * 28 units the target height is 0, and otherwise it is -50. Update resamples the target every 0.1
 * s and moves toward it with MoveTowards at 100 units per second times a shared static multiplier.
 * Initialize, called on Start and on enable, resets the multiplier to 1 and jumps straight to the
 * target height.
 */
using UnityEngine;

public class csDistanceController : MonoBehaviour {
	
	private Transform _transform;
	private Transform _player;
	private const float _maxVerticalPosition = 0;
	private const float _midVerticalPosition = -2.5f;
	private const float _minVerticalPosition = -50;
	private float _desiredVerticalPosition;
	private const float _smoothCoefficient = 100.0f;
	private float _maxDistance = 28.0f;
	/// <summary>
	/// Starting at negative infinity makes the first Update sample the target height at once.
	/// </summary>
	private float _updateLast = float.NegativeInfinity;
	private float _updateDelay = 0.1f;
	public static float _smoothCoefficientMultiplier = 1.0f;
	
	// Use this for initialization
	private void Start () 
	{
		Initialize();
	}
	
	public void Initialize()
	{
		_smoothCoefficientMultiplier = 1.0f;
		
		_player = csPlayer._player?csPlayer._player.transform:null;
		
		// Distance controller
		_transform = this.transform;
		if(_transform)
		{
			// Before the player is found, the distance is measured from the world origin.
			_transform.position = new Vector3(_transform.position.x,GetDesiredVerticalPosition(),_transform.position.z);
		}
	}
	
	private void OnEnable()
	{
		Initialize();
	}
	
	// Update is called once per frame
	private void Update () 
	{
		// Search player
		if(_player==null)
		{
			_player = csPlayer._player?csPlayer._player.transform:null;
		}
		// Check player to move control
		if(_player)
		{
			// Desired position
			if(Time.time-_updateLast>_updateDelay)
			{
				_updateLast = Time.time;
				_desiredVerticalPosition = GetDesiredVerticalPosition();
			}
			
			// Smooth transform
			if(_transform)
			{
				// At 100 units per second, dropping from 0 to -50 takes 0.5 s; at 60 fps that is
				// about 1.67 units per frame.
				_transform.position = Vector3.MoveTowards(_transform.position,new Vector3(_transform.position.x,_desiredVerticalPosition,_transform.position.z),Time.deltaTime*_smoothCoefficient*_smoothCoefficientMultiplier);
			}
		}
	}

	public float GetDesiredVerticalPosition()
	{
		// Prepare data
		Vector2 _distanceCheckController = _transform?new Vector2(_transform.position.x,_transform.position.z):Vector2.zero;
		Vector2 _distanceCheckPlayer = _player?new Vector2(_player.position.x,_player.position.z):Vector2.zero;
		// Height is ignored; only the x and z coordinates are compared.
		float _distance = Vector2.Distance(_distanceCheckPlayer,_distanceCheckController);
		
		// Change control position
		return _distance<_maxDistance?_maxVerticalPosition:_minVerticalPosition;
	}
}
