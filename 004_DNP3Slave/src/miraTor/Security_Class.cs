/*
 * Encrypts and decrypts strings with AES-256-CBC (Rijndael with a 128-bit block) and PKCS7
 * padding, and guards each message with an HMAC-SHA256 tag. Encrypt makes a fresh IV, encrypts,
 * tags the base64 IV plus ciphertext, then packs iv, value and mac into JSON that is itself base64
 * encoded. Decrypt reverses this and checks the tag before it decrypts anything. Both return null
 * on any exception, and the file helpers overwrite a file only when that result is not null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.Web.Script.Serialization;
using System.IO;

namespace miraTor
{
    public class Security_Class
    {
        public string Encrypt(string plainText, string key)
        {
            try
            {
                var rijndael = new RijndaelManaged();

                rijndael.KeySize = 256;
                rijndael.BlockSize = 128;

                rijndael.Padding = PaddingMode.PKCS7;
                rijndael.Mode = CipherMode.CBC;

                // The key's UTF-8 bytes are used directly; a byte length that is not a legal
                // Rijndael key size makes this setter throw, and the catch turns that into null.
                rijndael.Key = encoding.GetBytes(key);

                // Create a new random initialization vector for each message
                rijndael.GenerateIV();
                var encryptor = rijndael.CreateEncryptor(rijndael.Key, rijndael.IV);
                var bytes = encoding.GetBytes(plainText);
                // PKCS7 always adds padding: a 5-byte plaintext becomes 16 bytes of ciphertext,
                // and a 16-byte one becomes 32.
                var encryptedText = Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
                // Create a MAC to make sure encrypted value hasn't been changed
                var mac = BitConverter.ToString(HmacSHA256(Convert.ToBase64String(rijndael.IV) + encryptedText, key)).Replace("-", "").ToLower();

                // The mac is 64 lowercase hex characters (32 bytes), and the 16-byte IV becomes 24
                // base64 characters.
                var keyValues = new Dictionary<string, object>
        {
            {"iv", Convert.ToBase64String(rijndael.IV) },
            {"value", encryptedText },
            {"mac", mac }
        };

                var serializer = new JavaScriptSerializer();
                return Convert.ToBase64String(encoding.GetBytes(serializer.Serialize(keyValues)));
            }
            catch (Exception)
            {
                return null;
            }
        }

        public string Decrypt(string cipherText, string key)
        {
            try
            {
                var rijndael = new RijndaelManaged();
                rijndael.KeySize = 256;
                rijndael.BlockSize = 128;
                rijndael.Padding = PaddingMode.PKCS7;
                rijndael.Mode = CipherMode.CBC;

                rijndael.Key = encoding.GetBytes(key);

                // Bad base64, bad JSON or a missing "iv", "value" or "mac" entry all throw and end
                // in null.
                byte[] base64Decoded = Convert.FromBase64String(cipherText);
                string base64DecodedStr = encoding.GetString(base64Decoded);

                // load the values into a dictionary object
                var serializer = new JavaScriptSerializer();
                var payload = serializer.Deserialize<Dictionary<string, string>>(base64DecodedStr);

                // Check the MAC before touching the encrypted value
                var calculatedMac = BitConverter.ToString(HmacSHA256(payload["iv"] + payload["value"], key)).Replace("-", "").ToLower();
                // The tag is computed over the same base64 strings Encrypt used, so a wrong key or
                // any altered field fails here before decryption.
                if (!MacEquals(calculatedMac, payload["mac"]))
                {
                    return null;
                }

                // get iv and value from dictionary
                rijndael.IV = Convert.FromBase64String(payload["iv"]);

                var decryptor = rijndael.CreateDecryptor(rijndael.Key, rijndael.IV);
                var enc = Convert.FromBase64String(payload["value"]);

                var decryptedText = decryptor.TransformFinalBlock(enc, 0, enc.Length);

                return encoding.GetString(decryptedText);

            }
            catch (Exception)
            {
                return null;
            }
        }

        private static readonly Encoding encoding = Encoding.UTF8;

        /// <summary>
        /// Compares two hex strings by ORing the XOR of every character pair, so the loop always
        /// runs the full length whatever the first mismatch is. A length mismatch or a null returns
        /// false at once.
        /// </summary>
        private static bool MacEquals(string expected, string actual)
        {
            if (expected == null || actual == null || expected.Length != actual.Length)
            {
                return false;
            }

            // Lowering the stored tag lets an uppercase hex tag match the lowercase one computed
            // here.
            actual = actual.ToLowerInvariant();
            int diff = 0;
            for (int i = 0; i < expected.Length; i++)
            {
                diff |= expected[i] ^ actual[i];
            }
            return diff == 0;
        }

        /// <summary>
        /// The same string key serves as the HMAC key and the AES key.
        /// </summary>
        private static byte[] HmacSHA256(String data, String key)
        {
            using (var hmac = new HMACSHA256(encoding.GetBytes(key)))
            {
                return hmac.ComputeHash(encoding.GetBytes(data));
            }
        }

        /// <summary>
        /// Exceptions from reading or writing the file are not caught and reach the caller; an
        /// encryption failure leaves the file unchanged and returns null.
        /// </summary>
        public string encrypt_File(string path, string key)
        {
            string input = File.ReadAllText(path);

            string encrypted_Input = Encrypt(input, key);

            if (encrypted_Input != null)
            {
                File.WriteAllText(path, encrypted_Input);
            }

            return encrypted_Input;
        }

        /// <summary>
        /// The file's full text must be the base64 payload Encrypt produced; on a null result the
        /// file keeps its encrypted content.
        /// </summary>
        public string decrypt_File(string path, string key)
        {
            string input = File.ReadAllText(path);

            string decrypted_Input = Decrypt(input, key);

            if (decrypted_Input != null)
            {
                File.WriteAllText(path, decrypted_Input);
            }

            return decrypted_Input;
        }
    }
}
