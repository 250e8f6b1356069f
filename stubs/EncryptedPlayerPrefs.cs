// Stand-in for EncryptedPlayerPrefs (a third-party script): keeps values in PlayerPrefs encrypted
// with AES under one of the keys the app sets (EncryptedPlayerPrefs.keys), with the key's index and
// a check value beside it. A value whose check fails, or that was saved under other keys, reads as
// the default.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class EncryptedPlayerPrefs
{
	public static string[] keys;

	static byte[] secret( int index )
	{
		return SHA256.HashData( Encoding.UTF8.GetBytes( keys[ index ] ) );
	}

	static string check( int index, string name, string cipher )
	{
		return Convert.ToBase64String( HMACSHA256.HashData( secret( index ), Encoding.UTF8.GetBytes( name + ":" + cipher ) ) );
	}

	public static void SetString( string key, string value )
	{
		int index = UnityEngine.Random.Range( 0, keys.Length );
		using ( Aes aes = Aes.Create() )
		{
			aes.Key = secret( index );
			byte[] iv = aes.IV;
			byte[] data = aes.EncryptCbc( Encoding.UTF8.GetBytes( value ), iv );
			string cipher = Convert.ToBase64String( iv ) + ":" + Convert.ToBase64String( data );
			PlayerPrefs.SetString( key, cipher );
			PlayerPrefs.SetInt( key + "_used_key", index );
			PlayerPrefs.SetString( key + "_encryption_check", check( index, key, cipher ) );
		}
	}

	public static string GetString( string key, string defaultValue = "" )
	{
		if ( !PlayerPrefs.HasKey( key ) )
			return defaultValue;
		string cipher = PlayerPrefs.GetString( key );
		int index = PlayerPrefs.GetInt( key + "_used_key", -1 );
		if ( index < 0 || index >= keys.Length || PlayerPrefs.GetString( key + "_encryption_check" ) != check( index, key, cipher ) )
			return defaultValue;
		string[] parts = cipher.Split( ':' );
		using ( Aes aes = Aes.Create() )
		{
			aes.Key = secret( index );
			return Encoding.UTF8.GetString( aes.DecryptCbc( Convert.FromBase64String( parts[ 1 ] ), Convert.FromBase64String( parts[ 0 ] ) ) );
		}
	}

	public static void SetInt( string key, int value ) { SetString( key, value.ToString() ); }

	public static int GetInt( string key, int defaultValue = 0 )
	{
		int value;
		return int.TryParse( GetString( key, null ), out value ) ? value : defaultValue;
	}
}
