// Stand-in for the Unity engine, not the engine: the host's side. It registers scene builders, steps
// frames, sends the messages found by name on each MonoBehaviour, runs coroutines and loads scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		public const float _frameTime = 0.02f;
		public static bool QuitRequested;
		public static int Errors;

		internal static List<GameObject> _objects = new List<GameObject>();
		internal static List<(Object, float)> _destroys = new List<(Object, float)>();
		internal static HashSet<string> _pressed = new HashSet<string>();
		internal static List<string> _sceneNames = new List<string>();
		internal static string _sceneLoading;
		private static Dictionary<string, Action> _builders = new Dictionary<string, Action>();
		private static List<Coroutine> _coroutines = new List<Coroutine>();
		private static Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();
		private static List<Component> _activeComponents;
		private static bool _loading;
		private static float _fixedTime;
		private static int _frame;

		// Destroys every object and starts a new world with the player prefs kept in _prefsPath
		public static void Reset(string _prefsPath)
		{
			foreach (GameObject _object in _objects) Kill(_object);
			_objects.Clear();
			_destroys.Clear();
			_coroutines.Clear();
			_pressed.Clear();
			Physics._contacts.Clear();
			_sceneLoading = null;
			SceneManager._active = default;
			QuitRequested = false;
			Errors = 0;
			Time.timeScale = 1;
			Time.time = Time.realtimeSinceStartup = _fixedTime = 0;
			Random.InitState(0);
			PlayerPrefs.Load(_prefsPath);
		}

		public static void RegisterScene(string _name, Action _builder)
		{
			if (!_builders.ContainsKey(_name)) _sceneNames.Add(_name);
			_builders[_name] = _builder;
		}

		// An input button held for the next frame
		public static void Press(string _button)
		{
			_pressed.Add(_button);
		}

		// One frame: time, Starts, fixed steps with their contacts, Updates, coroutines, scene load, destroys
		public static void Step()
		{
			_frame++;
			// Unlike Unity, where realtimeSinceStartup follows the wall clock, this stub advances
			// it by exactly 0.02 s each frame, so every frame lasts the same time.
			Time.realtimeSinceStartup += _frameTime;
			Time.deltaTime = _frameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			ForEach(_b => !_b._started, _b =>
			{
				_b._started = true;
				Send(_b, "Start");
			});
			_fixedTime += Time.deltaTime;
			float _deltaTime = Time.deltaTime;
			Time.deltaTime = Time.fixedDeltaTime;
			while (Time.timeScale > 0 && _fixedTime >= Time.fixedDeltaTime - 1e-5f)
			{
				_fixedTime -= Time.fixedDeltaTime;
				ForEach(_b => _b._started, _b => Send(_b, "FixedUpdate"));
				Physics.Contacts();
			}
			Time.deltaTime = _deltaTime;
			ForEach(_b => _b._started, _b => Send(_b, "Update"));
			foreach (Coroutine _coroutine in _coroutines.ToList())
			{
				if (_coroutine._done) continue;
				if (Dead(_coroutine._owner))
				{
					_coroutine._done = true;
				}
				else if (_coroutine._wait is WaitForSeconds _seconds ? Time.time >= _coroutine._until :
					_coroutine._wait is Coroutine _inner ? _inner._done : _coroutine._frame < _frame)
				{
					Resume(_coroutine);
				}
			}
			_coroutines.RemoveAll(_c => _c._done);
			_pressed.Clear();
			if (_sceneLoading != null) Load();
			foreach ((Object, float) _destroy in _destroys.Where(_d => _d.Item2 <= Time.time).ToList())
			{
				_destroys.Remove(_destroy);
				if (_destroy.Item1 is GameObject _object) Kill(_object);
				else if (_destroy.Item1 is Component _component && !Object.Dead(_component)) Detach(_component);
				else if (!Object.Dead(_destroy.Item1)) _destroy.Item1._destroyed = true;
			}
			_objects.RemoveAll(_o => _o._destroyed);
		}

		private static void Load()
		{
			foreach (GameObject _object in _objects.Where(_o => _o.transform.parent == null && !_o._kept).ToList()) Kill(_object);
			_objects.RemoveAll(_o => _o._destroyed);
			List<GameObject> _kept = _objects.ToList();
			SceneManager._active = new Scene { name = _sceneLoading };
			_sceneLoading = null;
			_loading = true;
			_builders[SceneManager._active.name]();
			_loading = false;
			foreach (GameObject _object in _objects.ToList()) Wake(_object);
			foreach (Component _component in _kept.SelectMany(_o => _o._components).ToList())
			{
				Send(_component, "OnLevelWasLoaded", _sceneNames.IndexOf(SceneManager._active.name));
			}
		}

		// The components of the active objects, made anew after each change
		internal static List<Component> ActiveComponents()
		{
			return _activeComponents ??= _objects.Where(_o => !_o._destroyed && _o.activeInHierarchy).SelectMany(_o => _o._components).ToList();
		}

		internal static void Changed()
		{
			_activeComponents = null;
		}

		private static bool Dead(MonoBehaviour _behaviour)
		{
			return !_behaviour || !_behaviour.gameObject.activeInHierarchy;
		}

		private static void ForEach(Func<MonoBehaviour, bool> _filter, Action<MonoBehaviour> _action)
		{
			foreach (MonoBehaviour _behaviour in ActiveComponents().OfType<MonoBehaviour>())
			{
				if (!Dead(_behaviour) && _behaviour._awoken && _behaviour.enabled && _filter(_behaviour)) _action(_behaviour);
			}
		}

		// Calls the method of that name, public or private, if the component has one
		internal static void Send(Component _component, string _message, params object[] _arguments)
		{
			Type _type = _component.GetType();
			if (!_methods.TryGetValue((_type, _message), out MethodInfo _method))
			{
				for (Type _t = _type; _t != null && _method == null; _t = _t.BaseType)
				{
					_method = _t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(_m => _m.Name == _message && _m.GetParameters().Length == _arguments.Length);
				}
				_methods[(_type, _message)] = _method;
			}
			try
			{
				_method?.Invoke(_component, _arguments);
			}
			catch (TargetInvocationException _exception)
			{
				Error(_exception.InnerException);
			}
		}

		private static void Error(Exception _exception)
		{
			Errors++;
			Console.Error.WriteLine("error: " + _exception);
		}

		internal static Component Attach(GameObject _object, Type _type, bool _wake)
		{
			Component _component = (Component)Activator.CreateInstance(_type, true);
			_component._gameObject = _object;
			_component.name = _object.name;
			_object._components.Add(_component);
			Changed();
			if (_wake) Wake(_component);
			return _component;
		}

		private static void Detach(Component _component)
		{
			_component._destroyed = true;
			_component.gameObject._components.Remove(_component);
			Changed();
		}

		// Awake once the object is active, then OnEnable
		private static void Wake(Component _component)
		{
			if (_loading || _component._awoken || !_component.gameObject.activeInHierarchy) return;
			_component._awoken = true;
			Send(_component, "Awake");
			if (_component is Behaviour _behaviour && _behaviour.enabled) Send(_component, "OnEnable");
		}

		private static void Wake(GameObject _object)
		{
			foreach (Component _component in _object._components.ToList()) Wake(_component);
		}

		private static void Kill(GameObject _object)
		{
			foreach (GameObject _child in _object.transform.Tree())
			{
				_child._destroyed = true;
				_child._components.Where(_c => _c._awoken).ToList().ForEach(_c => Send(_c, "OnDestroy"));
				_child._components.ForEach(_c => _c._destroyed = true);
			}
			_object.transform.parent = null;
			Changed();
		}

		internal static void SetActive(GameObject _object, bool _value)
		{
			List<GameObject> _tree = _object.transform.Tree().Where(_o => _o.activeInHierarchy).ToList();
			_object._active = _value;
			Changed();
			if (_value) _tree = _object.transform.Tree().Where(_o => _o.activeInHierarchy).Except(_tree).ToList();
			else _tree.RemoveAll(_o => _o.activeInHierarchy);
			foreach (Component _component in _tree.SelectMany(_o => _o._components).ToList())
			{
				if (!_component._awoken) Wake(_component);
				else if (_component is Behaviour _behaviour && _behaviour.enabled) Send(_component, _value ? "OnEnable" : "OnDisable");
			}
		}

		// Instantiate: copies the object with its children and components; references into the copied
		// hierarchy point at the copy
		internal static GameObject Copy(GameObject _original, Vector3 _position, Quaternion _rotation)
		{
			Dictionary<Object, Object> _map = new Dictionary<Object, Object>();
			foreach (GameObject _object in _original.transform.Tree())
			{
				// Every copied object gets "(Clone)" appended here. Unity appends it only to the
				// root of the copy and keeps the children's names.
				GameObject _copy = new GameObject(_object.name + "(Clone)") { tag = _object.tag, layer = _object.layer, _active = _object._active };
				_map[_object] = _copy;
				_map[_object.transform] = _copy.transform;
				foreach (Component _component in _object._components.Skip(1)) _map[_component] = Attach(_copy, _component.GetType(), false);
				Transform _parent = _object.transform.parent;
				if (_object != _original) _copy.transform.parent = (Transform)_map[_parent];
				_copy.transform._localPosition = _object.transform._localPosition;
				_copy.transform._localRotation = _object.transform._localRotation;
			}
			foreach (KeyValuePair<Object, Object> _pair in _map.Where(_p => _p.Key is Component).ToList())
			{
				for (Type _type = _pair.Key.GetType(); _type != typeof(Component); _type = _type.BaseType)
				{
					foreach (FieldInfo _field in _type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						// Unity copies only serialized fields, so a copy's private fields start
						// from their defaults. Here every field of the game's own components is
						// copied, private ones too. A list or any other collection that is not an
						// array is shared with the original rather than copied.
						if (_type.Assembly != typeof(Object).Assembly || _field.IsPublic || _field.Name == "_enabled")
						{
							_field.SetValue(_pair.Value, Remap(_field.GetValue(_pair.Key), _map));
						}
					}
				}
			}
			GameObject _root = (GameObject)_map[_original];
			_root.transform.position = _position;
			_root.transform.rotation = _rotation;
			_root.transform.Tree().ToList().ForEach(Wake);
			return _root;
		}

		private static object Remap(object _value, Dictionary<Object, Object> _map)
		{
			if (_value is Object _object && _map.TryGetValue(_object, out Object _copy)) return _copy;
			if (_value is Object[] _array)
			{
				Array _copies = Array.CreateInstance(_array.GetType().GetElementType(), _array.Length);
				for (int i = 0; i < _array.Length; i++) _copies.SetValue(Remap(_array[i], _map), i);
				return _copies;
			}
			return _value;
		}

		// Runs to the first yield at once
		internal static Coroutine StartCoroutine(MonoBehaviour _owner, IEnumerator _routine)
		{
			Coroutine _coroutine = new Coroutine { _owner = _owner, _routine = _routine };
			_coroutines.Add(_coroutine);
			Resume(_coroutine);
			return _coroutine;
		}

		private static void Resume(Coroutine _coroutine)
		{
			bool _running = false;
			try
			{
				_running = _coroutine._routine.MoveNext();
			}
			catch (Exception _exception)
			{
				Error(_exception);
			}
			if (_running)
			{
				_coroutine._wait = _coroutine._routine.Current;
				_coroutine._frame = _frame;
				if (_coroutine._wait is WaitForSeconds _seconds) _coroutine._until = Time.time + _seconds._seconds;
				return;
			}
			_coroutine._done = true;
			// Those that wait for it go on at once
			foreach (Coroutine _waiting in _coroutines.Where(_c => !_c._done && _c._wait == _coroutine && !Dead(_c._owner)).ToList()) Resume(_waiting);
		}
	}

	public class YieldInstruction
	{
	}

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal object _wait;
		internal float _until;
		internal int _frame;
		internal bool _done;
	}

	public class WaitForSeconds : YieldInstruction
	{
		internal float _seconds;

		public WaitForSeconds(float _time)
		{
			_seconds = _time;
		}
	}
}
