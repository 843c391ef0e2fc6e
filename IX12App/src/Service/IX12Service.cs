/*
 * Runs a long-lived Android service that owns the link to the channel processor and keeps telling
 * it whether the screen is on. OnCreate creates the comms object, and OnStartCommand registers a
 * screen on/off receiver, takes a partial wake lock and starts a 500 ms polling timer. It returns
 * Sticky so the system recreates the service after it is killed. Screen transitions go through
 * HandleScreenStateChange, which can release the timer and wake lock to allow hibernate and later
 * reacquire them. OnDestroy sends the restart broadcast before it frees resources, and clients
 * reach Comms through the binder from OnBind.
 */
using System;
using AirWare.ChannelProcessor;
using AirWare.UI;
using AirWare.UI.Util;
using Android.App;
using Android.Content;
using Android.OS;
using Java.Util;
using Microsoft.AppCenter.Analytics;
using String = Java.Lang.String;

namespace IX12App.Service
{
    [Android.App.Service(Exported = true)]
    public class IX12Service : Android.App.Service, IScreenStateListener
    {
        /// <summary>
        /// Used both as the initial delay and as the repeat period of the timer, in milliseconds,
        /// so the first poll comes 500 ms after StartTimer.
        /// </summary>
        private static readonly long SLEEP_TIMERTASK_TIMEOUT = 500; //period to poll screen state
        public IXInterface.CPComms.ICPComms Comms { get; private set; }
        public ICPEvents CPEvents { get; private set; }
        public IBinder Binder { get; private set; }

        private PowerManager.WakeLock _wakeLock;
        private Java.Util.Timer timer;
        private Java.Util.TimerTask timerTask;
        /// <summary>
        /// These are identifiers of the channel processor fields that are written or read below.
        /// </summary>
        private uint _screenStatefieldData = 0x001100D1;
        private uint _extPowerfieldData = 0x00100001;
        private uint _rfStatefieldData = 0x001200D1;

        private ScreenReceiver _Receiver;
        private Application _appState;
        /// <summary>
        /// Holds the last screen state seen by HandleScreenStateChange: -1 before any change, then
        /// 1 for on and 0 for off. It is static, so every instance shares it, including instances
        /// created only to get the class.
        /// </summary>
        protected static int _screenState = -1;

        public IX12Service()
        {
        }

        public override void OnCreate()
        {
            System.Console.WriteLine("IX12: OnCreate");
            base.OnCreate();

            // Comms is created only when null, so a repeated OnCreate on the same instance keeps
            // the existing link. CPEvents is the same object cast to its event interface, so the
            // comms class must implement both.
            if (Comms == null)
            { 
                Comms = new IX12ChannelProcessor();
                CPEvents = (ICPEvents)Comms;
            }
            _appState = (Application)ApplicationContext;
        }

        public override Android.App.StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            base.OnStartCommand(intent, flags, startId);

            System.Console.WriteLine("IX12: OnStartCommand()");

            IntentFilter intentFilter = new IntentFilter(Intent.ActionScreenOn);
            intentFilter.AddAction(Intent.ActionScreenOff);

            // OnStartCommand can run many times; this check keeps a single screen receiver
            // registered until OnDestroy unregisters it.
            if (_Receiver == null)
            {
                _Receiver = new ScreenReceiver(this);
                RegisterReceiver(_Receiver, intentFilter);
            }

            //acquire wake-lock
            GrabWakeLock();

            //This timer will be used to adjust RF comm while screen is off
            StartTimer();

            System.Console.WriteLine("IX12: OnStartCommand(): Returning Sticky");
            return Android.App.StartCommandResult.Sticky; //IMPORTANT TO STAY RUNNING
        }

        /// <summary>
        /// Acquire service lock to ensure the service keeps running in background
        /// </summary>
        private void GrabWakeLock()
        {
            // The null check makes repeated calls harmless: only one lock is ever held, and the
            // single Release in ReleaseWakeLock balances it.
            if (_wakeLock == null)
            {
                System.Console.WriteLine("IX12: Grabbing Wake Lock");
                var powerManager = (PowerManager)GetSystemService(Context.PowerService);
                _wakeLock = powerManager.NewWakeLock(WakeLockFlags.Partial, "sg3.COMMService");
                _wakeLock.Acquire();
            }
        }

