// Stand-in for the game server: the AES settings the client uses (AES-128-CBC, PKCS7, key = IV).
using System.Security.Cryptography;
using System.Text;

namespace PlutoServer
{
    public static class Crypt
    {
        static readonly byte[] Key = Encoding.UTF8.GetBytes("REPLACE_ME_16_CH");

        public static byte[] Encrypt(string text)
        {
            using (Aes aes = Create())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
            }
        }

        public static string Decrypt(byte[] data)
        {
            using (Aes aes = Create())
            {
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        static Aes Create()
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Key;
            aes.IV = Key;
            return aes;
        }
    }
}
