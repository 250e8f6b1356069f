// Stand-in for UnityEngine's built-in components: Camera (orthographic screen/world mapping),
// Physics.Raycast against BoxColliders (a hit gives its collider), renderers and audio as plain
// holders of what the code sets (a line keeps its points, not its colours), particles and animators
// that take their calls and keep nothing, blank textures and sprites; WWWForm holds its fields.
// Unity is a host engine and is not rebuilt; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float depth;

		public static Camera[] allCameras
		{
			get
			{
				List<Camera> list = new List<Camera>();
				foreach ( Object o in FindObjectsOfType( typeof( Camera ) ) )
					if ( ((Camera)o).enabled )
						list.Add( (Camera)o );
				list.Sort( ( a, b ) => a.depth.CompareTo( b.depth ) );
				return list.ToArray();
			}
		}

		float unit { get { return 2f * orthographicSize / Screen.height; } }

		// The screen point's z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint( Vector3 p )
		{
			Vector3 offset = new Vector3( (p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z );
			return transform.position + transform.rotation * offset;
		}

		public Vector3 WorldToScreenPoint( Vector3 p )
		{
			Vector3 offset = transform.rotation.inverse * (p - transform.position);
			return new Vector3( offset.x / unit + Screen.width / 2f, offset.y / unit + Screen.height / 2f, offset.z );
		}

		public Ray ScreenPointToRay( Vector3 p )
		{
			return new Ray( ScreenToWorldPoint( new Vector3( p.x, p.y, 0 ) ), transform.rotation * Vector3.forward );
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray( Vector3 origin, Vector3 direction )
		{
			this.origin = origin;
			this.direction = direction / direction.magnitude;
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
	}

	public static class Physics
	{
		// The nearest enabled BoxCollider of an active object that the ray passes through.
		public static bool Raycast( Vector3 origin, Vector3 direction, out RaycastHit hit )
		{
			hit = new RaycastHit();
			float best = float.MaxValue;
			Vector3 dir = direction / direction.magnitude;
			foreach ( Object o in Object.FindObjectsOfType( typeof( BoxCollider ) ) )
			{
				BoxCollider box = (BoxCollider)o;
				Vector3 scale = box.transform.lossyScale;
				if ( !box.enabled || scale.x == 0 || scale.y == 0 ) // scaled to nothing: no face to hit
					continue;
				Vector3 p = box.transform.InverseTransformPoint( origin ) - box.center;
				Vector3 d = box.transform.InverseTransformDirection( dir );
				float near = float.MinValue, far = float.MaxValue;
				if ( !slab( p.x, d.x, box.size.x / 2, ref near, ref far ) || !slab( p.y, d.y, box.size.y / 2, ref near, ref far ) || !slab( p.z, d.z, box.size.z / 2, ref near, ref far ) )
					continue;
				if ( far < 0 )
					continue;
				Vector3 local = p + d * Math.Max( near, 0 ) + box.center;
				Vector3 world = box.transform.TransformPoint( local );
				float distance = Vector3.Distance( origin, world );
				if ( distance < best )
				{
					best = distance;
					hit = new RaycastHit() { collider = box };
				}
			}
			return hit.collider != null;
		}

		public static bool Raycast( Ray ray, out RaycastHit hit )
		{
			return Raycast( ray.origin, ray.direction, out hit );
		}

		static bool slab( float p, float d, float half, ref float near, ref float far )
		{
			if ( Math.Abs( d ) < 1e-9 )
				return p >= -half && p <= half;
			float t1 = (-half - p) / d, t2 = (half - p) / d;
			near = Math.Max( near, Math.Min( t1, t2 ) );
			far = Math.Min( far, Math.Max( t1, t2 ) );
			return near <= far;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class Texture2D : Object
	{
		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D( int width, int height )
		{
			this.width = width;
			this.height = height;
		}

		// The renderer is not rebuilt: the screen reads as blank pixels.
		public void ReadPixels( Rect source, int destX, int destY ) { }
		public void Apply() { }

		// Art is a blank placeholder: one white pixel as a PNG.
		public byte[] EncodeToPNG()
		{
			return Convert.FromBase64String( "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGP4DwQACfsD/fteaysAAAAASUVORK5CYII=" );
		}
	}

	public struct Bounds
	{
		public Vector3 size;
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public float pixelsPerUnit { get; private set; }

		// The sprite's size in world units.
		public Bounds bounds { get { return new Bounds() { size = new Vector3( rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0 ) }; } }

		public static Sprite Create( Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f )
		{
			return new Sprite() { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture.name };
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		public readonly Dictionary<int, Vector3> positions = new Dictionary<int, Vector3>();

		public void SetPosition( int index, Vector3 position ) { positions[ index ] = position; }
		public void SetColors( Color start, Color end ) { }
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool playOnAwake = true;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			Debug.Log( "[Audio] play " + (clip != null ? clip.name : name) );
		}

		public void Stop() { isPlaying = false; }
	}

	public class ParticleSystem : Component
	{
		public void Play() { }
		public void Stop() { }
	}

	public class Animation : Behaviour
	{
	}

	public class Animator : Behaviour
	{
		public void Play( string stateName ) { }
	}

	public class WWWForm
	{
		internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();
		internal readonly Dictionary<string, byte[]> data = new Dictionary<string, byte[]>();

		public void AddField( string fieldName, string value ) { fields[ fieldName ] = value; }
		public void AddBinaryData( string fieldName, byte[] contents, string fileName ) { data[ fieldName ] = contents; }
	}
}