        private void ReleaseWakeLock()
        {
            System.Console.WriteLine("IX12: Releasing Wake Lock");
            _wakeLock?.Release();

            // Clearing the field lets GrabWakeLock acquire a fresh lock later, which happens when
            // the screen comes back on after hibernate.
            _wakeLock = null;
        }

        /// <summary>The OnBind method returns a binder giving
        /// access to this service.</summary>
        /// <returns>the service binder.</returns>
        /// <param name="intent">Intent.</param>
        public override IBinder OnBind(Intent intent)
        {
            System.Console.WriteLine("IX12: OnBind");
            // Every bind creates a new binder that only carries a reference to this service, so
            // in-process clients can reach Comms and CPEvents.
            Binder = new IX12ServiceBinder(this);

            return Binder;
        }

        /// <summary>LifeCycle method that is called when ths Service
        /// is destroyed.</summary>
        public override void OnDestroy()
        {
            base.OnDestroy();

            System.Console.WriteLine("IX12: OnDestroy()");

            // The restart broadcast goes out before cleanup. The restart receiver starts the
            // service again if the activity manager no longer lists it.
            Intent broadcastIntent = new Intent("com.talmetor.IX12Restarter");
            SendBroadcast(broadcastIntent);

            //Release resources we grabbed
            StopTimerTask();
            ReleaseWakeLock();
            if (_Receiver != null)
            {
                UnregisterReceiver(_Receiver);
                _Receiver = null;
            }
            Comms?.TerminateProtocol();
        }

        public override void OnTaskRemoved(Intent rootIntent)
        {
            System.Console.WriteLine("IX12: OnTaskRemoved()");

            base.OnTaskRemoved(rootIntent);
        }

        //This timer periodically checks the screen state and reports it to the CP.
        public void StartTimer()
        {
            // Only one timer is scheduled at a time. StopTimerTask clears the field, so the next
            // call builds a new Timer, because a cancelled Java timer cannot be scheduled again.
            if (timer == null)
            {
                timer = new Timer();
                timerTask = new ScreenStateTimerTask(this);
                timer.Schedule(timerTask, SLEEP_TIMERTASK_TIMEOUT, SLEEP_TIMERTASK_TIMEOUT);
            }
        }

        public void StopTimerTask()
        {
            if (timer != null)
            {
                timer.Cancel();
                timer = null;
            }
        }

        /// <summary>
        /// Called from the timer thread every 500 ms. It writes the current screen state without
        /// waiting for a response, but skips the write while hibernate is active or transmit is
        /// locked.
        /// </summary>
        public void HandleScreenStateUpdate(bool screenOn)
        {
            if (Comms.hibernateActive())
                return;

            if (Comms.isTransmitLocked())
                return;

            byte BScreenTurningOn = screenOn == true ? (byte)0x01 : (byte)0x00;
            Comms.SetByteNoResponse(_screenStatefieldData, BScreenTurningOn);
        }


