using System;
using Android.Content;

namespace AirWare.Ui.Services
{
    /// <summary>
    /// Tells the timers that the screen went off (true: locked) or on (false). Screen broadcasts
    /// reach only receivers registered at run time; DeviceWakeupService registers this one.
    /// </summary>
    public class ScreenOnOffReciever : BroadcastReceiver
    {
        public static event Action<bool> _screenonOff;

        public override void OnReceive(Context context, Intent intent)
        {
            _screenonOff?.Invoke(intent.Action == Intent.ActionScreenOff);
        }
    }
}
