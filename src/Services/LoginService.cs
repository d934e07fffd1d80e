/*
 * Stores one username and password pair in an encrypted file at a fixed path, reads it back, and
 * passes authentication to its own ApiClient. SaveCredentials and TryReadCredentials share one
 * format: the two values joined by '|', encrypted, and written as base64 text on a single line.
 * LogoutUser deletes the file, so the next TryReadCredentials returns false.
 */
using DRAMEVAN.Helpers;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace DRAMEVAN.Services
{
    public class LoginService
    {
        private const string _filePath = @"C:\Users\Public\Documents\DRAMEVAN\credentials.enc";
        private readonly ApiClient _apiClient;
        private const string _cryptoPassword = "DRAMEVAN@2026#FixedAppKey";

        public LoginService()
        {
            _apiClient = new ApiClient();
        }

        public void SaveCredentials(string username, string password)
        {
            try
            {
                if (File.Exists(_filePath))
                {
                    File.Delete(_filePath);
                }

                // Reading splits only at the first '|', so "bob|p|w" reads back as user "bob" with
                // password "p|w".
                string plain = username + "|" + password;
                byte[] encryptedBytes = CryptoHelper.EncryptString(plain, _cryptoPassword);
                string base64 = Convert.ToBase64String(encryptedBytes);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_filePath)));

                using var sw = new StreamWriter(_filePath, append: false, encoding: Encoding.UTF8);
                sw.WriteLine(base64);
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the caller gets no signal that nothing was
                // saved.
                AppLogger.Error("Error saving credentials", ex);
            }
        }

        public bool TryReadCredentials(out string? username, out string? password)
        {
            username = null;
            password = null;

            if (!File.Exists(_filePath))
                return false;

            try
            {
                // Trim removes the line ending that WriteLine added when saving.
                string base64 = File.ReadAllText(_filePath).Trim();
                if (string.IsNullOrWhiteSpace(base64)) return false;

                byte[] encryptedBytes = Convert.FromBase64String(base64);

                string plain = CryptoHelper.DecryptBytes(encryptedBytes, _cryptoPassword);

                var parts = plain.Split(new[] { '|' }, 2);
                // Decrypted text without any '|' is not in the expected format and counts as no
                // stored credentials.
                if (parts.Length < 2) return false;

                username = parts[0];
                password = parts[1];
                return true;
            }
            catch (Exception ex)
            {
                // Invalid base64 or a failed decrypt ends up here and also counts as no stored
                // credentials.
                AppLogger.Error("Error reading credentials", ex);
                return false;
            }
        }

        public async Task<bool> AuthenticateUserAsync(string username, string password)
        {
            return await _apiClient.AuthenticateUserAsync(username, password);
        }

        public void LogoutUser()
        {
            // File.Delete does not throw when the file is absent, but it does throw if its folder
            // is missing.
            File.Delete(_filePath);
        }
    }
}
