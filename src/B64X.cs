/*
 * Decrypt undoes Encrypt by reversing the steps: it decodes the Base64 first, then applies the
 * same Xor, which cancels itself when the password is the same.
 */
using System;
using System.Text;

namespace DeadShell
{
    /// <summary>
    /// Save encoding: the text's UTF-8 bytes XOR-ed with the password's, then Base64.
    /// </summary>
    public static class B64X
    {
        public static string Encrypt(string value, string password)
        {
            return Convert.ToBase64String(Xor(Encoding.UTF8.GetBytes(value), password));
        }

        public static string Decrypt(string value, string password)
        {
            return Encoding.UTF8.GetString(Xor(Convert.FromBase64String(value), password));
        }

        private static byte[] Xor(byte[] data, string password)
        {
            byte[] key = Encoding.UTF8.GetBytes(password);
            // The key repeats over the data: with a 3-byte key, data index 4 uses key index 4 % 3
            // = 1.
            for (int i = 0; i < data.Length; i++)
                data[i] ^= key[i % key.Length];
            return data;
        }
    }
}
