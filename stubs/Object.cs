// Stand-in for the Unity engine, not the engine: the object model (objects, components, transforms)
// that the game's scripts run on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool _destroyed;

		// A destroyed object is equal to null and false
		public static implicit operator bool(Object _object)
		{
			return !Dead(_object);
		}

		public static bool operator ==(Object _a, Object _b)
		{
			return Dead(_a) || Dead(_b) ? Dead(_a) && Dead(_b) : ReferenceEquals(_a, _b);
		}

		public static bool operator !=(Object _a, Object _b)
		{
			return !(_a == _b);
		}

		public override bool Equals(object _other)
		{
			return ReferenceEquals(this, _other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		internal static bool Dead(Object _object)
		{
			return ReferenceEquals(_object, null) || _object._destroyed;
		}

		public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation) where T : Object
		{
			// A component passed as the original reaches Engine.Copy as null, whereas Unity copies
			// that component's whole GameObject and returns the matching component.
			return Engine.Copy(_original as GameObject, _position, _rotation) as T;
		}

		public static void Destroy(Object _object, float _time = 0)
		{
			Engine._destroys.Add((_object, Time.time + _time));
		}

		/// <summary>
		/// Any object is kept here by marking its root, whereas Unity only accepts root
		/// GameObjects, or components on them, and warns for the rest.
		/// </summary>
		public static void DontDestroyOnLoad(Object _object)
		{
			((_object as Component)?.gameObject ?? _object as GameObject).transform.Root()._kept = true;
		}

		public static T[] FindObjectsOfType<T>(bool _includeInactive = false) where T : Object
		{
			IEnumerable<GameObject> _objects = Engine._objects.Where(_o => !_o._destroyed && (_includeInactive || _o.activeInHierarchy));
			return (typeof(T) == typeof(GameObject) ? _objects.Cast<T>() : _includeInactive ? _objects.SelectMany(_o => _o._components.OfType<T>()) : Engine.ActiveComponents().OfType<T>()).ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}
	}

	public class GameObject : Object
	{
		internal List<Component> _components = new List<Component>();
		internal bool _active = true;
		internal bool _kept;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string _name)
		{
			name = _name;
			Engine._objects.Add(this);
			AddComponent<Transform>();
		}

		public Transform transform
		{
			get { return (Transform)_components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return _active; }
		}

		public bool activeInHierarchy
		{
			get { return _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)Engine.Attach(this, typeof(T), true);
		}

		public T GetComponent<T>() where T : class
		{
			return _components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool _value)
		{
			Engine.SetActive(this, _value);
		}
	}

	public class Component : Object
	{
		internal GameObject _gameObject;
		internal bool _awoken, _started;

		public GameObject gameObject
		{
			get { return _gameObject; }
		}

		public Transform transform
		{
			get { return _gameObject.transform; }
		}

		public string tag
		{
			get { return _gameObject.tag; }
		}

		public T GetComponent<T>() where T : class
		{
			return _gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (_awoken && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator _routine)
		{
			return Engine.StartCoroutine(this, _routine);
		}
	}

	// Position and rotation are kept relative to the parent, so moving a transform moves its children
	public class Transform : Component
	{
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Transform _parent;
		internal List<Transform> _children = new List<Transform>();
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			// The parent's scale plays no part in the world position here, whereas Unity scales
			// the local position by the parent's scale.
			get { return _parent == null ? _localPosition : _parent.position + _parent.rotation * _localPosition; }
			set { _localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		// Changing the parent keeps the world position and rotation
		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 _position = position;
				Quaternion _rotation = rotation;
				_parent?._children.Remove(this);
				_parent = value;
				_parent?._children.Add(this);
				Engine.Changed();
				position = _position;
				rotation = _rotation;
			}
		}

		public Vector3 TransformDirection(Vector3 _direction)
		{
			return rotation * _direction;
		}

		public Vector3 TransformVector(Vector3 _vector)
		{
			// Only this transform's own localScale is applied, whereas Unity uses the lossy scale
			// of the whole hierarchy.
			return rotation * Vector3.Scale(localScale, _vector);
		}

		public Vector3 TransformPoint(Vector3 _point)
		{
			return position + TransformVector(_point);
		}

		public void Rotate(Vector3 _eulers)
		{
			rotation = rotation * Quaternion.Euler(_eulers);
		}

		internal GameObject Root()
		{
			return _parent == null ? gameObject : _parent.Root();
		}

		internal IEnumerable<GameObject> Tree()
		{
			return new[] { gameObject }.Concat(_children.ToList().SelectMany(_child => _child.Tree()));
		}
	}
}
