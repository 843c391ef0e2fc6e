/*
 * Lets an activity start, bind to and stop the background service, and exposes the service's comms
 * objects once bound. StartService builds the explicit intent that BindToService and StopService
 * reuse, so StartService must run first. The comms properties go through the connection and binder
 * and return null until a connection exists.
 */
using System;
using System.Collections.Generic;
using IXInterface.CPComms;
using AirWare.UI;
using AirWare.UI.Util;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.OS;
using IXInterface;

namespace IX12App.Service
{
    class IX12ServiceFactory : IServiceFactory
    {
        private IX12ServiceConnection _serviceConnection;
        private Intent mServiceIntent;
        private IX12Service _tmpService;

        public void StartService(Activity activity)
        {
            _tmpService = new IX12Service();
            this.mServiceIntent = new Intent(activity, _tmpService.Class);

            if (!IsMyServiceRunning(_tmpService.Class, activity))
            {
                activity.StartService(mServiceIntent);
            }
        }

        public void StopService(Activity activity)
        {
            // Unbinds only while connected, then drops the connection so the next bind creates a
            // new one.
            if (_serviceConnection != null && _serviceConnection.IsConnected)
            {
                activity.UnbindService(_serviceConnection);
                _serviceConnection = null;
            }

            if (mServiceIntent != null)
            {
                activity.StopService(mServiceIntent);
            }
        }

        public bool BindToService(Activity activity)
        {
            if (_serviceConnection == null)
            {
                _serviceConnection = new IX12ServiceConnection();
            }

            // Binding completes later through OnServiceConnected, so this usually returns false
            // unless an earlier bind already connected. A false result does not mean the bind
            // failed; Comms stays null until the callback runs.
            activity.BindService(mServiceIntent, _serviceConnection, Bind.AutoCreate);

            if (_serviceConnection.IsConnected)
                return true;

            return false;
        }

        public ICPComms Comms
        {
            get
            {
                // Each link in the chain may be null before or after a connection, and any null
                // link yields null.
                return _serviceConnection?.Binder?.Service?.Comms;
            }
        }

        public AirWare.ChannelProcessor.ICPEvents CPEvents
        {
            get
            {
                return _serviceConnection?.Binder?.Service?.CPEvents;
            }
        }

        private bool IsMyServiceRunning(Java.Lang.Class serviceClass, Activity activity)
        {
            var manager = (ActivityManager)activity.ApplicationContext.GetSystemService(Context.ActivityService);
            IList<ActivityManager.RunningServiceInfo> services = manager.GetRunningServices(int.MaxValue);

            var counter = 0;
            System.Console.WriteLine($"App: Looking for {counter}: {serviceClass.Name} / {Type.GetType(serviceClass.Name)}");

            foreach (ActivityManager.RunningServiceInfo service in services)
            {

                if (serviceClass.Name.Equals(service.Service.ClassName))
                {
                    System.Console.WriteLine("App: Service is running");
                    return true;
                }
            }

            System.Console.WriteLine("App: Service is Not running");
            return false;
        }
    }
}
