using System;
using Android.App;
using Android.App.Admin;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.Ui.Services;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Sleep mode screen, opened from the model setup menu or by the power button: turns the RF
    /// deck on or off, or turns it off and puts the screen to sleep. Turning RF off resets the
    /// dashboard's telemetry through ResetTelemetryData.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class RFStateActivity : AirWareActivity
    {
        /// <summary>
        /// Power-button click that opens this screen; the stored SleepModeTriggerKey holds the
        /// value.
        /// </summary>
        public enum Triggers
        {
            DoubleClick = 0,
            SingleClick = 1
        }

        public static event Action ResetTelemetryData;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted) return;

            SetContentView(Resource.Layout.RFStateActivity);
            Globals.IsRFScreenAlreadyOpened = true;
            FindViewById<HeaderBarControl>(Resource.Id.headerBar).Title = Resources.GetString(Resource.String.Sleep_mode);

            var rfOnButton = FindViewById<Button>(Resource.Id.RfOnButton);
            var rfOffButton = FindViewById<Button>(Resource.Id.RfOffButton);
            var sleepButton = FindViewById<Button>(Resource.Id.SleepButton);
            rfOnButton.Text = Resources.GetString(Resource.String.RF_On);
            rfOffButton.Text = Resources.GetString(Resource.String.RF_Off);
            sleepButton.Text = Resources.GetString(Resource.String.Sleep_mode);

            rfOnButton.Click += (sender, args) =>
            {
                Utils.TurnOnRfDeck();
                Finish();
            };
            rfOffButton.Click += (sender, args) =>
            {
                TurnOffRf();
                Finish();
            };
            sleepButton.Click += (sender, args) =>
            {
                TurnOffRf();
                Finish();
                try
                {
                    Utils.PutScreenToSleep(this);
                    Globals.IsScreenOn = false;
                }
                catch (Java.Lang.SecurityException)
                {
                    // Without device admin rights the screen cannot be turned off; the rights are
                    // requested as the dashboard does.
                    AirWareActivity.DeviceAdminRequestActive = true;
                    var admin = new ComponentName(this, Java.Lang.Class.FromType(typeof(AdminReciever)));
                    var intent = new Intent(DevicePolicyManager.ActionAddDeviceAdmin).PutExtra(DevicePolicyManager.ExtraDeviceAdmin, admin);
                    AirWareActivityManager.CurrentActivity?.StartActivityForResult(intent, AirWareActivity.DEVICE_ADMIN_ACTIVATION_REQUEST);
                }
            };
        }

        private static void TurnOffRf()
        {
            Utils.TurnOffRfDeck();
            Globals.IsAutoRFOn = false;
            ResetTelemetryData?.Invoke();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Globals.IsRFScreenAlreadyOpened = false;
        }
    }
}
