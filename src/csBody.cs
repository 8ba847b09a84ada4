/*
 * A body segment belonging to a head. Its collider stays off from each enable until the head's
 * centre is farther away than the two radii combined. The segment returns itself to the pool once
 * it is more than _maxDistance from the player. On disable it pops a particle instance and
 * schedules that instance's return one second later.
 */
using UnityEngine;

public class csBody : MonoBehaviour {
	
	public csHead _head;
	public float _bodyRadius = 0.5f;
	public string _particlesDisableName = string.Empty;
	
	private GameObject _gameObject;
	private Transform _transform;
	private Collider _collider;
	
	private float _maxDistance = 56.0f;
	private float _particlesDisableDuration = 1.0f;
	
	// Use this for initialization
	private void Start () 
	{
		Initialize();
	}
	
	public void Initialize()
	{
		_gameObject = this.gameObject;
		_transform = this.transform;
		_collider = this.GetComponent<Collider>();
		// OnEnable also calls Initialize, so a pooled segment that is reused starts again with its
		// collider off.
		if(_collider) _collider.enabled = false;
	}
	
	private void OnEnable()
	{
		Initialize();
	}
	
	private void OnDisable()
	{
		if(csObjectPooling._objectPooling)
		{
			// The particles appear at the origin if _transform was never cached.
			GameObject _particlesDisable = csObjectPooling._objectPooling.PopInstance(_particlesDisableName,_transform?_transform.position:Vector3.zero);	
			csObjectPooling._objectPooling.PushInstanceAfter(_particlesDisable,_particlesDisableDuration);
		}
	}
	
	// Update is called once per frame
	private void Update () 
	{
		// For example, with a body radius of 0.5 and a head radius of 0.5, collision turns on once
		// the centres are more than 1.0 apart.
		if(_collider && !_collider.enabled && _head &&
			Vector3.Distance(_head.transform.position,_transform.position)>(_bodyRadius+_head._headRadius))
		{
			_collider.enabled = true;
		}
		
		if(csPlayer._player && 
			Vector3.Distance(csPlayer._player.transform.position,_transform.position)>_maxDistance &&
			csObjectPooling._objectPooling)
		{
			// Deactivate
			csObjectPooling._objectPooling.PushInstance(_gameObject);
		}
	}
}
