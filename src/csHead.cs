/*
 * Drives one moving head: it eases its speed toward a target, moves through its rigidbody each
 * physics step, and drops pooled body segments at fixed spacing along its path. The static
 * _speedMultiplier is shared by all heads and rescales both the target speed and the acceleration
 * every frame. Initialize runs from OnEnable and Start, so a head reused from csObjectPooling
 * starts fresh. A collision kills the head, after which it stops moving and turning. Alive or
 * dead, it returns itself to the pool once it is farther than _maxDistance from the player.
 */
using UnityEngine;

public class csHead : MonoBehaviour
{
    /// <summary>
    /// Acceleration in speed units per second before the multiplier; with multiplier 1, a head goes
    /// from rest to speed 10 in one second.
    /// </summary>
    private const float _smoothSpeedDeltaDefault = 10;
    
	private GameObject _gameObject;
	private Transform _transform;
	private Rigidbody _rigidbody;
	public Animator _animator;

	public float _speedDefault = 10;
	private float _smoothSpeedDelta = _smoothSpeedDeltaDefault;
	public float _angularSpeed = 360;

	private float _speedCurrent = 0f;
	private float _speedDesired = 0f;

	public float _headRadius = 0.5f;
	
	/// <summary>
	/// Pool prefab name passed to PopInstance when spawning bodies.
	/// </summary>
	public string _bodiesName = string.Empty;
	public float _bodiesDistanceBetween = 5;

	private int _bodiesNumber = 0;
	/// <summary>
	/// Position of the last spawned body; the spacing for the next body is measured from here.
	/// </summary>
	private Vector3 _bodiesLast = Vector3.zero;

	public bool _alive = true;
	
	/// <summary>
	/// Static, so a bonus that changes it affects every head at once.
	/// </summary>
	public static float _speedMultiplier = 1f;
	
	private float _maxDistance = 84f;
	
	// Use this for initialization
	void Start() {Initialize();}

	public void Initialize()
	{
		_gameObject = gameObject;
		_transform = transform;
		_rigidbody = GetComponent<Rigidbody>();
		
		_speedCurrent = 0f;
		_speedDesired = _speedDefault;
		_bodiesLast = Vector3.zero;
		_bodiesNumber = 0;
		_alive = true;
	}

	void OnEnable() {Initialize();}
	
	// Update is called once per frame
	void FixedUpdate()
	{

		if (_alive)
		{
			if (_rigidbody)
			{
				// Velocity is cleared so physics pushes don't add to the scripted motion.
				// MovePosition then steps along the head's local forward by speed times fixed
				// delta time.
				_rigidbody.velocity = Vector3.zero;
				_rigidbody.MovePosition(_rigidbody.position + _transform.TransformVector(Vector3.forward*_speedCurrent)*Time.fixedDeltaTime);
			}
		}
	}

	void Update()
	{
		if (_alive)
		{
			_speedCurrent = Mathf.MoveTowards(_speedCurrent, _speedDesired, _smoothSpeedDelta*Time.deltaTime);
			// The first frame after Initialize always spawns a body. After that, a body spawns
			// each time the head is more than _bodiesDistanceBetween from the previous spawn
			// point.
			if (_bodiesNumber == 0 || Vector3.Distance(_transform.position, _bodiesLast) > _bodiesDistanceBetween)
			{
                _bodiesNumber++;
                _bodiesLast = _transform.position;	

                // spawn
                if (csObjectPooling._objectPooling)
                {
                    GameObject _body = csObjectPooling._objectPooling.PopInstance(_bodiesName, _transform ? _transform.position : Vector3.zero);
					
                    if (_body)
                    {
                        csBody _bodyController = _body.GetComponent<csBody>();
                        if (_bodyController)
                        {						
                            // The spawned body is linked back to this head through its _head
                            // field.
                            _bodyController._head = this;
                        }
                    }
                }
			}
		}
		
		//despawn
		if (csPlayer._player && Vector3.Distance(csPlayer._player.transform.position, _transform.position) > _maxDistance && csObjectPooling._objectPooling)
		{
			// This runs for dead heads too, so heads left far from the player are returned to the
			// pool.
			csObjectPooling._objectPooling.PushInstance(_gameObject);
		}
		
		//speed multiplier for bonuses
		_speedDesired = _speedDefault * _speedMultiplier;
		// Acceleration scales with the multiplier as well, so a doubled speed is also reached
		// twice as fast.
		_smoothSpeedDelta = _smoothSpeedDeltaDefault * _speedMultiplier;
	}

	public void Rotate(float _direction)
	{
		if (_alive && _transform)
		{
			// Turns around the vertical axis at _angularSpeed degrees per second, scaled by
			// _direction.
			_transform.Rotate(Vector3.up * _direction * _angularSpeed * Time.deltaTime);
		}
	}

	//helpers

	public float GetSpeedCurrent()
	{
		if (!_alive)
		{
			return 0f;
		}
		
		return _speedCurrent;
	}

	public void SetSpeedDesired(float _value)
	{
		if (_alive)
		{
			// Update sets the desired speed from the default and the bonus multiplier each frame
			_speedDefault = _value;
		}
	}

	public float GetSpeedDesired()
	{
		if (!_alive)
		{
			return 0f;
		}
		
		return _speedDesired;
	}

	public int GetBodiesNumber()
	{
		return _bodiesNumber;
	}
	
	void OnCollisionEnter(Collision _other)
	{
		Die();
	}
	
	void OnTriggerEnter(Collider _other)
	{
		// Only the head controlled by the player collects coins; coins touching other heads are
		// ignored.
		if (csPlayer._player && csPlayer._player._head == this && _other && _other.tag == "Coin")
		{
			csPlayer._player.AddCoins(1);
			
			// The coin sound plays only when csSound._soundState is 1.
			if (csBonusesController._bonusesController && csBonusesController._bonusesController._coinSound && csSound._soundState == 1)
			{
				AudioSource _coinAudioSource = csBonusesController._bonusesController._coinSound.GetComponent<AudioSource>();
				if (_coinAudioSource)
				{
					_coinAudioSource.Play();
				}
			}
			
			if (csObjectPooling._objectPooling)
			{
				csObjectPooling._objectPooling.PushInstance(_other.gameObject);
			}
		}
	}	
	
	public void Die()
	{
		_alive = false;
		if (_animator)
		{
			// Freezing the animator holds the head in its current pose.
			_animator.speed = 0f;
		}
	}
}
