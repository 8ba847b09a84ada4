// Stand-in for the Unity engine, not the engine: the vector, rotation, colour and number helpers
// that the game calls.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;
		public static readonly Vector2 zero = new Vector2(0, 0);

		public Vector2(float _x, float _y)
		{
			x = _x;
			y = _y;
		}

		public static float Distance(Vector2 _a, Vector2 _b)
		{
			return new Vector3(_a.x - _b.x, _a.y - _b.y, 0).magnitude;
		}
	}

	/// <summary>
	/// Unity's Vector3 defines == and != as approximate comparisons. This stub declares neither, so
	/// two vectors compare only through the default Equals, field by field and exactly.
	/// </summary>
	public struct Vector3
	{
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3(0, 0, 0), one = new Vector3(1, 1, 1);
		public static readonly Vector3 up = new Vector3(0, 1, 0), right = new Vector3(1, 0, 0), forward = new Vector3(0, 0, 1);

		public Vector3(float _x, float _y, float _z)
		{
			x = _x;
			y = _y;
			z = _z;
		}

		public float this[int _index]
		{
			// Here any index other than 0 or 1 gives z, whereas Unity's Vector3 indexer throws
			// IndexOutOfRangeException for an index outside 0 to 2.
			get { return _index == 0 ? x : _index == 1 ? y : z; }
		}

		public float magnitude
		{
			get { return Mathf.Sqrt(Dot(this, this)); }
		}

		public Vector3 normalized
		{
			get { return magnitude > 1e-5f ? this / magnitude : zero; }
		}

		public static Vector3 operator +(Vector3 _a, Vector3 _b) { return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }
		public static Vector3 operator -(Vector3 _a, Vector3 _b) { return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }
		public static Vector3 operator -(Vector3 _a) { return new Vector3(-_a.x, -_a.y, -_a.z); }
		public static Vector3 operator *(Vector3 _a, float _f) { return new Vector3(_a.x * _f, _a.y * _f, _a.z * _f); }
		public static Vector3 operator *(float _f, Vector3 _a) { return _a * _f; }
		public static Vector3 operator /(Vector3 _a, float _f) { return _a * (1 / _f); }

		public static float Dot(Vector3 _a, Vector3 _b)
		{
			return _a.x * _b.x + _a.y * _b.y + _a.z * _b.z;
		}

		public static Vector3 Cross(Vector3 _a, Vector3 _b)
		{
			return new Vector3(_a.y * _b.z - _a.z * _b.y, _a.z * _b.x - _a.x * _b.z, _a.x * _b.y - _a.y * _b.x);
		}

		public static Vector3 Scale(Vector3 _a, Vector3 _b)
		{
			return new Vector3(_a.x * _b.x, _a.y * _b.y, _a.z * _b.z);
		}

		public static float Distance(Vector3 _a, Vector3 _b)
		{
			return (_a - _b).magnitude;
		}

		public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t)
		{
			return _a + (_b - _a) * Mathf.Clamp01(_t);
		}

		public static Vector3 MoveTowards(Vector3 _current, Vector3 _target, float _maxDelta)
		{
			Vector3 _offset = _target - _current;
			return _offset.magnitude <= _maxDelta ? _target : _current + _offset.normalized * _maxDelta;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	/// <summary>
	/// Unity's Quaternion defines == as a dot-product test close to 1. This stub has no ==
	/// operator, and Equals is the default exact field comparison.
	/// </summary>
	public struct Quaternion
	{
		public float x, y, z, w;
		public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);

		public Quaternion(float _x, float _y, float _z, float _w)
		{
			x = _x;
			y = _y;
			z = _z;
			w = _w;
		}

		public static Quaternion operator *(Quaternion _a, Quaternion _b)
		{
			return new Quaternion(
				_a.w * _b.x + _a.x * _b.w + _a.y * _b.z - _a.z * _b.y,
				_a.w * _b.y - _a.x * _b.z + _a.y * _b.w + _a.z * _b.x,
				_a.w * _b.z + _a.x * _b.y - _a.y * _b.x + _a.z * _b.w,
				_a.w * _b.w - _a.x * _b.x - _a.y * _b.y - _a.z * _b.z);
		}

		public static Vector3 operator *(Quaternion _q, Vector3 _v)
		{
			if (_q.x == 0 && _q.y == 0 && _q.z == 0) return _v;
			Vector3 _u = new Vector3(_q.x, _q.y, _q.z);
			Vector3 _t = 2 * Vector3.Cross(_u, _v);
			return _v + _q.w * _t + Vector3.Cross(_u, _t);
		}

		public static Quaternion Inverse(Quaternion _q)
		{
			return new Quaternion(-_q.x, -_q.y, -_q.z, _q.w);
		}

		// Turns about z, then x, then y
		public static Quaternion Euler(Vector3 _eulers)
		{
			return Axis(Vector3.up, _eulers.y) * Axis(Vector3.right, _eulers.x) * Axis(Vector3.forward, _eulers.z);
		}

		private static Quaternion Axis(Vector3 _axis, float _degrees)
		{
			float _half = _degrees * Mathf.Deg2Rad / 2;
			Vector3 _v = _axis * Mathf.Sin(_half);
			return new Quaternion(_v.x, _v.y, _v.z, Mathf.Cos(_half));
		}

		public static Quaternion Lerp(Quaternion _a, Quaternion _b, float _t)
		{
			_t = Mathf.Clamp01(_t);
			float _sign = _a.x * _b.x + _a.y * _b.y + _a.z * _b.z + _a.w * _b.w < 0 ? -1 : 1;
			Quaternion _q = new Quaternion(_a.x + (_sign * _b.x - _a.x) * _t, _a.y + (_sign * _b.y - _a.y) * _t, _a.z + (_sign * _b.z - _a.z) * _t, _a.w + (_sign * _b.w - _a.w) * _t);
			float _length = Mathf.Sqrt(_q.x * _q.x + _q.y * _q.y + _q.z * _q.z + _q.w * _q.w);
			return new Quaternion(_q.x / _length, _q.y / _length, _q.z / _length, _q.w / _length);
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public static readonly Color red = new Color(1, 0, 0), yellow = new Color(1, 0.92f, 0.016f), green = new Color(0, 1, 0), white = new Color(1, 1, 1);

		public Color(float _r, float _g, float _b, float _a = 1)
		{
			r = _r;
			g = _g;
			b = _b;
			a = _a;
		}

		public static Color Lerp(Color _from, Color _to, float _t)
		{
			_t = Mathf.Clamp01(_t);
			return new Color(_from.r + (_to.r - _from.r) * _t, _from.g + (_to.g - _from.g) * _t, _from.b + (_to.b - _from.b) * _t, _from.a + (_to.a - _from.a) * _t);
		}
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity, Deg2Rad = MathF.PI / 180;

		public static float Abs(float _f) { return Math.Abs(_f); }
		public static float Sqrt(float _f) { return MathF.Sqrt(_f); }
		public static float Sin(float _f) { return MathF.Sin(_f); }
		public static float Cos(float _f) { return MathF.Cos(_f); }
		public static float Round(float _f) { return MathF.Round(_f); }
		public static float Min(float _a, float _b) { return Math.Min(_a, _b); }
		public static int Min(int _a, int _b) { return Math.Min(_a, _b); }
		public static float Max(float _a, float _b) { return Math.Max(_a, _b); }
		public static int Max(int _a, int _b) { return Math.Max(_a, _b); }
		public static float Clamp01(float _f) { return Math.Clamp(_f, 0, 1); }

		public static float Lerp(float _a, float _b, float _t)
		{
			return _a + (_b - _a) * Clamp01(_t);
		}

		public static float MoveTowards(float _current, float _target, float _maxDelta)
		{
			return Math.Abs(_target - _current) <= _maxDelta ? _target : _current + Math.Sign(_target - _current) * _maxDelta;
		}
	}

	// Seeded, so that a run is repeatable
	public static class Random
	{
		private static System.Random _random = new System.Random(0);

		public static void InitState(int _seed)
		{
			_random = new System.Random(_seed);
		}

		// Upper bound excluded
		public static int Range(int _min, int _max)
		{
			return _max > _min ? _random.Next(_min, _max) : _min;
		}

		// Both bounds included
		public static float Range(float _min, float _max)
		{
			return _min + (_max - _min) * (float)_random.NextDouble();
		}
	}
}
