/*
 * Keeps the user settings in memory as CurrentConfig and saves them as an encrypted JSON file at a
 * fixed path. LoadOrCreateDefaultConfig must run before the other members, since they read
 * CurrentConfig; it either writes defaults or decrypts the existing file. UpdateConfig first
 * registers any site ID change with the server, then copies the fields, saves, and raises
 * ConfigChanged so listeners can re-read the settings.
 */
using DRAMEVAN.Helpers;
using DRAMEVAN.Services.DTOs;
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Tasks;

namespace DRAMEVAN.Services
{
    public class ConfigService
    {
        private const string ConfigPath = @"C:\Users\Public\Documents\DRAMEVAN\UserConfig.enc";
        private const string EncryptPassword = "admin123";

        private readonly ApiClient _apiClient;

        /// <summary>
        /// Null until LoadOrCreateDefaultConfig runs. A load replaces the whole object, but
        /// UpdateConfig changes it in place, so references held elsewhere see those updates.
        /// </summary>
        public UserConfig CurrentConfig { get; private set; }

        /// <summary>
        /// Raised after each load and after each saved update, but not when UpdateConfig finds
        /// nothing changed.
        /// </summary>
        public event Action? ConfigChanged;

        public ConfigService(ApiClient apiClient)
        {
            _apiClient = apiClient;
        }

        public void LoadOrCreateDefaultConfig()
        {
            // On first run the default settings are written to disk at once, so later loads take
            // the decrypt path.
            if (!File.Exists(ConfigPath))
            {
                CurrentConfig = new UserConfig
                {
                    SiteID = "",

                    EnableTolerance = false,
                    BigWeighingScale = true,
                    ByPassWeighingScale = false,

                    EnableFbuArticle = false,
                    IsCurrentArticleFbu = false
                };

                SaveConfig();
            }
            else
            {
                byte[] encryptedBytes = File.ReadAllBytes(ConfigPath);
                string json = CryptoHelper.DecryptBytes(encryptedBytes, EncryptPassword);

                // Content that is JSON null falls back to a fresh UserConfig. A decrypt or parse
                // failure reaches the caller, since nothing here catches it.
                CurrentConfig = JsonSerializer.Deserialize<UserConfig>(json) ?? new UserConfig();
            }

            ConfigChanged?.Invoke();
        }


        public void SaveConfig()
        {
            string json = JsonSerializer.Serialize(CurrentConfig,
                new JsonSerializerOptions { WriteIndented = true });

            byte[] encryptedBytes = CryptoHelper.EncryptString(json, EncryptPassword);
            // Creating the folder first lets the first save work on a machine where it does not
            // yet exist. CreateDirectory does nothing if the folder is already there.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ConfigPath)));
            File.WriteAllBytes(ConfigPath, encryptedBytes);
        }

        public async Task UpdateConfig(UserConfig config)
        {
            // Returns early when every compared field matches: no save, no server call and no
            // event.
            if (!IsConfigChanged(config)) return;

            // The server call comes before any field is copied, because it needs the old SiteID.
            // If it throws, CurrentConfig and the file keep their old values and the exception
            // reaches the caller.
            if (!string.Equals(CurrentConfig.SiteID, config.SiteID))
                await SavePcNameInDBAsync(config.SiteID);

            CurrentConfig.SiteID = config.SiteID;

            CurrentConfig.EnableTolerance = config.EnableTolerance;
            CurrentConfig.BigWeighingScale = config.BigWeighingScale;
            CurrentConfig.ByPassWeighingScale = config.ByPassWeighingScale;

            CurrentConfig.EnableFbuArticle = config.EnableFbuArticle;
            CurrentConfig.IsCurrentArticleFbu = config.IsCurrentArticleFbu;

            SaveConfig();
            ConfigChanged?.Invoke();
        }

        /// <summary>
        /// Compares the six settings one field at a time. SiteID uses ordinal string equality.
        /// </summary>
        public bool IsConfigChanged(UserConfig c)
             => CurrentConfig.SiteID != c.SiteID
             || CurrentConfig.EnableTolerance != c.EnableTolerance
             || CurrentConfig.BigWeighingScale != c.BigWeighingScale
             || CurrentConfig.ByPassWeighingScale != c.ByPassWeighingScale
             || CurrentConfig.EnableFbuArticle != c.EnableFbuArticle
             || CurrentConfig.IsCurrentArticleFbu != c.IsCurrentArticleFbu;

        private async Task SavePcNameInDBAsync(string newSiteID)
        {
            await _apiClient
                .RegisterOrRenameClientPcAsync(CurrentConfig.SiteID, newSiteID);
        }

        /// <summary>
        /// Returns the first IPv4 address the resolver lists for this host name, or null if it
        /// lists none.
        /// </summary>
        public string? GetSystemIp()
        {
            string hostName = Dns.GetHostName();
            IPAddress[] addresses = Dns.GetHostAddresses(hostName);
            foreach (var addr in addresses)
            {
                if (addr.AddressFamily == AddressFamily.InterNetwork)
                {
                    return addr.ToString();
                }
            }

            return null;
        }
    }
}
