/*
 * Restarts the background service whenever the restart broadcast arrives, which the service itself
 * sends from its OnDestroy. Each broadcast builds an explicit intent for the service's Java class.
 * The service is started only when the activity manager does not already list a running service of
 * that class, so repeated broadcasts do not issue extra start requests.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using String = Java.Lang.String;

namespace IX12App.Service
{
    [BroadcastReceiver(Exported = true)]
    [IntentFilter(new[] { "com.talmetor.IX12Restarter" })]
    public class IX12RestarterBroadcastReceiver : BroadcastReceiver
    {
        private Intent mServiceIntent;
        private IX12Service _tmpService;

        public override void OnReceive(Context context, Intent intent)
        {
            System.Console.WriteLine("IX12Recv: OnReceive()");

            // This instance is created only to obtain the service's Java class for the explicit
            // intent and the running check; it is not the instance the system runs.
            _tmpService = new IX12Service();
            mServiceIntent = new Intent(context, _tmpService.Class);

            if (!IsMyServiceRunning(context, _tmpService.Class))
            {
                System.Console.WriteLine("IX12Recv: OnReceive() - Starting Service");
                context.StartService(mServiceIntent);
            }
        }

        /// <summary>
        /// Determines if my service is running.
        /// </summary>
        /// <returns><c>true</c>, if my service is running, <c>false</c> otherwise.</returns>
        /// <param name="context"></param>
        /// <param name="serviceClass">Service class.</param>
        private bool IsMyServiceRunning(Context context, Java.Lang.Class serviceClass)
        {
            var manager = (ActivityManager)context.ApplicationContext.GetSystemService(Context.ActivityService);
            IList<ActivityManager.RunningServiceInfo> services = manager.GetRunningServices(int.MaxValue);

            var counter = 0;
            System.Console.WriteLine($"IX12Recv: Looking for {counter}: {serviceClass.Name} / {Type.GetType(serviceClass.Name)}");

            foreach (ActivityManager.RunningServiceInfo service in services)
            {

                // Services are matched by fully qualified class name, and the first match ends the
                // scan. An empty list falls through to false.
                if (serviceClass.Name.Equals(service.Service.ClassName))
                {
                    System.Console.WriteLine("IX12Recv: Service is running");
                    return true;
                }
            }

            System.Console.WriteLine("IX12Recv: Service is Not running");
            return false;
        }
    }
}
