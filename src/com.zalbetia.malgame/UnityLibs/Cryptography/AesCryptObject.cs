/*
 * Encrypts UTF-8 text with AES in CBC mode with PKCS7 padding, under a key and IV taken from the
 * constructor strings, and returns Base64. decrypt takes raw cipher bytes, not Base64, and returns
 * UTF-8 text. Each call creates and disposes its own Aes object.
 */
using System.Security.Cryptography;
using System.Text;

namespace UnityLibs.Cryptography
{
	/// <summary>
	/// AES (CBC, PKCS7) による暗号化と復号。鍵と初期化ベクトルは16文字 (AES-128)。
	/// </summary>
	public class AesCryptObject
	{
		private readonly byte[] _key;
		private readonly byte[] _iv;

		public AesCryptObject( string key, string iv) {
			// The key is the UTF-8 bytes of the string, so it must come to 16, 24 or 32 bytes, and
			// the IV to 16. Otherwise the Aes Key or IV setter throws. Non-ASCII characters take
			// more than one byte each.
			_key = Encoding.UTF8.GetBytes( key);
			_iv = Encoding.UTF8.GetBytes( iv);
		}

		/// <summary>
		/// 文字列を暗号化して Base64 で返す
		/// </summary>
		public string encrypt( string text)
		{
			using( Aes aes = Create()) {
				byte[] plain = Encoding.UTF8.GetBytes( text);
				return( System.Convert.ToBase64String( aes.CreateEncryptor().TransformFinalBlock( plain, 0, plain.Length)));
			}
		}

		/// <summary>
		/// 暗号文のバイト列を復号して文字列で返す (復号できなければ CryptographicException)
		/// </summary>
		public string decrypt( byte[] data)
		{
			using( Aes aes = Create()) {
				// Wrong key, IV or padding makes TransformFinalBlock throw instead of returning
				// text.
				return( Encoding.UTF8.GetString( aes.CreateDecryptor().TransformFinalBlock( data, 0, data.Length)));
			}
		}

		private Aes Create()
		{
			Aes aes = Aes.Create();
			aes.Mode = CipherMode.CBC;
			aes.Padding = PaddingMode.PKCS7;
			aes.Key = _key;
			aes.IV = _iv;
			return( aes);
		}
	}
}
