/*
 * Turns one warning report into sound, speech or vibration. The system volume is first scaled by
 * the report's own volume and applied to the player. The report type then picks the output: speech
 * through VoiceEventProcessor, a tone, a vibration, or a tone or speech together with a vibration.
 * Each Vibrate call passes 20 and a length that grows with the type family: 200 for the plain
 * types, 400 for the Repeat types and 600 for the RepeatLong types. The id of the last vibration
 * started is kept so that the haptics-only types can cancel it before starting a new one.
 */
using ModelLib.Audio_Events;
using IXInterface.Constants;
using Shared.Sounds;
using Shared;
using Shared.StorageModels.Telemetry.Configuration;
using AirWare.ChannelProcessor.Telemetry;
using AirWare.UI.Views;

namespace AirWare.UI.Util
{
    public static class AudioEventHandler
    {
        /// <summary>
        /// Holds the id returned by the most recent Vibrate call. The haptics-only cases test it
        /// against -1; any other value, including the initial 0, is passed to Cancel first.
        /// </summary>
        public static int activeVibratorId { set; get; }

        static AudioEventHandler()
        {
        }

        public static void QueueInAudioEvent(IContent ReportContent)
        {
            // Example: a SystemVolume of 0.8 and a report volume of 0.5 give 0.4. A report volume
            // outside 0..1 leaves the system volume unscaled.
            var updatedVolume = Globals.SystemVolume;
            if (ReportContent.Volume >= 0 && ReportContent.Volume <= 1)
            {
                updatedVolume *= (float)ReportContent.Volume;
            }
            // The player volume is set before the switch so that tones use it; the voice cases get
            // updatedVolume passed on separately.
            Globals.Player.SetVolume((float)updatedVolume);
            switch (ReportContent.type)
            {
                case WarningReportTypes.VOICE:
                    VoiceEventProcessor.ProcessVoiceEvent(ReportContent.data, updatedVolume);
                    break;
                case WarningReportTypes.SOUND:
                    // An empty data string falls back to the Processing1 alert tone instead of
                    // playing nothing.
                    if (ReportContent.data.Length > 0)
                    {
                        Globals.Player.PlayTone(ReportContent.data);
                    }
                    else
                    {
                        Globals.Player.PlayTone(AlertSound.Processing1);
                    }
                    break;
                case WarningReportTypes.HAPTICS:
                    // Haptics-only types cancel the previous vibration before starting a new one,
                    // so vibrations do not overlap. The combined sound or voice types below
                    // overwrite the id without cancelling.
                    if (activeVibratorId == -1)
                    {
                        activeVibratorId = Globals.Player.Vibrate(20,200);
                    }
                    else
                    {
                        Globals.Player.Cancel(activeVibratorId);
                        activeVibratorId = Globals.Player.Vibrate(20, 200);
                    }
                         break;
                // Sound plus vibration: the tone choice is the same as SOUND, and a 200 vibration
                // is started alongside it.
                case WarningReportTypes.SOUNDVIBRATE:
                    if (ReportContent.data.Length > 0)
                    {
                        Globals.Player.PlayTone(ReportContent.data);
                        activeVibratorId = Globals.Player.Vibrate(20,200);
                    }
                    else
                    {
                        Globals.Player.PlayTone(AlertSound.Processing1);
                        activeVibratorId = Globals.Player.Vibrate(20, 200);
                    }
                    break;
                // The speech is expanded and spoken, then a vibration starts; no tone is played.
                case WarningReportTypes.VOICEVIBRATE:
                    VoiceEventProcessor.ProcessVoiceEvent(ReportContent.data, updatedVolume);
                    activeVibratorId = Globals.Player.Vibrate(20, 200);
                    break;


                // Same as HAPTICS but with the 400 length.
                case WarningReportTypes.RepeatHaptics:
                    if (activeVibratorId == -1)
                    {
                        activeVibratorId = Globals.Player.Vibrate(20, 400);
                    }
                    else
                    {
                        Globals.Player.Cancel(activeVibratorId);
                        activeVibratorId = Globals.Player.Vibrate(20, 400);
                    }
                    break;
                // Same as SOUNDVIBRATE but with the 400 length.
                case WarningReportTypes.RepeatSoundVibrate:
                    if (ReportContent.data.Length > 0)
                    {
                        Globals.Player.PlayTone(ReportContent.data);
                        activeVibratorId = Globals.Player.Vibrate(20, 400);
                    }
                    else
                    {
                        Globals.Player.PlayTone(AlertSound.Processing1);
                        activeVibratorId = Globals.Player.Vibrate(20, 400);
                    }
                    break;
                case WarningReportTypes.RepeatVoiceVibrate:
                    VoiceEventProcessor.ProcessVoiceEvent(ReportContent.data, updatedVolume);
                    activeVibratorId = Globals.Player.Vibrate(20, 400);
                    break;

                // Same as HAPTICS but with the 600 length.
                case WarningReportTypes.RepeatLongHaptics:
                    if (activeVibratorId == -1)
                    {
                        activeVibratorId = Globals.Player.Vibrate(20, 600);
                    }
                    else
                    {
                        Globals.Player.Cancel(activeVibratorId);
                        activeVibratorId = Globals.Player.Vibrate(20, 600);
                    }
                    break;
                // Same as SOUNDVIBRATE but with the 600 length; a report type not listed in this
                // switch does nothing beyond setting the volume.
                case WarningReportTypes.RepeatLongSoundVibrate:
                    if (ReportContent.data.Length > 0)
                    {
                        Globals.Player.PlayTone(ReportContent.data);
                        activeVibratorId = Globals.Player.Vibrate(20, 600);
                    }
                    else
                    {
                        Globals.Player.PlayTone(AlertSound.Processing1);
                        activeVibratorId = Globals.Player.Vibrate(20, 600);
                    }
                    break;
                case WarningReportTypes.RepeatLongVoiceVibrate:
                    VoiceEventProcessor.ProcessVoiceEvent(ReportContent.data, updatedVolume);
                    activeVibratorId = Globals.Player.Vibrate(20, 600);
                    break;

            }
        }

    }
}
