/*
 * Encrypts a string to AES bytes and decrypts it back, deriving the key and the IV from a password
 * with PBKDF2 over a constant salt and 10000 iterations. The same password therefore always yields
 * the same key and IV, and DecryptBytes needs the password that EncryptString used.
 */
using System.Security.Cryptography;
using System.Text;

namespace DRAMEVAN.Helpers
{
    public static class CryptoHelper
    {
        public static byte[] EncryptString(string plainText, string password)
        {
            byte[] salt = Encoding.UTF8.GetBytes("fixedSalt1234");
            using (Aes aes = Aes.Create())
            {
                var key = new Rfc2898DeriveBytes(password, salt, 10000);
                aes.Key = key.GetBytes(32);
                // The IV is read from the same derived stream after the key, so both methods must
                // call GetBytes in this order.
                aes.IV = key.GetBytes(16);

                using (var encryptor = aes.CreateEncryptor())
                {
                    var plainBytes = Encoding.UTF8.GetBytes(plainText);
                    // With the default padding, the output rounds up to whole 16-byte blocks: 5
                    // input bytes give 16, and 16 give 32.
                    return encryptor.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
                }
            }
        }
        public static string DecryptBytes(byte[] cipherData, string password)
        {
            byte[] salt = Encoding.UTF8.GetBytes("fixedSalt1234");
            using (Aes aes = Aes.Create())
            {
                var key = new Rfc2898DeriveBytes(password, salt, 10000);
                aes.Key = key.GetBytes(32);
                aes.IV = key.GetBytes(16);

                using (var decryptor = aes.CreateDecryptor())
                {
                    var plainBytes = decryptor.TransformFinalBlock(cipherData, 0, cipherData.Length);
                    return Encoding.UTF8.GetString(plainBytes);
                }
            }
        }
    }
}
