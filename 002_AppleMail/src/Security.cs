// The program's own Security class (called by MailExporter.Licence.cs for the config file, not shipped with the
// first commit): a line cipher reversible with the key, written as one Base64 line.
using System;
using System.Text;

namespace AppleMail
{
    public static class Security
    {
        public static string Encrypt(string text, string key)
        {
            return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(text), key));
        }

        public static string Decrypt(string text, string key)
        {
            try
            {
                return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(text), key));
            }
            catch
            {
                return "";
            }
        }

        static byte[] Xor(byte[] data, string key)
        {
            for (int i = 0; i < data.Length; i++)
                data[i] ^= (byte)key[i % key.Length];
            return data;
        }
    }
}
