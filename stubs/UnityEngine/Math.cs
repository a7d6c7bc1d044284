// Stand-in for the Unity engine: vectors, rotations, math helpers, gravity, colours and the log.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }

		public static Vector3 zero
		{
			get { return new Vector3(0f, 0f, 0f); }
		}

		public float magnitude
		{
			get { return (float)Math.Sqrt(Dot(this, this)); }
		}

		/// <summary>
		/// A zero vector stays zero.
		/// </summary>
		public Vector3 normalized
		{
			get
			{
				float length = magnitude;
				return length > 1e-5f ? this / length : zero;
			}
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		/// <summary>
		/// Equal when the difference is too small to matter, as in Unity.
		/// </summary>
		public static bool operator ==(Vector3 a, Vector3 b) { return Dot(a - b, a - b) < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object other) { return other is Vector3 && this == (Vector3)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode(); }

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		/// <summary>
		/// The angle between the two, in degrees; 0 when either is zero.
		/// </summary>
		public static float Angle(Vector3 from, Vector3 to)
		{
			float cos = Mathf.Clamp(Dot(from.normalized, to.normalized), -1f, 1f);
			return (float)(Math.Acos(cos) * 180.0 / Math.PI);
		}

		public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal)
		{
			float squared = Dot(planeNormal, planeNormal);
			if (squared < 1e-10f)
				return vector;
			return vector - planeNormal * (Dot(vector, planeNormal) / squared);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * Mathf.Clamp01(t);
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			Vector3 unit = axis.normalized;
			double half = angle * Math.PI / 360.0;
			float sin = (float)Math.Sin(half);
			return new Quaternion { x = unit.x * sin, y = unit.y * sin, z = unit.z * sin, w = (float)Math.Cos(half) };
		}

		/// <summary>
		/// Rotates the vector: v + 2w(q x v) + 2q x (q x v).
		/// </summary>
		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			Vector3 axis = new Vector3(rotation.x, rotation.y, rotation.z);
			Vector3 t = Vector3.Cross(axis, point) * 2f;
			return point + t * rotation.w + Vector3.Cross(axis, t);
		}
	}

	public static class Mathf
	{
		public static float Abs(float value) { return Math.Abs(value); }
		public static float Min(float a, float b) { return Math.Min(a, b); }
		public static int Min(int a, int b) { return Math.Min(a, b); }
		public static float Max(float a, float b) { return Math.Max(a, b); }
		public static int Max(int a, int b) { return Math.Max(a, b); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
		public static int Clamp(int value, int min, int max) { return value < min ? min : (value > max ? max : value); }
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static int CeilToInt(float value) { return (int)Math.Ceiling(value); }
		public static int FloorToInt(float value) { return (int)Math.Floor(value); }
		public static float Sqrt(float value) { return (float)Math.Sqrt(value); }

		public static bool Approximately(float a, float b)
		{
			return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
	}

	/// <summary>
	/// Unlike Unity's Color, this one has no alpha; Unity's red and green have alpha 1.
	/// </summary>
	public struct Color
	{
		public float r;
		public float g;
		public float b;

		public static Color red { get { return new Color { r = 1f }; } }
		public static Color green { get { return new Color { g = 1f }; } }
	}

	public static class Debug
	{
		public static void LogWarning(object message)
		{
			// Writes to standard error; Unity sends warnings to its console and log.
			Console.Error.WriteLine(message);
		}

		/// <summary>
		/// Nothing is rendered here, so nothing is drawn.
		/// </summary>
		public static void DrawRay(Vector3 start, Vector3 direction, Color color, float duration)
		{
		}
	}
}
