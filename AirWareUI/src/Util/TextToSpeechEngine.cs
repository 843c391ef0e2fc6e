/*
 * Speaks warning text through one shared Android TextToSpeech instance. The static constructor
 * loads the stored system configuration, which decides whether new speech cuts off current speech
 * or queues behind it, and creates the engine. Speak sets a key-click effect and the music stream
 * volume from the given level before speaking, and does nothing while there is no dashboard
 * activity context.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Speech.Tts;
using ModelLib.Audio_Events;
using System;
using AirWare.UI.Views;
using Obderex.Toolbox.StorageInterfaces;

namespace AirWare.UI.Util
{
    public static class TextToSpeechEngine
    {
        private static TextToSpeech speaker;
        private static Guid uniqueID;
        private static Android.Content.Context _context => DashboardActivity._dashboardActivity;
        private static SystemConfigurationRequest _systemConfigurationRequest;
        public static bool queuein;
        static TextToSpeechEngine()
        {
            IStorage objIStorage = Globals.Storage;
            // A default configuration is used when none is stored, so queuein then takes the
            // default of a fresh SystemConfigurationRequest.
            _systemConfigurationRequest = objIStorage.GetEntity<SystemConfigurationRequest>(c => c.Id == "XYZ");
            if (_systemConfigurationRequest == null)
            {
                _systemConfigurationRequest = new SystemConfigurationRequest();
            }
            queuein = _systemConfigurationRequest.queueIn;
            if (speaker == null)
            {

                speaker = new TextToSpeech(Application.Context, new SimpleInitListener());
                uniqueID = new Guid();
            }
        }

        public static void InitSpeaker()
        {
            if (speaker == null)
            {
                speaker = new TextToSpeech(Application.Context, new SimpleInitListener());
            }
        }
        private class SimpleInitListener : Java.Lang.Object, TextToSpeech.IOnInitListener
        {
            public void OnInit(OperationResult status)
            {
                // Once the engine reports success it speaks a blank string with Flush, clearing
                // anything already queued.
                if (status.Equals(OperationResult.Success))
                {
                    speaker.Speak(" ", QueueMode.Flush, null, null);
                }
            }

        }

        public static void Speak(string text, double updatedVolume)
        {
            if (_context != null)
            {
                // The level from GetVolumePitch is used both as the click-effect volume and as the
                // music stream volume index.
                var audioManager = (AudioManager)_context.GetSystemService(Context.AudioService);
                audioManager.PlaySoundEffect(SoundEffect.KeyClick, GetVolumePitch(updatedVolume));
                audioManager.SetStreamVolume(Stream.Music, GetVolumePitch(updatedVolume), 0);

                

                // Flush stops whatever is being spoken and says the new text at once; Add waits
                // until queued speech has finished.
                if (!queuein)
                {
                    speaker.Speak(text, QueueMode.Flush, null, uniqueID.ToString());
                }
                else {
                    speaker.Speak(text, QueueMode.Add, null, uniqueID.ToString());
                }
            }
        }

        /// <summary>
        /// Example: 0.7 gives ceil(70 / 7) = 10, and 0.5 gives ceil(7.14) = 8.
        /// </summary>
        public static int GetVolumePitch(double updatedVolume) {
            return (int)Math.Ceiling(updatedVolume * 100 / 7);
        }
    }
}
