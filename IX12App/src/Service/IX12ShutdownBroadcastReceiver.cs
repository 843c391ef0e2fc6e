/*
 * When the system broadcasts a shutdown, tells the channel processor the device is shutting down
 * by writing one byte to a protocol field. The write happens only when the activity manager lists
 * the background service as running. It calls the protocol library directly rather than the
 * service's Comms object. The filter priority of 1000 asks the system to deliver this broadcast to
 * the receiver ahead of lower-priority receivers.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;

namespace IX12App.Service
{
    [BroadcastReceiver(Exported = true)]
    [IntentFilter(
       new[] { "android.intent.action.ACTION_SHUTDOWN" },
       Priority = 1000)]
    class IX12ShutdownBroadcastReceiver : BroadcastReceiver
    {
        private uint _shutdownfieldData = 0x001600D1;
        private IX12Service _tmpService;
        private IX12ServiceConnection _serviceConnection;

        public override void OnReceive(Context context, Intent intent)
        {
            // The action is compared again, so intents carrying any other action are ignored.
            if (intent.Action == "android.intent.action.ACTION_SHUTDOWN")
            {
                _tmpService = new IX12Service();

                if (IsServiceRunning(context, _tmpService.Class))
                {
                    System.Console.WriteLine("ShutdownRecv: Using Service comms");
                    // The write does not wait for a reply and uses the library's default timeout.
                    IX12Implementation.LibSg3Protocol.writeFieldByteNoResponse(_shutdownfieldData, 0x01, IX12Implementation.LibSg3Protocol.DEFAULT_TIMEOUT);
                }
                else
                {
                    System.Console.WriteLine("No Comms for sending shutdown message to CP");
                }
            }
        }

        private bool IsServiceRunning(Context context, Java.Lang.Class serviceClass)
        {
            var manager = (ActivityManager)context.ApplicationContext.GetSystemService(Context.ActivityService);
            IList<ActivityManager.RunningServiceInfo> services = manager.GetRunningServices(int.MaxValue);

            var counter = 0;
            System.Console.WriteLine($"ShutdownRecv: Looking for {counter}: {serviceClass.Name} / {Type.GetType(serviceClass.Name)}");

            foreach (ActivityManager.RunningServiceInfo service in services)
            {

                // The first service whose class name matches ends the scan with true; with no
                // match, or an empty list, the result is false.
                if (serviceClass.Name.Equals(service.Service.ClassName))
                {
                    System.Console.WriteLine("ShutdownRecv: Service is running");
                    return true;
                }
            }

            System.Console.WriteLine("ShutdownRecv: Service is Not running");
            return false;
        }
    }
}
