/*
 * Makes this object follow a target. Each FixedUpdate records the target-space point _displacement
 * and the target's rotation, and SmoothTransform then snaps to them or eases toward them. Position
 * and rotation can each be switched off separately.
 */
using UnityEngine;

public class csAttachToTransform : MonoBehaviour {
	
	public Transform _target;
	public Vector3 _displacement = new Vector3(0,0,0);
	public bool _canChangePosition = true;
	public bool _canChangeRotation = true;
	public bool _useSmoothMovement = true;
	
	private Transform _transform;
	private Vector3 _desiredPosition = new Vector3(0,0,0);
	private Quaternion _desiredRotation = Quaternion.identity;
	/// <summary>
	/// In FixedUpdate, Time.deltaTime is the fixed step; at 0.02 s each step closes 20% of the
	/// remaining gap.
	/// </summary>
	private float _smoothPositionDelta = 10.0f;
	private float _smoothRotationDelta = 10.0f;
	
	// Use this for initialization
	private void Start () 
	{
		Initialize();
	}
	
	public void Initialize()
	{
		_transform = this.transform;
	}
	
	// Update is called once per frame
	private void FixedUpdate () 
	{
		if(_transform && _target)
		{
			_desiredPosition = _target.TransformPoint(_displacement);
			_desiredRotation = _target.rotation;
		}
		
		// Without a target, the last desired values are kept, which start as the origin and
		// identity, and the object still moves toward them.
		SmoothTransform();
	}
	
	public void SmoothTransform()
	{
		if(_transform)
		{
			if(_canChangePosition)
			{
				_transform.position = _useSmoothMovement?
					Vector3.Lerp(_transform.position,_desiredPosition,_smoothPositionDelta*Time.deltaTime):
					_desiredPosition;
			}
			
			if(_canChangeRotation)
			{
				_transform.rotation = _useSmoothMovement?
					Quaternion.Lerp(_transform.rotation,_desiredRotation,_smoothRotationDelta*Time.deltaTime):
					_desiredRotation;
			}
		}
	}
}
