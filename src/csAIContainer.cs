/*
 * Spawns heads from the object pool around target transforms on a timer. Update makes the player
 * the first target once the player exists, calls GenerateAI when the interval has passed, and then
 * recomputes the interval from the player's level ratio. GenerateAI draws a random head whose
 * required level is at or below the player's level. It then keeps sampling points until none
 * overlaps an obstacle within that head's radius, and pops the head's named instance there.
 */
using UnityEngine;

public class csAIContainer : MonoBehaviour {
	
	public csHead[] _heads;
	public string[] _headsNames;
	public int[] _headsLevels;
	public Transform[] _area_targets;
	public float _area_min_radius = 42;
	public float _area_max_radius = 46;
	public const float _minTimeToUpdate = 0.25f;
	public const float _maxTimeToUpdate = 1;
	public const int _layerObstacle = 8;
	
	private float _lastupdated;
	private float _timetoupdate = 1;
	private Transform _player;
	
	// Update is called once per frame
	private void Update () 
	{
		if(_player==null)
		{
			_player = csPlayer._player?csPlayer._player.transform:null;
			if(_player!=null)
			{
				// Only slot 0 is replaced by the player; any other targets set in the Inspector
				// are kept.
				if(_area_targets==null || _area_targets.Length<=0) _area_targets = new Transform[1];
				_area_targets[0] = _player;
			}
		}
		
		// Generate
		if(Time.time-_lastupdated>_timetoupdate)
		{
			_lastupdated = Time.time;
			if(_heads!=null && _headsNames!=null && _headsLevels!=null && _area_targets!=null)
			{
				GenerateAI();
			}
		}
		// Interval = 1.25 - Lerp(0.25, 1, ratio), and Mathf.Lerp clamps the ratio: ratio 0 gives
		// 1.0 s, ratio 0.5 gives 0.625 s and ratio 1 gives 0.25 s.
		_timetoupdate = (1.25f-Mathf.Lerp(_minTimeToUpdate,_maxTimeToUpdate,csPlayer.GetLevelRatio()));
	}
	
	// Called by Update
	public void GenerateAI()
	{
		// Choose head 
		int _headIndex = -1;
		// _heads, _headsNames and _headsLevels are indexed together; the loop finishes only once
		// it draws an entry whose level is at or below csPlayer._level.
		do
		{
			_headIndex = Random.Range(0,_headsLevels.Length);
		}
		while(csPlayer._level<_headsLevels[_headIndex]);
		
		// Generate head in specific position
		if(_area_targets.Length>0)
		{
			int _targetIndex = Random.Range(0,_area_targets.Length);
			Vector3 _position = 100000.0f*Vector3.up;
			int _layerMask = 1<<_layerObstacle;
			do
			{
				if(_area_targets[_targetIndex]==null) continue;
				
				// The distance is in [min, max] along the target's forward plus a random fraction
				// of its right, so the direction falls within 45 degrees of forward.
				_position = _area_targets[_targetIndex].position+Random.Range(_area_min_radius,_area_max_radius)*(_area_targets[_targetIndex].TransformDirection(Vector3.forward)+Random.Range(-1.0f,+1.0f)*_area_targets[_targetIndex].TransformDirection(Vector3.right)).normalized;
				
			}
			while(Physics.CheckSphere(_position,_heads[_headIndex]._headRadius,_layerMask));
			
			if(csObjectPooling._objectPooling)
			{
				csObjectPooling._objectPooling.PopInstance(_headsNames[_headIndex],_position);
			}
		}
	}
}
