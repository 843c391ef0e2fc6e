using Android.App;
using Android.App.Admin;

namespace AirWare.Ui.Services
{
    /// <summary>
    /// Device-admin receiver the app asks to be activated as, so that it may turn the screen off
    /// (DevicePolicyManager.LockNow). It handles no admin events itself.
    /// </summary>
    [BroadcastReceiver(Exported = true)]
    public class AdminReciever : DeviceAdminReceiver
    {
    }
}
