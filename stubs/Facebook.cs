// Stand-in for the Facebook SDK: Facebook.MiniJSON.Json does real JSON through System.Text.Json
// (objects as Dictionary<string, object>, arrays as List<object>, whole numbers as long, other
// numbers as double), and FBResult carries an answer's text and error.
using System.Collections.Generic;
using System.Text.Json;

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
