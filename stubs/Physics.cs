// Stand-in for the Unity engine, not the engine: sphere and axis-aligned box colliders, rays, sphere
// checks and the trigger and collision messages. Nothing is pushed apart.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;

		internal bool Active()
		{
			return this && enabled && gameObject.activeInHierarchy;
		}

		internal Vector3 Center()
		{
			return transform.position + transform.rotation * center;
		}
	}

	public class SphereCollider : Collider
	{
		/// <summary>
		/// The radius is used as given, whereas Unity scales a sphere collider's radius by the
		/// largest component of the lossy scale.
		/// </summary>
		public float radius = 0.5f;
	}

	public class BoxCollider : Collider
	{
		/// <summary>
		/// Size is neither scaled nor rotated with the transform here, unlike Unity's box, which is
		/// oriented and scaled by it.
		/// </summary>
		public Vector3 size = Vector3.one;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;

		public Vector3 position
		{
			get { return transform.position; }
		}

		public void MovePosition(Vector3 _position)
		{
			// The transform moves at once, whereas Unity's MovePosition takes effect at the next
			// physics step.
			transform.position = _position;
		}
	}

	public class Collision
	{
		public Collider collider;
	}

	public struct RaycastHit
	{
		public float distance;
	}

	public static class Physics
	{
		internal static HashSet<(Collider, Collider)> _contacts = new HashSet<(Collider, Collider)>();
		private static List<Component> _components;
		private static Collider[] _colliders;

		private static IEnumerable<Collider> Colliders(int _layerMask)
		{
			if (_components != Engine.ActiveComponents())
			{
				_components = Engine.ActiveComponents();
				_colliders = _components.OfType<Collider>().ToArray();
			}
			return _colliders.Where(_c => _c.enabled && (_layerMask & (1 << _c.gameObject.layer)) != 0);
		}

		public static bool Raycast(Vector3 _origin, Vector3 _direction, out RaycastHit _hit, float _maxDistance, int _layerMask)
		{
			_hit = new RaycastHit { distance = float.PositiveInfinity };
			_direction = _direction.normalized;
			foreach (Collider _collider in Colliders(_layerMask))
			{
				// A ray that starts inside a collider does not hit it
				float _distance = float.NaN;
				Vector3 _offset = _origin - _collider.Center();
				if (_collider is SphereCollider _sphere)
				{
					float _b = Vector3.Dot(_offset, _direction);
					float _c = Vector3.Dot(_offset, _offset) - _sphere.radius * _sphere.radius;
					if (_c > 0 && _b * _b - _c >= 0) _distance = -_b - Mathf.Sqrt(_b * _b - _c);
				}
				else if (_collider is BoxCollider _box)
				{
					float _near = float.NegativeInfinity, _far = float.PositiveInfinity;
					for (int i = 0; i < 3; i++)
					{
						float _half = _box.size[i] / 2, _o = _offset[i], _d = _direction[i];
						if (_d == 0)
						{
							if (Mathf.Abs(_o) > _half) _far = -1;
							continue;
						}
						float _t1 = (-_half - _o) / _d, _t2 = (_half - _o) / _d;
						_near = Mathf.Max(_near, Mathf.Min(_t1, _t2));
						_far = Mathf.Min(_far, Mathf.Max(_t1, _t2));
					}
					if (_near > 0 && _near <= _far) _distance = _near;
				}
				if (_distance >= 0 && _distance <= _maxDistance && _distance < _hit.distance) _hit.distance = _distance;
			}
			return _hit.distance <= _maxDistance;
		}

		public static bool CheckSphere(Vector3 _position, float _radius, int _layerMask)
		{
			return Colliders(_layerMask).Any(_c => Touches(_position, _radius, _c));
		}

		private static bool Touches(Vector3 _position, float _radius, Collider _other)
		{
			Vector3 _offset = _position - _other.Center();
			if (_other is SphereCollider _sphere) return _offset.magnitude < _radius + _sphere.radius;
			Vector3 _half = ((BoxCollider)_other).size / 2;
			Vector3 _outside = new Vector3(Mathf.Max(Mathf.Abs(_offset.x) - _half.x, 0), Mathf.Max(Mathf.Abs(_offset.y) - _half.y, 0), Mathf.Max(Mathf.Abs(_offset.z) - _half.z, 0));
			return _outside.magnitude < _radius;
		}

		private static bool Overlap(Collider _a, Collider _b)
		{
			if (_a is SphereCollider _sphere) return Touches(_a.Center(), _sphere.radius, _b);
			if (_b is SphereCollider) return Overlap(_b, _a);
			Vector3 _offset = _a.Center() - _b.Center(), _reach = (((BoxCollider)_a).size + ((BoxCollider)_b).size) / 2;
			return Mathf.Abs(_offset.x) < _reach.x && Mathf.Abs(_offset.y) < _reach.y && Mathf.Abs(_offset.z) < _reach.z;
		}

		// After each fixed step: pairs with a Rigidbody that begin to overlap send OnTriggerEnter or
		// OnCollisionEnter to both objects; trigger pairs that stop overlapping send OnTriggerExit
		internal static void Contacts()
		{
			List<Collider> _colliders = Colliders(-1).ToList();
			HashSet<Collider> _moving = new HashSet<Collider>(_colliders.Where(_c => _c.GetComponent<Rigidbody>() != null));
			HashSet<(Collider, Collider)> _now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < _colliders.Count; i++)
			{
				for (int j = i + 1; j < _colliders.Count; j++)
				{
					if ((_moving.Contains(_colliders[i]) || _moving.Contains(_colliders[j])) && _colliders[i].gameObject != _colliders[j].gameObject && Overlap(_colliders[i], _colliders[j]))
					{
						_now.Add((_colliders[i], _colliders[j]));
					}
				}
			}
			foreach ((Collider _a, Collider _b) in _now.Except(_contacts).ToList())
			{
				Send(_a, _b, _a.isTrigger || _b.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter");
			}
			// Collision pairs that part send no OnCollisionExit, and no Stay message is ever sent.
			// Unity sends OnCollisionExit, OnCollisionStay and OnTriggerStay.
			foreach ((Collider _a, Collider _b) in _contacts.Except(_now).ToList())
			{
				if (_a.isTrigger || _b.isTrigger) Send(_a, _b, "OnTriggerExit");
			}
			_contacts = _now;
		}

		private static void Send(Collider _a, Collider _b, string _message)
		{
			foreach ((Collider _self, Collider _other) in new[] { (_a, _b), (_b, _a) })
			{
				if (!_a.Active() || !_b.Active()) return;
				foreach (Component _component in _self.gameObject._components.OfType<MonoBehaviour>().ToList())
				{
					Engine.Send(_component, _message, _message == "OnCollisionEnter" ? new Collision { collider = _other } : _other);
				}
			}
		}
	}
}
