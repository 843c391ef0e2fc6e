/*
 * Shows the current and maximum X, Y and Z gyro readings from telemetry packets in six labels. The
 * packet handler is subscribed while the page is visible and resumed, and is removed in OnPause or
 * when the page is hidden. Each packet sets a busy flag that is cleared only inside the posted UI
 * update. Packets arriving before that update runs are therefore dropped.
 */
using AirWare.UI.Util;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AirWare.UI.Views.Telemetry.Dashboard
{
    class TelemetryGyroscopeFragment : TelemetryBaseFragment
    {
        private TextView _rollMinLabel1;
        private TextView _rollMaxLabel1;
        private TextView _PitchMinLabel2;
        private TextView _pitchMaxLabel2;
        private TextView _yawMinLabel3;
        private TextView _yawMaxLabel3;

        /// <summary>
        /// This flag is set by the packet handler and cleared on the UI thread when the posted
        /// update starts. At most one update is queued at a time.
        /// </summary>
        bool isInEvent = false;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }


        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            if (menuVisible == false)
            {
                TelemetryHandler.GetInstance().GyroPropertyChanged -= TelemetryGyroscopeFragment_GyroPropertyChanged;
            }
            else
            {
                // Removing before adding means repeated calls with true still leave a single
                // subscription.
                TelemetryHandler.GetInstance().GyroPropertyChanged -= TelemetryGyroscopeFragment_GyroPropertyChanged;
                TelemetryHandler.GetInstance().GyroPropertyChanged += TelemetryGyroscopeFragment_GyroPropertyChanged;
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // OnPause removes the handler, so a visible page subscribes again when it resumes.
            if (IsMenuVisible)
                SetMenuVisibility(true);
        }

        public override void OnPause()
        {
            base.OnPause();
            TelemetryHandler.GetInstance().GyroPropertyChanged -= TelemetryGyroscopeFragment_GyroPropertyChanged;
        }

        private void TelemetryGyroscopeFragment_GyroPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Activity.IsFinishing == true)
            {
                return;
            }

            if (isInEvent == true)
            {
                System.Diagnostics.Debug.WriteLine("isInEvent=true.  very no good ");
                return;
            }
            // The flag is not cleared here. UpdateUI's posted action clears it, so the next packet
            // is accepted only after the previous one reaches the UI thread.
            isInEvent = true;
            // The packet itself is the event sender. A sender of any other type makes this cast
            // throw.
            var pkt = (Alpha6Gyro)sender;
            UpdateUI(pkt);
        }

        private void UpdateUI(Alpha6Gyro pkt)
        {
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                isInEvent = false;
                // The roll, pitch and yaw "Min" labels receive the current gyroX, gyroY and gyroZ
                // values, and the "Max" labels receive the maxGyro values.
                _rollMinLabel1.Text = string.Format("{0}", pkt.gyroX);
                _rollMaxLabel1.Text = string.Format("{0}", pkt.maxGyroX);

                _PitchMinLabel2.Text = string.Format("{0}", pkt.gyroY);
                _pitchMaxLabel2.Text = string.Format("{0}", pkt.maxGyroY);

                _yawMinLabel3.Text = string.Format("{0}", pkt.gyroZ);
                _yawMaxLabel3.Text = string.Format("{0}", pkt.maxGyroZ);
            }, null);

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryGyroscope, null);
            FindControls(view);
            UpdateBkgColorForTheme(view, Resource.Id.GyroRootLayout);
            return view;
        }

        private void FindControls(View view)
        {
            _rollMinLabel1 = view.FindViewById<TextView>(Resource.Id.minLabel1);
            _rollMaxLabel1 = view.FindViewById<TextView>(Resource.Id.maxLabel1);

            _PitchMinLabel2 = view.FindViewById<TextView>(Resource.Id.minLabel2);
            _pitchMaxLabel2 = view.FindViewById<TextView>(Resource.Id.maxLabel2);

            _yawMinLabel3 = view.FindViewById<TextView>(Resource.Id.minLabel3);
            _yawMaxLabel3 = view.FindViewById<TextView>(Resource.Id.maxLabel3);

            // Fills the six labels with the "---" placeholder until the first packet is shown.
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                _rollMinLabel1.Text = "---";
                _rollMaxLabel1.Text = "---";

                _PitchMinLabel2.Text = "---";
                _pitchMaxLabel2.Text = "---";

                _yawMinLabel3.Text = "---";
                _yawMaxLabel3.Text = "---";
            }, null);

        }

    }

    class RowItems
    {
        public LinearLayout RowLayout;
        public TextView Label;
        /// <summary>
        /// A fixed array of two slots, each null until assigned.
        /// </summary>
        public TextView[] Items = new TextView[2];
    }
}
