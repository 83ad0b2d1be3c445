// Stand-in for the Unity engine: vectors, rotations and the maths helpers the game's scripts call.
using System;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }

		public float magnitude { get { return (float) Math.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
		public void Normalize () { this = normalized; }

		public static float Distance (Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 Cross (Vector3 a, Vector3 b) {
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator - (Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return a * d; }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		// Equal when closer than 1e-5, as the engine compares positions.
		public static bool operator == (Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals (object other) { return other is Vector3 && this == (Vector3) other; }
		public override int GetHashCode () { return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2; }
		public override string ToString () { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Vector2 {
		public float x, y;
		public Vector2 (float x, float y) { this.x = x; this.y = y; }
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		static Quaternion AngleAxis (float degrees, Vector3 axis) {
			float half = degrees * Mathf.Deg2Rad / 2;
			Vector3 a = axis.normalized * (float) Math.Sin(half);
			return new Quaternion(a.x, a.y, a.z, (float) Math.Cos(half));
		}

		// Rotates about z, then x, then y.
		public static Quaternion Euler (Vector3 euler) {
			return AngleAxis(euler.y, Vector3.up) * AngleAxis(euler.x, new Vector3(1, 0, 0)) * AngleAxis(euler.z, Vector3.forward);
		}
		public static Quaternion Euler (float x, float y, float z) { return Euler(new Vector3(x, y, z)); }

		public static Quaternion LookRotation (Vector3 forward) { return LookRotation(forward, Vector3.up); }
		public static Quaternion LookRotation (Vector3 forward, Vector3 upwards) {
			Vector3 f = forward.normalized;
			if (f == Vector3.zero) return identity;
			Vector3 r = Vector3.Cross(upwards, f).normalized;
			if (r == Vector3.zero) r = Vector3.Cross(new Vector3(0, 0, -f.y), f).normalized;
			Vector3 u = Vector3.Cross(f, r);
			// The rotation whose matrix has columns r, u, f.
			float trace = r.x + u.y + f.z;
			if (trace > 0) {
				float s = (float) Math.Sqrt(trace + 1) * 2;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
			} else if (r.x > u.y && r.x > f.z) {
				float s = (float) Math.Sqrt(1 + r.x - u.y - f.z) * 2;
				return new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			} else if (u.y > f.z) {
				float s = (float) Math.Sqrt(1 + u.y - r.x - f.z) * 2;
				return new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
			} else {
				float s = (float) Math.Sqrt(1 + f.z - r.x - u.y) * 2;
				return new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
			}
		}

		// Spherical interpolation along the shorter arc; t is clamped to 0..1.
		public static Quaternion Slerp (Quaternion a, Quaternion b, float t) {
			t = Mathf.Clamp(t, 0, 1);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); dot = -dot; }
			float wa = 1 - t, wb = t;
			if (dot < 0.9995f) {
				float angle = (float) Math.Acos(dot), sin = (float) Math.Sin(angle);
				wa = (float) Math.Sin(wa * angle) / sin;
				wb = (float) Math.Sin(wb * angle) / sin;
			}
			Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
			float n = (float) Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		internal Quaternion Inverse () { return new Quaternion(-x, -y, -z, w); }

		public static Quaternion operator * (Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color (float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
	}

	public static class Mathf {
		public const float PI = (float) Math.PI;
		public const float Deg2Rad = PI / 180;
		public static float Sqrt (float f) { return (float) Math.Sqrt(f); }
		public static float Abs (float f) { return Math.Abs(f); }
		public static float Sin (float f) { return (float) Math.Sin(f); }
		public static float Cos (float f) { return (float) Math.Cos(f); }
		public static float Clamp (float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static int Min (int a, int b) { return Math.Min(a, b); }

		// Gradient noise on the integer lattice, 0.5 at lattice points, within 0..1.
		public static float PerlinNoise (float x, float y) {
			int x0 = (int) Math.Floor(x), y0 = (int) Math.Floor(y);
			float fx = x - x0, fy = y - y0;
			float u = Fade(fx), v = Fade(fy);
			float bottom = Lerp(Gradient(x0, y0, fx, fy), Gradient(x0 + 1, y0, fx - 1, fy), u);
			float top = Lerp(Gradient(x0, y0 + 1, fx, fy - 1), Gradient(x0 + 1, y0 + 1, fx - 1, fy - 1), u);
			// The result is clamped to 0..1, and its pattern comes from this hash. Values
			// therefore differ from Unity's, whose noise can also come out slightly below 0 or
			// above 1.
			return Clamp(0.5f + Lerp(bottom, top, v) * 0.7071f, 0, 1);
		}

		static float Fade (float t) { return t * t * t * (t * (t * 6 - 15) + 10); }
		static float Lerp (float a, float b, float t) { return a + (b - a) * t; }

		// The dot of the offset with a unit gradient picked by hashing the lattice point.
		static float Gradient (int ix, int iy, float dx, float dy) {
			uint h = (uint) ix * 374761393u + (uint) iy * 668265263u;
			h = (h ^ (h >> 13)) * 1274126177u;
			double angle = (h ^ (h >> 16)) / (double) uint.MaxValue * 2 * Math.PI;
			return (float) (Math.Cos(angle) * dx + Math.Sin(angle) * dy);
		}
	}

	public static class Random {
		/// <summary>
		/// The generator starts from seed 0, so every run repeats the same numbers until seed is
		/// set. Unity starts each run from a different seed and uses another algorithm, so its
		/// sequences differ even for the same seed.
		/// </summary>
		static System.Random generator = new System.Random(0);
		static int currentSeed;

		/** The host sets the seed to repeat a run. */
		public static int seed {
			get { return currentSeed; }
			set { currentSeed = value; generator = new System.Random(value); }
		}

		// Both ends can come out.
		public static float Range (float min, float max) {
			return min + (max - min) * (generator.Next(0, (1 << 24) + 1) / (float) (1 << 24));
		}

		// The max is excluded.
		public static int Range (int min, int max) { return max <= min ? min : generator.Next(min, max); }
	}

	public struct Ray {
		public Vector3 origin;
		public Vector3 direction;
		public Ray (Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}
}
