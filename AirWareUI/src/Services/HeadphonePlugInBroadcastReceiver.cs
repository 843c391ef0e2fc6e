using Android.Content;
using Android.Media;
using AirWare.UI.Util;

namespace AirWare.Ui.Services
{
    /// <summary>
    /// Registered by the dashboard for headset plug and unplug. The audio route then changes and
    /// Android applies that route's own volume, so the app's master volume is set again.
    /// </summary>
    public class HeadphonePlugInBroadcastReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            var volume = Utils.GetVolumeModel();
            // A master volume never set (-1) leaves the system volume alone.
            if (volume.Master >= 0)
            {
                var audioManager = (AudioManager)context.GetSystemService(Context.AudioService);
                audioManager.SetStreamVolume(Stream.Music, TextToSpeechEngine.GetVolumePitch(volume.Master), 0);
            }
        }
    }
}
