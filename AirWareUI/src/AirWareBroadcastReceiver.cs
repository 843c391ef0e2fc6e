using System;
using Android.Content;

namespace AirWare.UI
{
    /// <summary>
    /// A receiver that hands each broadcast's intent to a callback.
    /// </summary>
    public class AirWareBroadcastReceiver : BroadcastReceiver
    {
        private readonly Action<Intent> _callback;

        public AirWareBroadcastReceiver(Action<Intent> callback)
        {
            _callback = callback;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            _callback?.Invoke(intent);
        }
    }
}
