/*
 * Plays a WAV file from the app's Resources/Sounds folder on a loop until it is told to stop.
 */
using System;
using System.IO;
using System.Media;

namespace DRAMEVAN.Services
{
    public sealed class AlertSoundService
    {
        private readonly SoundPlayer _soundPlayer;

        /// <summary>
        /// The path rests on the application base directory, not the working directory.
        /// </summary>
        public AlertSoundService()
        {
            var appPath = AppContext.BaseDirectory;
            var alertSoundPath = Path.Combine(
                appPath,
                "Resources",
                "Sounds",
                "alert.wav"
            );

            _soundPlayer = new SoundPlayer(alertSoundPath);
        }

        /// <summary>
        /// PlayLooping keeps repeating the sound until StopAlertSound is called.
        /// </summary>
        public void PlayAlertSound()
            => _soundPlayer.PlayLooping();

        public void StopAlertSound()
            => _soundPlayer.Stop();
    }
}
