// Stand-in for the Unity engine, which is not rebuilt: the value types that the game's scripts use.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public float magnitude {
			get { return (float)Math.Sqrt(x * x + y * y); }
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) {
			return new Vector2(a.x + b.x, a.y + b.y);
		}

		public static Vector2 operator -(Vector2 a, Vector2 b) {
			return new Vector2(a.x - b.x, a.y - b.y);
		}

		public static Vector2 operator *(Vector2 a, float d) {
			return new Vector2(a.x * d, a.y * d);
		}

		public static implicit operator Vector3(Vector2 v) {
			return new Vector3(v.x, v.y, 0f);
		}

		public static implicit operator Vector2(Vector3 v) {
			return new Vector2(v.x, v.y);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public struct Color32 {
		public byte r, g, b, a;

		public Color32(byte r, byte g, byte b, byte a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	/// <summary>
	/// Only a size field here, unlike Unity's Bounds, which also keeps a center and derives size
	/// from its extents.
	/// </summary>
	public struct Bounds {
		public Vector3 size;
	}
}