        /// <summary>
        /// Runs on screen on/off broadcasts and compares the new state with the stored _screenState
        /// to find a real transition. Going from off to on turns on external power, RF, the timer
        /// and the wake lock. Going from on to off with an RF comm state of 0 allows hibernate.
        /// While _screenState is still -1, an off event counts as a transition and an on event only
        /// records the state.
        /// </summary>
        public virtual void HandleScreenStateChange(bool bScreenTurningOn)
        {
            Globals.IsScreenOn = bScreenTurningOn;
            // The default of 1 blocks hibernate unless the RF state field is actually read back as
            // 0. When transmit is locked or the read fails, the value stays 1.
            byte bRfCommState = 0x01; //normally we would not change RF comm status unless we had to.
            bool transmitLockState = Comms.isTransmitLocked();

            if (!transmitLockState)
            {
                byte BScreenTurningOn = bScreenTurningOn == true ? (byte)0x01 : (byte)0x00;
                Comms.SetByteNoResponse(_screenStatefieldData, BScreenTurningOn);

                if (_screenState == 0 & bScreenTurningOn) //external power is being applied
                {
                    SetExtPwrOn(true);
                    if (!Globals.IsRFStateSelectionDisabled) //only concern ourselves if RF commands are enabled.
                    {
                        System.Diagnostics.Debug.WriteLine("IX12: Re-enabling RF communications");
                        Comms.EnableRFCommunications(true);
                    }
                }

                byte[] paramValue = new byte[1];
                // A negative status leaves bRfCommState at its default, so a failed read keeps the
                // device awake.
                int readStatus = Comms.ReadBytesWithRetry(_rfStatefieldData, paramValue, 250);

                if (readStatus >= 0)
                    bRfCommState = paramValue[0];
            }

            if (_screenState != 0 & !bScreenTurningOn) //screen is turning off
            {
                System.Console.WriteLine("IX12: Screen is going OFF");

                // Example: the screen goes from on to off, transmit is not locked and the RF state
                // reads 0. The timer and wake lock are then released and hibernate is set. Had it
                // read 1, the service would keep polling and holding the lock.
                if (bRfCommState == 0x00)
                {
                    System.Console.WriteLine("IX12: Allowing Hibernate Mode");

                    Globals.Player?.StopSilentPlayer();

                    //Release resources we grabbed
                    StopTimerTask();
                    ReleaseWakeLock();

                    Comms.setHibernateActive(true);
                }
            }
            else if (_screenState == 0 & bScreenTurningOn) //screen is coming online
            {
                System.Console.WriteLine("IX12: Screen is coming ON");

                //Reacquire resources
                GrabWakeLock();
                StartTimer();

                Globals.Player?.StartSilentPlayer();
                Comms.setHibernateActive(false);

                // Only radios marked Pending are switched back on, and both radios are then marked
                // Enabled whatever their earlier state.
                if(Globals.WiFiState == HibernateRfState.Pending)
                {
                    System.Console.WriteLine("IX12: Re-enabling WiFi");
                    Utils.SetWiFiEnable(true);
                }
                Globals.WiFiState = HibernateRfState.Enabled;

                if (Globals.BluetoothState == HibernateRfState.Pending)
                {
                    System.Console.WriteLine("IX12: Re-enabling Bluetooth");
                    Utils.SetBluetoothEnable(true);
                }
                Globals.BluetoothState = HibernateRfState.Enabled;
            }

            // This is updated last, so every comparison above sees the previous state.
            _screenState = bScreenTurningOn == true ? 1 : 0;
        }

        public void SetExtPwrOn(bool enabled)
        {
            byte bEnabled = enabled == true ? (byte)0x01 : (byte)0x00;
            int setMsgSuccess = Comms.SetByteWithResponse(_extPowerfieldData, bEnabled);

            // Only one resend is made, and its result is not checked.
            if (setMsgSuccess == -6) //msg not acknowledged, resend
            {
                Comms.SetByteWithResponse(_extPowerfieldData, bEnabled);
            }
        }
    }

    /// <summary>
    /// This is the binder that OnBind hands to clients. It exposes only the service instance, so
    /// in-process callers use its members directly.
    /// </summary>
    class IX12ServiceBinder : Binder
    {
        public IX12ServiceBinder(IX12Service service)
        {
            Service = service;
        }

        public IX12Service Service { get; private set; }
    }

    class IX12ServiceConnection : Java.Lang.Object, IServiceConnection
    {
        public IX12ServiceConnection()
        {
            IsConnected = false;
            Binder = null;
        }

        public bool IsConnected { get; private set; }
        public IX12ServiceBinder Binder { get; private set; }

        /// <summary>
        /// The cast gives null when the binder is not an IX12ServiceBinder, so IsConnected is true
        /// only when the service can be reached through Binder.
        /// </summary>
        public void OnServiceConnected(ComponentName name, IBinder service)
        {
            Binder = service as IX12ServiceBinder;
            IsConnected = Binder != null;
        }

        public void OnServiceDisconnected(ComponentName name)
        {
            IsConnected = false;
            Binder = null;
        }
    }
}
