/*
 * Keeps a channel-processor comms object alive in a background Android service and moves the
 * connected device in and out of hibernate as the phone screen turns off and on. Screen broadcasts
 * reach ScreenReceiver, which calls HandleScreenStateChange; a screen-off writes the screen-state
 * field, reads the RF state and, only if RF reads 0x00, releases the wake lock, stops polling and
 * marks hibernate active. A screen-on, normally after a one-second one-shot timer, restores the
 * screen field, external power, RF, the wake lock, polling and the saved radio states. A Java
 * timer task polls the screen every 500 ms and writes the screen-state field unless hibernating or
 * transmit-locked. Activities reach Comms through IX20ServiceFactory, the connection and binder,
 * and a shutdown receiver writes a field when the service is running.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Bluetooth;
using Android.Net.Wifi;
using Java.Util;

using IXInterface.CPComms;

using AirWare.ChannelProcessor;
using AirWare.UI;

using IX20Implementation;
using Exception = Java.Lang.Exception;
using Object = Java.Lang.Object;
using Double = Java.Lang.Double;
using AirWare.UI.Util;

using System.Collections.Generic;
using System.Collections;

namespace IX20App.Service
{
    /// <summary>
    /// Handlers below dereference Comms without null checks, so they rely on OnCreate having
    /// created it before any screen event or timer tick arrives.
    /// </summary>
    [Android.App.Service]
    public class IX20Service : Android.App.Service , IScreenStateListener
    {
        // Binder

        public Android.OS.IBinder Binder { get; private set; }

        // IX Comms

        public ICPComms Comms { get; private set; }

        /// <summary>
        /// Same object as Comms, cast once in OnCreate; the cast throws if the channel processor
        /// does not implement ICPEvents.
        /// </summary>
        public ICPEvents CPEvents { get; private set; }


        // Screen Sampling

        private static readonly long SLEEP_TIMERTASK_TIMEOUT = 500;

        /// <summary>
        /// Milliseconds, since it is passed to System.Timers.Timer; screen-on handling is deferred
        /// by this long.
        /// </summary>
        private const double SCREEN_ON_DELAY = 1000;

        /// <summary>
        /// Values stored in _screenState, which starts at -1. Trace: from -1 a screen-off event
        /// takes the going-off branch (-1 is not OFF), but a screen-on event takes neither branch
        /// and only records ON.
        /// </summary>
        private const int SCREENSTATE_OFF = 0;
        private const int SCREENSTATE_ON = 1;

        /// <summary>
        /// Null means no lock is held; GrabWakeLock and ReleaseWakeLock use that to pair one
        /// Acquire with one Release.
        /// </summary>
        private PowerManager.WakeLock _wakeLock;


        /// <summary>
        /// Null means polling is stopped; StartTimer only checks this field, and each start makes a
        /// fresh task.
        /// </summary>
        private Timer timer;
        private TimerTask timerTask;

        private ScreenReceiver _Receiver;

        /// <summary>
        /// Static, so the last known state is shared by every instance in the process.
        /// </summary>
        protected static int _screenState = -1;
        private Application _appState;

        /// <summary>
        /// One-shot delay for screen-on handling; set to null in OnDestroy, after which screen-on
        /// runs immediately.
        /// </summary>
        private System.Timers.Timer _screenOnDelayTimer;

        // Fields

        private uint _screenStatefieldData = 0x1100D1;
        /// <summary>
        /// Field identifiers passed to the Comms read and write calls: screen state above, external
        /// power here, RF state below.
        /// </summary>
        private uint _extPowerfieldData = 0x100001;

        private uint _rfStatefieldData = 0x1200D1;

        /// <summary>
        /// Also used by the factory and the shutdown receiver only to obtain the Java class; those
        /// instances never run OnCreate.
        /// </summary>
        public IX20Service()
        {
        }

        public override void OnCreate()
        {
            Console.WriteLine("IX20: OnCreate");
            base.OnCreate();

            if (Comms == null)
            {
                // Comms is created once per service instance and terminated in OnDestroy.
                Comms = new IX20ChannelProcessor();
                CPEvents = (ICPEvents)Comms;
            }

            _appState = ApplicationContext as Application;
            _screenOnDelayTimer = new System.Timers.Timer(SCREEN_ON_DELAY);
            // AutoReset false makes it fire once per Start. Elapsed runs on a thread-pool thread,
            // so HandleScreenComingOn may run off the main thread.
            _screenOnDelayTimer.AutoReset = false;
            _screenOnDelayTimer.Elapsed += (sender, args) =>
            {
                HandleScreenComingOn();
            };
        }

        /// <summary>
        /// May be called many times; the receiver, wake lock and timer are each guarded, so repeat
        /// calls add nothing. Sticky asks the system to recreate the service after it is killed.
        /// </summary>
        public override Android.App.StartCommandResult OnStartCommand(Android.Content.Intent intent, Android.App.StartCommandFlags flags, int startId)
        {
            base.OnStartCommand(intent, flags, startId);

            Console.WriteLine("IX20: OnStartCommand()");

            // Registered at runtime here and unregistered in OnDestroy.
            IntentFilter filter = new IntentFilter("android.intent.action.SCREEN_ON");
            filter.AddAction("android.intent.action.SCREEN_OFF");
            if (_Receiver == null)
            {
                _Receiver = new ScreenReceiver(this);
                RegisterReceiver(_Receiver, filter);
            }

            GrabWakeLock();
            StartTimer();

            Console.WriteLine("IX20: OnStartCommand(): Returning Sticky");
            return Android.App.StartCommandResult.Sticky;

        }


        private void GrabWakeLock()
        {
            if (_wakeLock == null)
            {
                Console.WriteLine("IX20: Grabbing Wake Lock");
                PowerManager pm = (PowerManager)GetSystemService(Context.PowerService);
                // Partial Wake Lock:  We want the CP Comms to run in the background. HOWEVER, we want
                // the CPU to turn on every now and then to check for the screen state
                _wakeLock = pm.NewWakeLock(WakeLockFlags.Partial, "sg3.COMMService");
                _wakeLock.Acquire();
            }
        }

        private void ReleaseWakeLock()
        {
            Console.WriteLine("IX20: Releasing Wake Lock");
            if (_wakeLock != null)
                _wakeLock.Release();
            _wakeLock = null;
        }


        /// <summary>
        /// Each bind returns a new binder wrapping this instance; clients reach Comms through
        /// Binder.Service.
        /// </summary>
        public override Android.OS.IBinder OnBind(Android.Content.Intent intent)
        {
            Console.WriteLine("IX20: OnBind");
            Binder = new IX20ServiceBinder(this);
            return Binder;
        }

        /// <summary>
        /// Teardown stops polling and any pending screen-on before releasing the lock and receiver,
        /// then ends the protocol last.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            Console.WriteLine("IX20: OnDestroy()");
            StopTimerTask();

            if (_screenOnDelayTimer != null)
            {
                _screenOnDelayTimer.Stop();
                _screenOnDelayTimer = null;
            }
            ReleaseWakeLock();
            if (_Receiver != null)
            {
                UnregisterReceiver(_Receiver);
                _Receiver = null;
            }
            if (Comms != null)
                Comms.TerminateProtocol();
        }

        /// <summary>
        /// Only logs; nothing is stopped here.
        /// </summary>
        public override void OnTaskRemoved(Intent rootIntent)
        {
            // called if the user swipes the app away in the recents screen.
            Console.WriteLine("IX20: OnTaskRemoved()");
            base.OnTaskRemoved(rootIntent);
        }


        // Screen state functions


        public void StartTimer()
        {
            if (timer == null)
            {
                //set a new Timer
                timer = new Timer();
                //initialize the TimerTask's job
                timerTask = new ScreenStateTimerTask(this);

                // First run after 500 ms, then every 500 ms on the timer's own thread.
                timer.Schedule(timerTask, SLEEP_TIMERTASK_TIMEOUT, SLEEP_TIMERTASK_TIMEOUT);
            }
        }

        public void StopTimerTask()
        {
            //stop the timer, if it's not already null
            if (timer != null)
            {
                // Cancel ends the timer and its task; nulling it lets StartTimer schedule again.
                timer.Cancel();
                timer = null;
            }
        }

        /// <summary>
        /// Called by the polling task every 500 ms; writes 0x01 or 0x00 without waiting for a
        /// response.
        /// </summary>
        public void HandleScreenStateUpdate(bool screenOn)
        {
            if (Comms.hibernateActive()) {
                // do nothing - it should not be possible to hibernate and not have the screen off
                return;
            }

            bool transmitLocked = Comms.isTransmitLocked();
            // don't muck with device screen state if we are transmitting
            if (transmitLocked) {
                return;
            }

            byte byteScreenState = (byte)(screenOn ? 0x01 : 0x00);
            Comms.SetByteNoResponse(_screenStatefieldData, byteScreenState);
        }


        /// <summary>
        /// Called from ScreenReceiver. Only a change of state acts: ON then off runs the going-off
        /// path; OFF then on starts the delay timer, or, if that timer is null or already running,
        /// handles screen-on at once.
        /// </summary>
        public virtual void HandleScreenStateChange(bool bScreenTurningOn)
        {
            Globals.IsScreenOn = bScreenTurningOn;


            if ((_screenState != SCREENSTATE_OFF) && !bScreenTurningOn)
            {
                // screen is turning off - set hibernate mode; a screen-on still waiting for its
                // delay does not come
                _screenOnDelayTimer?.Stop();
                HandleScreenGoingOff();
            }
            else if ((_screenState == SCREENSTATE_OFF) && bScreenTurningOn)
            {
                // screen is turning on 
                Console.WriteLine("IX20: Screen is coming ON");

                if (_screenOnDelayTimer != null && !_screenOnDelayTimer.Enabled)
                {
                    // Note that the screen on behavior does NOT prevent goto sleep if user walks away from phone AFTER phone had awakened
                    // (e.g. if user turns screen on during power up, then walks away, IX20 will sleep)
                    _screenOnDelayTimer.Start();
                }
                else
                    HandleScreenComingOn();
            }

            // Stored after the branches so the comparisons above see the previous state.
            _screenState = (bScreenTurningOn) ? SCREENSTATE_ON : SCREENSTATE_OFF;

        }

        /// <summary>
        /// Hibernate is allowed only when RF reads 0x00; otherwise the wake lock and polling stay
        /// on.
        /// </summary>
        private void HandleScreenGoingOff()
        {
            Console.WriteLine("IX20: Screen is going OFF");

            byte rfMode;

            bool bTransmitLocked = Comms.isTransmitLocked();
            if (!bTransmitLocked) {

                // tell screen is dimming due to screen going off
                Comms.SetByteNoResponse(_screenStatefieldData, 0x00);


                // A transmit lock or a negative read result leaves 0x01, which blocks hibernate.
                rfMode = 0x01; // assume RF off

                // read the device's RF state
                byte[] readRfMode = { 0x00 };
                // A negative result leaves the assumed 0x01 in place, because readRfMode[0] is
                // only used when result is 0 or more.
                int result = Comms.ReadBytesWithRetry(_rfStatefieldData, readRfMode, 250);
                if (result >= 0)
                    rfMode = readRfMode[0];
            }
            else
                rfMode = 0x01; // assume RF off

            if (rfMode == 0x00) // let hibernate only if RF Off
            {
                Console.WriteLine("IX20: Allowing Hibernate Mode");
                // Indicate to CP that screen dimmed, RF off so hibernate time OK

                Globals.Player?.StopSilentPlayer();

                // Stopping polling before hibernating keeps the task from writing screen state
                // after the lock is gone.
                StopTimerTask();

                // release timer and wake lock to allow hibernate
                ReleaseWakeLock();

                // Once set, HandleScreenStateUpdate returns early until HandleScreenComingOn
                // clears it.
                Comms.setHibernateActive(true);
            }
        
        }

        /// <summary>
        /// Reverses the going-off path. The device writes are skipped when transmit-locked, but the
        /// wake lock, polling, player and hibernate flag are restored regardless.
        /// </summary>
        private void HandleScreenComingOn()
        {
            bool bTransmitLocked = Comms.isTransmitLocked();
            if (!bTransmitLocked) {
                // tell screen is brightening due to screen becoming active
                Comms.SetByteNoResponse(_screenStatefieldData, 0x01);

                // enable external power supply output
                SetExtPwrOn(true);

                if (!Globals.IsRFStateSelectionDisabled) {
                    // enable RF communications
                    Comms.EnableRFCommunications(true);
                }

            }

            // grab wake lock to stop hibernate
            GrabWakeLock();
            StartTimer();

            Globals.Player?.StartSilentPlayer();

            // Cleared after polling restarts, so the next tick writes screen state again.
            Comms.setHibernateActive(false);

            // Re-Enable radios if they were on prior to hibernate

            if (Globals.WiFiState == HibernateRfState.ON) {

                Console.WriteLine("IX20: Re-enabling WiFi");
                Utils.SetWiFiEnable(true);
            }
            // Reset to OFF after it is read, so radios are re-enabled only once per recorded ON
            // state.
            Globals.WiFiState = HibernateRfState.OFF;


            // Bluetooth
            if (Globals.BluetoothState == HibernateRfState.ON) { // Turn Bluetooth back ON
                Console.WriteLine("IX20: Re-enabling Bluetooth");
                Utils.SetBluetoothEnable(true);
            }
            Globals.BluetoothState = HibernateRfState.OFF;

        }

        /// <summary>
        /// Waits for a response; on -6 the write is repeated once, and the second call's result is
        /// not checked.
        /// </summary>
        public void SetExtPwrOn(bool enabled)
        {
            // Set ext power ON or OFF

            byte[] data = { enabled ? (byte)1 : (byte)0 };
            int result = Comms.SetByteWithResponse(_extPowerfieldData, data[0]);
            if(result == -6)
            {
                // we timed out waiting for a response - retry once.
                Comms.SetByteWithResponse(_extPowerfieldData, data[0]);
            }
        }
    }



    /// <summary>
    /// Holds the service itself, so a client in the same process can call it directly.
    /// </summary>
    class IX20ServiceBinder : Android.OS.Binder
    {
        public IX20Service Service { get; private set; }

        public IX20ServiceBinder(IX20Service service)
        {
            Service = service;
        }
    }

    /// <summary>
    /// IsConnected is true only when the delivered binder is an IX20ServiceBinder, which is the
    /// case for a local in-process binding.
    /// </summary>
    class IX20ServiceConnection : Java.Lang.Object, Android.Content.IServiceConnection
    {
        public IX20ServiceConnection()
        {
            IsConnected = false;
            Binder = null;
        }

        public bool IsConnected { get; private set; }

        public IX20ServiceBinder Binder { get; private set; }

        public void OnServiceConnected(Android.Content.ComponentName name, Android.OS.IBinder service)
        {
            Binder = service as IX20ServiceBinder;
            IsConnected = this.Binder != null;


        }

        public void OnServiceDisconnected(Android.Content.ComponentName name)
        {
            IsConnected = false;
            Binder = null;
        }
    }



    /// <summary>
    /// StartService must run before BindToService, because it sets mServiceIntent, which
    /// BindService uses.
    /// </summary>
    class IX20ServiceFactory : IServiceFactory
    {
        IX20ServiceConnection _serviceConnection;

        Intent mServiceIntent;

        IX20Service _tmpService;


        public void StartService(Activity activity)
        {
            // A throwaway instance used only to read its Java class for the intent and the running
            // check.
            _tmpService = new IX20Service();

            mServiceIntent = new Intent(activity, _tmpService.Class);
            // Skips the start when any running service has the same class name.
            if (!IsMyServiceRunning(_tmpService.Class, activity))
            {
                activity.StartService(mServiceIntent);
            }

        }

        /// <summary>
        /// Only unbinds, and only when connected; it does not stop the service.
        /// </summary>
        public void StopService(Activity activity)
        {
            if (_serviceConnection != null && _serviceConnection.IsConnected)
            {
                activity.UnbindService(_serviceConnection);
                _serviceConnection = null;
            }
        }

        public bool BindToService(Activity activity)
        {
            if (_serviceConnection == null)
            {
                _serviceConnection = new IX20ServiceConnection();
            }
            // OnServiceConnected arrives later, asynchronously, so IsConnected here reflects an
            // earlier binding; a first call usually returns false.
            activity.BindService(mServiceIntent, _serviceConnection, Bind.AutoCreate);
            if (_serviceConnection.IsConnected)
            {
                return true;
            }

            return false;
        }

        public ICPComms Comms
        {
            get
            {
                // Null until a binding has connected and after a disconnect.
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

        /// <summary>
        /// Compares the Java class name with each running service's class name; idx stays 0 and is
        /// only logged.
        /// </summary>
        private bool IsMyServiceRunning(Java.Lang.Class serviceClass, Activity activity)
        {

            ActivityManager manager = (ActivityManager)activity.ApplicationContext.GetSystemService(Context.ActivityService);
            IList<ActivityManager.RunningServiceInfo> services = manager.GetRunningServices(Int32.MaxValue);
            int idx = 0;

            Console.WriteLine(String.Format("IX20: Looking for {0}: {1} / {2}", idx, serviceClass.Name, Type.GetType(serviceClass.Name)));
            foreach (ActivityManager.RunningServiceInfo service in services)
            {
                if (serviceClass.Name.Equals(service.Service.ClassName))
                {
                    Console.WriteLine("IX20: Service is running");
                    return true;
                }
            }

            Console.WriteLine("IX20: Service is Not running");
            return false;
        }
      
    }


    /// <summary>
    /// Declared in the manifest with priority 1000 for the shutdown broadcast.
    /// </summary>
    [BroadcastReceiver]
    [IntentFilter(new string[] { Intent.ActionShutdown }, Priority = 1000)]
    internal class IX20ShutdownBroadcastReceiver : BroadcastReceiver
    {

        private IX20Service _tmpService;
        private IX20ServiceConnection _serviceConnection;

        private UInt32 _shutdownfieldData = 0x1600D1;

        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action == Intent.ActionShutdown)
            {
                _tmpService = new IX20Service();

                if (IsServiceRunning(context, _tmpService.Class))
                {
                    Console.WriteLine("ShutdownRecv: Using Service comms");
                    // Writes directly through the static protocol, not through the service's
                    // Comms.
                    LibSg3v2Protocol.writeFieldByteNoResponse(_shutdownfieldData, (byte)0x01, LibSg3v2Protocol.DEFAULT_TIMEOUT);
                }
                else
                    Console.WriteLine("No Comms for sending shutdown message to CP");


            }
        }
        private bool IsServiceRunning(Context context, Java.Lang.Class serviceClass)
        {

            ActivityManager manager = (ActivityManager)context.ApplicationContext.GetSystemService(Context.ActivityService);
            IList<ActivityManager.RunningServiceInfo> services = manager.GetRunningServices(Int32.MaxValue);
            int idx = 0;

            Console.WriteLine(String.Format("ShutdownRecv: Looking for {0}: {1} / {2}", idx, serviceClass.Name, Type.GetType(serviceClass.Name)));
            foreach (ActivityManager.RunningServiceInfo service in services)
            {
                if (serviceClass.Name.Equals(service.Service.ClassName))
                {
                    Console.WriteLine("ShutdownRecv: Service is running");
                    return true;
                }
            }

            Console.WriteLine("ShutdownRecv: Service is Not running");
            return false;
        }
    }


    //  SCREEN EVENTS
    public class ScreenReceiver : BroadcastReceiver
    {
        public bool screenTurningOff = false;

        public bool wasScreenOn = true;

        private IScreenStateListener _context;

        public ScreenReceiver(IScreenStateListener context)
        {
            _context = context;
        }
        /// <summary>
        /// Other actions are ignored.
        /// </summary>
        public override void OnReceive(Context context, Intent intent)
        {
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

    /// <summary>
    /// Run executes on the Java Timer's background thread every 500 ms.
    /// </summary>
    class ScreenStateTimerTask : Java.Util.TimerTask
    {


        IX20Service _service;

        PowerManager _pm;

        public ScreenStateTimerTask(IX20Service service)
        {
            _service = service;

            _pm = (PowerManager)service.GetSystemService(Context.PowerService);

        }

        public override void Run()
        {
            // Either being null skips the tick without an update.
            if (_pm == null || _service == null)
                return;

            // IsInteractive is the PowerManager's current interactive state, read on every tick.
            bool screenOn = _pm.IsInteractive;

            // tells C_SEQ if screen is off so it doesn't waste battery monitoring VU
            _service.HandleScreenStateUpdate(screenOn);

        }

    }


    /// <summary>
    /// Lets ScreenReceiver report screen changes without depending on IX20Service.
    /// </summary>
    public interface IScreenStateListener
    {
        void HandleScreenStateChange(bool bScreenOn);
    }
}
