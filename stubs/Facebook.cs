// Stand-in for the Facebook SDK: Facebook.MiniJSON.Json does real JSON through System.Text.Json
// (objects as Dictionary<string, object>, arrays as List<object>, whole numbers as long, other
// numbers as double), and FBResult carries an answer's text and error. FB, the sign-in and post
// calls, is a sign-in service, not rebuilt: it answers on the next frame, signs in whoever asks,
// and records each post in FB.posts (requests and reads are logged). A test may make the next
// call end cancelled ({"cancelled":true}) or failed (an error).
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.MiniJSON
{
	public static class Json
	{
		public static object Deserialize( string json )
		{
			if ( json == null )
				return null;
			try
			{
				using ( JsonDocument doc = JsonDocument.Parse( json ) )
					return read( doc.RootElement );
			}
			catch ( JsonException )
			{
				return null;
			}
		}

		static object read( JsonElement e )
		{
			switch ( e.ValueKind )
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dic = new Dictionary<string, object>();
					foreach ( JsonProperty p in e.EnumerateObject() )
						dic[ p.Name ] = read( p.Value );
					return dic;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach ( JsonElement item in e.EnumerateArray() )
						list.Add( read( item ) );
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					if ( e.TryGetInt64( out l ) )
						return l;
					return e.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		public static string Serialize( object obj )
		{
			return JsonSerializer.Serialize( obj );
		}
	}
}

public class FBResult
{
	public string Text { get; private set; }
	public string Error { get; private set; }

	public FBResult( string text, string error = null )
	{
		Text = text;
		Error = error;
	}
}

namespace Facebook
{
	public enum HttpMethod
	{
		GET,
		POST,
	}
}

public delegate void InitDelegate();
public delegate void HideUnityDelegate( bool isGameShown );
public delegate void FacebookDelegate( FBResult result );

public sealed class FB
{
	// A post the service took: where, its message and the uploaded image.
	public class Post
	{
		public string query;
		public string message;
		public byte[] image;
	}

	public static bool IsLoggedIn { get; private set; }

	public static void Init( InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null )
	{
		Engine.post( () => onInitComplete() );
	}

	public static void Login( string scope = "", FacebookDelegate callback = null )
	{
		Debug.Log( "[Facebook] login " + scope );
		answer( callback, "{\"is_logged_in\":true}", () => IsLoggedIn = true );
	}

	public static void Logout()
	{
		IsLoggedIn = false;
	}

	public static void AppRequest( string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null )
	{
		Debug.Log( "[Facebook] app request " + message );
		answer( callback, "{\"request\":\"1\"}", null );
	}

	public static void Feed( string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, FacebookDelegate callback = null )
	{
		post( "me/feed", null, link, null, callback );
	}

	public static void API( string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null )
	{
		if ( method == Facebook.HttpMethod.GET )
		{
			Debug.Log( "[Facebook] read " + query );
			answer( callback, "{}", null );
			return;
		}
		string message = null, link = null;
		if ( formData != null )
		{
			formData.TryGetValue( "message", out message );
			formData.TryGetValue( "link", out link );
		}
		post( query, message, link, null, callback );
	}

	public static void API( string query, Facebook.HttpMethod method, FacebookDelegate callback, WWWForm formData )
	{
		string message, link;
		formData.fields.TryGetValue( "message", out message );
		formData.fields.TryGetValue( "link", out link );
		byte[] image = null;
		foreach ( byte[] bytes in formData.data.Values )
			image = bytes;
		post( query, message, link, image, callback );
	}

	// The stand-in's own members, for the tests.
	public static readonly List<Post> posts = new List<Post>();
	public static bool cancelNext;
	public static bool failNext;

	public static void reset()
	{
		IsLoggedIn = false;
		posts.Clear();
		cancelNext = false;
		failNext = false;
	}

	static void post( string query, string message, string link, byte[] image, FacebookDelegate callback )
	{
		answer( callback, "{\"id\":\"" + ( posts.Count + 1 ) + "\"}", () =>
		{
			Debug.Log( "[Facebook] post to " + query + ": " + message + " " + link + ( image != null ? " (" + image.Length + " bytes)" : "" ) );
			posts.Add( new Post() { query = query, message = message, image = image } );
		} );
	}

	// Answers on the next frame: failed or cancelled if a test asked, else done.
	static void answer( FacebookDelegate callback, string text, System.Action done )
	{
		bool fail = failNext, cancel = cancelNext;
		failNext = false;
		cancelNext = false;
		Engine.post( () =>
		{
			FBResult result;
			if ( fail )
				result = new FBResult( null, "failed" );
			else if ( cancel )
				result = new FBResult( "{\"cancelled\":true}" );
			else
			{
				result = new FBResult( text );
				if ( done != null )
					done();
			}
			if ( callback != null )
				callback( result );
		} );
	}
}
