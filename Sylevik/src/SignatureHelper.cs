/*
 * SHA-1 hashing helpers that return either raw bytes or lowercase hex, plus a salted signature
 * built from two rounds of hashing.
 */
using System;
using System.Text;
using System.Security.Cryptography;

public class SignatureHelper {

	public const string PrivateSalt = "YOUR_PRIVATE_SALT";

	public static byte[] ComputeHash( byte[] data) {
		return SHA1.Create().ComputeHash( data);
	}
	public static string ComputeHashAsString( byte[] data) {
		return ConvertToHexString( ComputeHash( data));
	}
	public static byte[] ComputeHash( string data) {
		return ComputeHash( Encoding.UTF8.GetBytes( data));
	}
	public static string ComputeHashAsString( string data) {
		return ConvertToHexString( ComputeHash( data));
	}
	public static string ComputeSignature( byte[] data) {
		// The data's 40-character hex digest has PrivateSalt appended, and that string is hashed
		// again as UTF-8 text.
		return ComputeHashAsString( ComputeHashAsString( data) + PrivateSalt);
	}
	/// <summary>
	/// Each byte becomes two hex digits, so 0x0A gives "0a" after lowering.
	/// </summary>
	public static string ConvertToHexString( byte[] data) {
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < data.Length; i ++) {
			sb.Append( data[i].ToString( "X2"));
		}
		return sb.ToString().ToLower();
	}

}
