/*
 * Hosts a TestSwipeFragment in a test activity and defines a fragment that emails the battery
 * debug CSV as an attachment through Xamarin.Essentials. The fragment's button works only while
 * WiFi is enabled.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;

using AirWare.UI.Controls;
using AirWare.UI.BaseClass;

using System;
using System.Collections.Generic;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Holds a raw byte array.
    /// </summary>
    internal class DefaultCp
    {
        public Byte[] Data;
    }

    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, Label = "TestActivity")]
    class TestActivity : AirWareActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without a started splash, no layout or fragment is set up.
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.TestActivity);

            // Replace swaps whatever the holder contains for a new TestSwipeFragment.
            SupportFragmentManager.BeginTransaction().Replace(Resource.Id.TestFragmentHolder, new TestSwipeFragment()).Commit();
        }
    }

    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    class TestBatteryLogFragment : AirWareFragment
    {
        Button _testButton1;

        TextView _noticeLabel;
        TextView _statusLabel;

        /// <summary>
        /// Fixed subject, body and single recipient of the report email.
        /// </summary>
        const string _subject = "Battery Log File";
        const string _body = "Please find attached the battery log file.";
        const string _recipient = "battery-logs@reports.example";

        private string Status
        {
            get { return _statusLabel.Text; }
            set { _statusLabel.Text = value; }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            DateTime start = DateTime.Now;
            View view = inflater.Inflate(Resource.Layout.TestBatteryLogFragment, null);

            _noticeLabel = view.FindViewById<TextView>(Resource.Id.cpNoticeLabel);
            _statusLabel = view.FindViewById<TextView>(Resource.Id.cpStatusLabel);
            _testButton1 = view.FindViewById<Button>(Resource.Id.TestButton1);
            _testButton1.Click += OnTestButton1Clicked;

            // The notice shows only when WiFi is off, and this is checked once, when the view is
            // created.
            _noticeLabel.Visibility = Util.Utils.IsWifiEnabled() ? ViewStates.Gone : ViewStates.Visible;

            return view;
        }

        private void OnTestButton1Clicked(object sender, EventArgs args)
        {
            // WiFi is checked again on each click, since the setting may have changed since the
            // view was built.
            if (!Util.Utils.IsWifiEnabled())
            {
                Toast.MakeText(Activity, "WiFi must be enabled in order to send report.", ToastLength.Long).Show();
                return;
            }

            SendLogEmailAsync();
        }

        //===========================================
        //          Email Report Functions
        //===========================================

        private async System.Threading.Tasks.Task SendLogEmailAsync()
        {
            // Any exception while building the message or opening the composer is logged and
            // reported to the user with a toast.
            try
            {
                List<string> recipients = new List<string>() { _recipient};
                Xamarin.Essentials.EmailMessage message = new Xamarin.Essentials.EmailMessage
                {
                    Subject = _subject,
                    Body = _body,
                    To = recipients,
                    BodyFormat = Xamarin.Essentials.EmailBodyFormat.PlainText
                };
                // get the directory where the file is located
                String airwareDataDir = Globals.AirWareDataPath;
                // The attachment is always battDebug.csv in Globals.AirWareDataPath.
                String logFile = System.IO.Path.Combine(airwareDataDir, "battDebug.csv");

                message.Attachments.Add(new Xamarin.Essentials.EmailAttachment(logFile));

                // Opens the platform email composer with the message filled in; the user sends it
                // from there.
                await Xamarin.Essentials.Email.ComposeAsync(message);
            }
            catch (Exception ex)
            {
                Shared.SollazaLogger.WriteLine("ERROR: " + ex.Message);
                Toast.MakeText(Activity, "Error loading log report file.", ToastLength.Long).Show();
            }
        }
    }
}
