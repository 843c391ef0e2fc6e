/*
 * Test screen that shows the CP firmware version and the RF module's PID and mode type, with a
 * button that opens the CP updater. NoHistory takes it off the back stack once another activity
 * covers it, so it is not returned to after the updater.
 */
using Android.App;
using Android.Widget;
using Android.OS;
using Shared.DataStructures;

namespace AirWare.UI.Views
{
    [Activity(  NoHistory = true,
                Label = "UpdateTestActivity",
                ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape,
                Exported = false)]
    class UpdateTestActivity : BaseClass.AirWareActivity
    {
        Button _cpUpdateButton;
        Button _rfUpdateButton;

        TextView _cpVersionLabel;
        TextView _rfVersionLabel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.UpdateTestActivity);

            _cpUpdateButton = FindViewById<Button>(Resource.Id.CpUpdateButton);
            _rfUpdateButton = FindViewById<Button>(Resource.Id.RfUpdateButton);

            _cpVersionLabel = FindViewById<TextView>(Resource.Id.cpVersionLabel);
            _rfVersionLabel = FindViewById<TextView>(Resource.Id.rfVersionLabel);

            _cpUpdateButton.Click += OnCpUpdateButtonClicked;
            _rfUpdateButton.Click += OnRfUpdateButtonClicked;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Only FirmwareVersion.Text from this object reaches the screen.
            var versionInfo = new SyvaniaVersionInfo()
            {
                SerialNumber = Globals.CmContainer.GetSerialNumber(),
                FirmwareVersion = Globals.CmContainer.GetFirmwareVersion()
            };

            // Labels are filled in OnResume, so they are read again each time the screen comes to
            // the foreground.
            _cpVersionLabel.Text = "CP Version: " + versionInfo.FirmwareVersion.Text;
            // The RF label joins the PID and the mode type with a single space.
            _rfVersionLabel.Text = "RF Version: " + Globals.CmContainer.GetRfPID() + " " + Globals.CmContainer.GetRfModTypeStr();
        }

        private void OnCpUpdateButtonClicked(object sender, System.EventArgs args)
        {
            StartActivity(typeof(UpdaterActivity));
        }

        #region RF Updater
        private void OnRfUpdateButtonClicked(object sender, System.EventArgs args)
        {
        }
        #endregion
    }
}
