using Android.App;
using Android.Content;
using Android.OS;

namespace AirWare.Ui.Services
{
    /// <summary>
    /// Started by the dashboard. Keeps the processor awake with a partial wake lock, so the
    /// timers and alarms keep running while the screen is off, and listens for the screen going
    /// off and on for them.
    /// </summary>
    [Service(Exported = false)]
    public class DeviceWakeupService : Service
    {
        private PowerManager.WakeLock _wakeLock;
        private ScreenOnOffReciever _screenReceiver;

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        public override void OnCreate()
        {
            base.OnCreate();
            var powerManager = (PowerManager)GetSystemService(PowerService);
            _wakeLock = powerManager.NewWakeLock(WakeLockFlags.Partial, "AirWare.DeviceWakeupService");
            _wakeLock.Acquire();

            _screenReceiver = new ScreenOnOffReciever();
            var filter = new IntentFilter(Intent.ActionScreenOff);
            filter.AddAction(Intent.ActionScreenOn);
            RegisterReceiver(_screenReceiver, filter);
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            return StartCommandResult.Sticky;
        }

        public override void OnDestroy()
        {
            UnregisterReceiver(_screenReceiver);
            _wakeLock.Release();
            base.OnDestroy();
        }
    }
}
