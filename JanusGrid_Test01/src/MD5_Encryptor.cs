using System.Security.Cryptography;
using System.Text;

namespace JanusGrid_Test01
{
    public static class MD5_Encryptor
    {
        /// <summary>
        /// Lowercase hex of the MD5 of the text's UTF-8 bytes: 32 characters, the length of a register key.
        /// </summary>
        public static string MD5Hash(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder hash = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    hash.Append(b.ToString("x2"));
                }
                return hash.ToString();
            }
        }
    }
}
