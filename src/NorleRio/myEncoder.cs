using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace NorleRio
{
    public static class myEncoder
    {
        private static string _password = "CHANGE_ME_PASSWORD";
        private static string _salt = "CHANGE_ME_SALT";

        /// <summary>
        /// Encrypts a string using established salt and password
        /// </summary>
        public static string Encrypt(string s)
        {
            return Encrypt(s, _password, _salt);
        }

        /// <summary>
        /// Encrypts a string using the specified password and default salt
        /// </summary>
        public static string Encrypt(string s, string pass)
        {
            return Encrypt(s, pass, _salt);
        }

        /// <summary>
        /// Encrypts a string with specified password and salt; null when it cannot be encrypted
        /// </summary>
        /// <param name="s">string to encrypt</param>
        public static string Encrypt(string s, string password, string salt)
        {
            string enc = null;
            try
            {
                // First establish rijndael encryption environment
                DeriveBytes rfc2898 = new Rfc2898DeriveBytes(password, Encoding.Unicode.GetBytes(salt));
                RijndaelManaged rjn = new RijndaelManaged();
                // KeySize and BlockSize are in bits; shifting right by 3 gives bytes, for example
                // 256 bits gives 32 bytes.
                byte[] key = rfc2898.GetBytes(rjn.KeySize >> 3);
                byte[] iv = rfc2898.GetBytes(rjn.BlockSize >> 3);
                ICryptoTransform rt = rjn.CreateEncryptor(key, iv);

                using (MemoryStream out_ms = new MemoryStream())
                {
                    // The writer and the crypto stream must be disposed before ToArray so that the
                    // final padded block is flushed.
                    using (CryptoStream crypto_stream = new CryptoStream(out_ms, rt, CryptoStreamMode.Write))
                    using (var sw = new StreamWriter(crypto_stream, Encoding.Unicode))
                    {
                        sw.Write(s);
                    }
                    enc = Convert.ToBase64String(out_ms.ToArray());
                }
            }
            catch { }
            return enc;
        }

        /// <summary>
        /// Decrypts a string using established salt and password
        /// </summary>
        public static string Decrypt(string s)
        {
            return Decrypt(s, _password, _salt);
        }

        /// <summary>
        /// Decrypts a string using specified password and default salt
        /// </summary>
        public static string Decrypt(string s, string pass)
        {
            return Decrypt(s, pass, _salt);
        }

        /// <summary>
        /// Decrypts a string using specified salt and password
        /// </summary>
        public static string Decrypt(string s, string password, string salt)
        {
            // If the input is not valid Base64 or fails to decrypt, it is returned unchanged.
            string dec = s;

            try
            {
                DeriveBytes rfc2898 = new Rfc2898DeriveBytes(password, Encoding.Unicode.GetBytes(salt));
                RijndaelManaged rjn = new RijndaelManaged();
                byte[] key = rfc2898.GetBytes(rjn.KeySize >> 3);
                byte[] iv = rfc2898.GetBytes(rjn.BlockSize >> 3);
                ICryptoTransform rt = rjn.CreateDecryptor(key, iv);

                using (MemoryStream back_ms = new MemoryStream(Convert.FromBase64String(s)))
                using (CryptoStream crypto_stream = new CryptoStream(back_ms, rt, CryptoStreamMode.Read))
                using (var sr = new StreamReader(crypto_stream, Encoding.Unicode))
                {
                    dec = sr.ReadToEnd();
                }

            }
            catch { }

            return dec;
        }
   }
}
