using System.Security.Cryptography;
using System.Text;

namespace CalraNor.Common.Utils
{
    public class Encryption
    {
        /// <summary>
        /// DES (CBC, PKCS7) with key and IV both the bytes of the 8-character key; text is the
        /// cipher in hex, as the settings store it.
        /// </summary>
        public static string DecryptString(string text, string key)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(key);
            using (DES des = DES.Create())
            using (ICryptoTransform decryptor = des.CreateDecryptor(keyBytes, keyBytes))
            {
                byte[] cipher = DataConverter.StrToHexByte(text);
                byte[] plain = decryptor.TransformFinalBlock(cipher, 0, cipher.Length);
                return Encoding.UTF8.GetString(plain);
            }
        }
    }
}
