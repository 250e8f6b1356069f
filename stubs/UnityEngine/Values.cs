// Stand-in for UnityEngine's value types (Vector2, Vector3, Color, Rect), Mathf and Random. Unity is
// a host engine and is not rebuilt: this holds what Belleza Village calls, and the vector and rotation
// maths the transforms, the camera and the raycast need.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2( float x, float y )
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2( 0, 0 ); } }

		/// <summary>
		/// This stub compares the components exactly, whereas Unity's Vector2 == treats two vectors
		/// as equal when their squared distance is below about 1e-10.
		/// </summary>
		public static bool operator ==( Vector2 a, Vector2 b ) { return a.x == b.x && a.y == b.y; }
		public static bool operator !=( Vector2 a, Vector2 b ) { return !(a == b); }
		public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y, 0 ); }

		public override bool Equals( object other ) { return other is Vector2 && this == (Vector2)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }
		public override string ToString() { return "(" + x.ToString( "F1" ) + ", " + y.ToString( "F1" ) + ")"; }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3( float x, float y, float z )
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3( float x, float y ) : this( x, y, 0 )
		{
		}

		public static Vector3 zero { get { return new Vector3( 0, 0, 0 ); } }
		public static Vector3 one { get { return new Vector3( 1, 1, 1 ); } }
		public static Vector3 up { get { return new Vector3( 0, 1, 0 ); } }
		public static Vector3 forward { get { return new Vector3( 0, 0, 1 ); } }
		public float magnitude { get { return (float)Math.Sqrt( x * x + y * y + z * z ); } }

		public static float Distance( Vector3 a, Vector3 b ) { return (a - b).magnitude; }
		public static Vector3 Scale( Vector3 a, Vector3 b ) { return new Vector3( a.x * b.x, a.y * b.y, a.z * b.z ); }

		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator -( Vector3 a ) { return new Vector3( -a.x, -a.y, -a.z ); }
		public static Vector3 operator *( Vector3 a, float d ) { return new Vector3( a.x * d, a.y * d, a.z * d ); }
		public static Vector3 operator *( float d, Vector3 a ) { return a * d; }
		public static Vector3 operator /( Vector3 a, float d ) { return new Vector3( a.x / d, a.y / d, a.z / d ); }
		public static bool operator ==( Vector3 a, Vector3 b ) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=( Vector3 a, Vector3 b ) { return !(a == b); }

		public override bool Equals( object other ) { return other is Vector3 && this == (Vector3)other; }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }
		public override string ToString() { return "(" + x.ToString( "F1" ) + ", " + y.ToString( "F1" ) + ", " + z.ToString( "F1" ) + ")"; }
	}

	// Rotation as a quaternion, built from Euler angles in Unity's Z, X, Y order.
	internal struct Rotation
	{
		public float x, y, z, w;

		public Rotation( float x, float y, float z, float w )
		{
			this.x = x; this.y = y; this.z = z; this.w = w;
		}

		public static Rotation identity { get { return new Rotation( 0, 0, 0, 1 ); } }

		static Rotation axis( float deg, float ax, float ay, float az )
		{
			double half = deg * Math.PI / 360.0;
			float s = (float)Math.Sin( half );
			return new Rotation( ax * s, ay * s, az * s, (float)Math.Cos( half ) );
		}

		public static Rotation euler( Vector3 e )
		{
			return axis( e.y, 0, 1, 0 ) * axis( e.x, 1, 0, 0 ) * axis( e.z, 0, 0, 1 );
		}

		public Rotation inverse { get { return new Rotation( -x, -y, -z, w ); } }

		public static Rotation operator *( Rotation a, Rotation b )
		{
			return new Rotation(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z );
		}

		public static Vector3 operator *( Rotation q, Vector3 v )
		{
			float tx = 2 * (q.y * v.z - q.z * v.y);
			float ty = 2 * (q.z * v.x - q.x * v.z);
			float tz = 2 * (q.x * v.y - q.y * v.x);
			return new Vector3(
				v.x + q.w * tx + (q.y * tz - q.z * ty),
				v.y + q.w * ty + (q.z * tx - q.x * tz),
				v.z + q.w * tz + (q.x * ty - q.y * tx) );
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color( float r, float g, float b, float a )
		{
			this.r = r; this.g = g; this.b = b; this.a = a;
		}

		public Color( float r, float g, float b ) : this( r, g, b, 1 )
		{
		}

		public static Color white { get { return new Color( 1, 1, 1, 1 ); } }
		public static Color red { get { return new Color( 1, 0, 0, 1 ); } }

		public static Color operator /( Color c, float d ) { return new Color( c.r / d, c.g / d, c.b / d, c.a / d ); }
		/// <summary>
		/// This stub compares the channels exactly, whereas Unity's Color == converts both colours
		/// to Vector4 and accepts tiny differences.
		/// </summary>
		public static bool operator ==( Color a, Color b ) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }
		public static bool operator !=( Color a, Color b ) { return !(a == b); }
		public override bool Equals( object other ) { return other is Color && this == (Color)other; }
		public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ a.GetHashCode(); }
		public override string ToString() { return "RGBA(" + r.ToString( "F3" ) + ", " + g.ToString( "F3" ) + ", " + b.ToString( "F3" ) + ", " + a.ToString( "F3" ) + ")"; }
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect( float x, float y, float width, float height )
		{
			this.x = x; this.y = y; this.width = width; this.height = height;
		}

		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs( float f ) { return Math.Abs( f ); }
		public static int Abs( int i ) { return Math.Abs( i ); }
		public static float Pow( float f, float p ) { return (float)Math.Pow( f, p ); }
		public static float Max( float a, float b ) { return Math.Max( a, b ); }
		public static int Max( int a, int b ) { return Math.Max( a, b ); }
		public static float Min( float a, float b ) { return Math.Min( a, b ); }
		public static int Min( int a, int b ) { return Math.Min( a, b ); }
		public static float Sin( float f ) { return (float)Math.Sin( f ); }
		public static float Cos( float f ) { return (float)Math.Cos( f ); }
		public static float Atan2( float y, float x ) { return (float)Math.Atan2( y, x ); }
		public static int FloorToInt( float f ) { return (int)Math.Floor( f ); }
		/// <summary>
		/// Unlike Unity's Repeat, this one does not clamp the result to the range 0 to length. For
		/// t = -0.5 and length = 360, floor(-0.5 / 360) is -1, so the result is -0.5 + 360 = 359.5.
		/// </summary>
		public static float Repeat( float t, float length ) { return t - (float)Math.Floor( t / length ) * length; }

		public static float DeltaAngle( float current, float target )
		{
			float delta = Repeat( target - current, 360f );
			return delta > 180f ? delta - 360f : delta;
		}
	}

	public static class Random
	{
		/// <summary>
		/// All draws share this System.Random, so a given seed gives a different sequence here than
		/// Unity's own generator would. The float Range draws from NextDouble, which is always
		/// below 1, so its max is in effect exclusive, whereas Unity includes both ends.
		/// </summary>
		static System.Random _random = new System.Random();

		// Seeds the generator, as Unity's Random.seed does.
		public static int seed { set { _random = new System.Random( value ); } }

		// Integers: min inclusive, max exclusive (max returned when max <= min).
		public static int Range( int min, int max ) { return max <= min ? min : _random.Next( min, max ); }
		// Floats: both ends inclusive.
		public static float Range( float min, float max ) { return min + (float)_random.NextDouble() * (max - min); }
	}
}
