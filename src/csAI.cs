/*
 * Steers a head by choosing one of three turn decisions and applying it every frame. Each frame AI
 * first runs AvoidObstacles, which casts four rays from both sides of the head and may replace the
 * decision with the direction that has the most clearance. AI then, once every _ai_timetoupdate
 * seconds, replaces the decision with a random one, and finally passes -1 or +1 to Rotate for left
 * or right.
 */
using UnityEngine;

public class csAI : MonoBehaviour {
	
	public csHead _head;
	public const int _layerObstacle = 8;
	
	private float _ai_lastupdated;
	/// <summary>
	/// Decision codes are 0 straight, 1 left (-1) and 2 right (+1); both AvoidObstacles and the
	/// random timer write this field.
	/// </summary>
	private int _ai_lastdecision;
	private float _ai_timetoupdate = 1.0f;
	
	// Update is called once per frame
	private void Update () 
	{
		AI();
	}
	
	public void Rotate(float _direction)
	{
		if(_head)_head.Rotate(_direction);
	}
	
	public void AI()
	{
		// Allow AI to do something
		AvoidObstacles();
		
		// This runs after AvoidObstacles, so on a frame where the timer fires, the random choice
		// replaces the obstacle-based one.
		if(Time.time-_ai_lastupdated>=_ai_timetoupdate)
		{
			_ai_lastupdated = Time.time;
			_ai_lastdecision = Random.Range(0,3);
		}
		
		// Do something
		switch(_ai_lastdecision)
		{
		case 0:	// continue
			break;
		case 1:	// left
			Rotate(-1.0f);
			break;
		case 2:	// right
			Rotate(+1.0f);
			break;
		}
	}
	
	// Called by AI
	public void AvoidObstacles()
	{
		// Cast ray multiple times to setup view
		float _distanceMaximum = 5;
		Vector3 _forward = _head.transform.TransformDirection(Vector3.forward);
		// The 0.1 sideways offset tilts each side ray about 5.7 degrees away from straight ahead
		// before it is normalised.
		Vector3 _forwardLeft = _head.transform.TransformDirection((Vector3.forward-0.1f*Vector3.right).normalized);
		Vector3 _forwardRight = _head.transform.TransformDirection((Vector3.forward+0.1f*Vector3.right).normalized);
			
		// The two origins sit 0.01 beyond the head radius on the head's left and right.
		Vector3 _origin1 = _head.transform.position-_head.transform.TransformDirection(Vector3.right)*(_head._headRadius+0.01f);
		Vector3 _origin2 = _head.transform.position+_head.transform.TransformDirection(Vector3.right)*(_head._headRadius+0.01f);
		
		int _layerMask = 1<<_layerObstacle;
		RaycastHit _hit1, _hit2, _hit3, _hit4;
		// A ray that hits nothing within 5 units leaves its distance at infinity.
		float _distance1 = float.PositiveInfinity, _distance2 = float.PositiveInfinity, _distance3 = float.PositiveInfinity, _distance4 = float.PositiveInfinity;  
		if(Physics.Raycast(_origin1,_forward,out _hit1,_distanceMaximum,_layerMask)) _distance1 = _hit1.distance;
		if(Physics.Raycast(_origin2,_forward,out _hit2,_distanceMaximum,_layerMask)) _distance2 = _hit2.distance;
		if(Physics.Raycast(_origin1,_forwardLeft,out _hit3,_distanceMaximum,_layerMask)) _distance3 = _hit3.distance;
		if(Physics.Raycast(_origin2,_forwardRight,out _hit4,_distanceMaximum,_layerMask)) _distance4 = _hit4.distance;
		
		// Select for avoid obstacles
		float[] _distances = new float[3]{
			Mathf.Min(_distance1,_distance2),
			_distance3,
			_distance4
		};
		// Each index in _distances matches a decision code, and a tie keeps the lower index; for
		// example {3, inf, 4} selects 1 (left).
		int _longest = 0;
		for(int i=1;i<3;i++)
		{
			if(_distances[i]>_distances[_longest]) _longest = i;
		}
		// When all three are equal, for example when no ray hits anything and all are infinity,
		// the decision is kept and Procrastination's return value is ignored.
		if(_distances[0]==_distances[1] && _distances[1]==_distances[2])
		{
			csApplication.Procrastination();
		}
		else
		{
			_ai_lastdecision = _longest;	
		}
	}
}
