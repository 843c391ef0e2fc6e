/*
 * Screen state reaches the service by two routes. ScreenReceiver forwards screen on/off broadcasts
 * to HandleScreenStateChange. ScreenStateTimerTask polls PowerManager.IsInteractive on the timer
 * thread and passes the result to HandleScreenStateUpdate.
 */
using Android.Content;
using Android.OS;
using Java.Util;

namespace IX12App.Service
{
    public class ScreenReceiver : BroadcastReceiver
    {
        public bool wasScreenOn = true;
        public bool screenTurningOff;

        private IScreenStateListener _context;

        public ScreenReceiver(IScreenStateListener context)
        {
            _context = context;
        }

        public override void OnReceive(Context context, Intent intent)
        {
            // Other actions are ignored; the service registers the receiver for only these two.
            if (intent.Action.Equals(Intent.ActionScreenOff))
            {
                _context.HandleScreenStateChange(false);
            }
            else if (intent.Action.Equals(Intent.ActionScreenOn))
            {
                _context.HandleScreenStateChange(true);
            }
        }
    }

    class ScreenStateTimerTask : TimerTask
    {
        private IX12Service _service;
        private PowerManager _pm; 

        public ScreenStateTimerTask(IX12Service service)
        {
            _service = service;
            _pm = (PowerManager)service.GetSystemService(Context.PowerService);
        }

        public override void Run()
        {
            // If the power manager could not be obtained, each run does nothing.
            if (_pm == null || _service == null)
                return;

            bool screenOn = _pm.IsInteractive;
            _service.HandleScreenStateUpdate(screenOn);
        }
    }

    public interface IScreenStateListener
    {
        void HandleScreenStateChange(bool bScreenOn);
    }

}
