// Stand-in for the Unity engine, not the engine: time, saved values, input, scenes, and the screen and
// speaker, which print what they are asked to show or play.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time, deltaTime, timeScale = 1, realtimeSinceStartup;
		public const float fixedDeltaTime = Engine._frameTime;
	}

	// Kept in a plain key=value file
	public static class PlayerPrefs
	{
		private static string _path;
		private static Dictionary<string, int> _values = new Dictionary<string, int>();

		internal static void Load(string _file)
		{
			_path = _file;
			_values = File.Exists(_path) ? File.ReadAllLines(_path).Select(_l => _l.Split('=')).ToDictionary(_p => _p[0], _p => int.Parse(_p[1])) : new Dictionary<string, int>();
		}

		public static int GetInt(string _key, int _default = 0)
		{
			return _values.TryGetValue(_key, out int _value) ? _value : _default;
		}

		public static void SetInt(string _key, int _value)
		{
			_values[_key] = _value;
			// Each SetInt rewrites the whole file, whereas Unity holds PlayerPrefs in memory until
			// PlayerPrefs.Save or quit.
			File.WriteAllLines(_path, _values.Select(_p => _p.Key + "=" + _p.Value));
		}

		public static void DeleteAll()
		{
			_values.Clear();
			File.Delete(_path);
		}
	}

	public static class Input
	{
		public static bool GetButtonDown(string _button)
		{
			return Engine._pressed.Contains(_button);
		}
	}

	public static class Debug
	{
		public static void Log(object _message)
		{
			Console.WriteLine(_message);
		}
	}

	public static class Application
	{
		public static void OpenURL(string _url)
		{
			Console.WriteLine("open " + _url);
		}

		public static void Quit()
		{
			Console.WriteLine("quit");
			Engine.QuitRequested = true;
		}
	}

	public class HideInInspectorAttribute : Attribute
	{
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;

		public void Play()
		{
			Console.WriteLine("play " + clip?.name);
		}

		public void Stop()
		{
			Console.WriteLine("stop " + clip?.name);
		}
	}

	public class Animator : Behaviour
	{
		public float speed = 1;
		internal string _state;

		/// <summary>
		/// Layer and time are ignored here and only the state name is kept, whereas Unity starts
		/// that state on that layer at that normalized time.
		/// </summary>
		public void Play(string _state, int _layer, float _time)
		{
			this._state = _state;
		}
	}

	public class Light : Behaviour
	{
	}

	public class Camera : Behaviour
	{
	}

	public class Mesh : Object
	{
		public Vector3[] vertices, normals;
		public Vector2[] uv;
		public int[] triangles;
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
	}

	public static class SceneManager
	{
		internal static Scene _active;

		// At the end of the frame, with the builder that the host registered under that name
		public static void LoadScene(string _name)
		{
			Engine._sceneLoading = _name;
		}

		public static Scene GetActiveScene()
		{
			return _active;
		}
	}
}
