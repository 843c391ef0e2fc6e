/*
 * Turns Alpha6 packets from TelemetryHandler's Alpha6PropertyChanged event into label text, which
 * is written on the UI thread. The handler is attached only while the page is visible and not
 * paused: SetMenuVisibility records visibility in _isPageVisible and attaches or detaches the
 * handler, OnPause detaches it, and OnResume attaches it again from the recorded flag.
 * OnCreateView finds the labels and queues dash placeholders, which stay until the first packet
 * arrives. A single isInEvent flag drops packets while an earlier update is still queued.
 */
using System.ComponentModel;
using AirWare.UI.Util;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Shared;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Views.Telemetry.Dashboard
{
    /// <summary>
    /// Dashboard page for Alpha6 gyro telemetry: gyro, gain and attitude for each axis, plus volts
    /// and flight state.
    /// </summary>
    internal class TelemetryAlphaSixFragment : TelemetryBaseFragment
    {
        private TextView _rollAttitudeLabel;
        private TextView _rollGyroLabel;
        private TextView _rollGainLabel;
        private TextView _pitchAttitudeLabel;
        private TextView _pitchGyroLabel;
        private TextView _pitchGainLabel;
        private TextView _yawAttitudeLabel;
        private TextView _yawGyroLabel;
        private TextView _yawGainLabel;
        private TextView _voltsTextView;
        private TextView _statusTextView;
        private bool isInEvent;
        /// <summary>
        /// Mirrors the last SetMenuVisibility argument; OnResume reads this flag to decide whether
        /// to attach again.
        /// </summary>
        private bool _isPageVisible;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            _isPageVisible = menuVisible;

            if (menuVisible)
            {
                // Remove-then-add keeps exactly one attachment, so a repeated visible call never
                // doubles the UI posts.
                TelemetryHandler.GetInstance().Alpha6PropertyChanged -= TelemetryAlphaSixFragment_Alpha6PropertyChanged;
                TelemetryHandler.GetInstance().Alpha6PropertyChanged += TelemetryAlphaSixFragment_Alpha6PropertyChanged;
            }
            else
            {
                TelemetryHandler.GetInstance().Alpha6PropertyChanged -= TelemetryAlphaSixFragment_Alpha6PropertyChanged;
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            // _isPageVisible is left unchanged here, so OnResume can restore the subscription.
            TelemetryHandler.GetInstance().Alpha6PropertyChanged -= TelemetryAlphaSixFragment_Alpha6PropertyChanged;
        }

        public override void OnResume()
        {
            base.OnResume();
            if (_isPageVisible)
            {
                // If SetMenuVisibility(true) already attached the handler during the pause, this
                // removal first means resume still leaves only one attachment.
                TelemetryHandler.GetInstance().Alpha6PropertyChanged -= TelemetryAlphaSixFragment_Alpha6PropertyChanged;
                TelemetryHandler.GetInstance().Alpha6PropertyChanged += TelemetryAlphaSixFragment_Alpha6PropertyChanged;
            }
        }

        /// <summary>
        /// Events that arrive while an update is still pending are dropped, and the flag is cleared
        /// inside the posted UI work. The packet object itself is handed to the post, so the labels
        /// show whatever it holds when the post runs.
        /// </summary>
        private void TelemetryAlphaSixFragment_Alpha6PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Activity.IsFinishing) return;
            if (isInEvent) return;
            isInEvent = true;

            // Only sender is used; the event args are not read.
            var pkt = (Alpha6Gyro)sender;
            UpdateUI(pkt);

        }

        private void UpdateUI(Alpha6Gyro pkt)
        {
            // Every label write for a packet happens inside this single post.
            Application.SynchronizationContext.Post(_ => {
                    isInEvent = false;
                // Only the gyro readings depend on GyroFound; gains, attitudes, volts and state
                // are written in both cases.
                if (pkt.GyroFound)
                {
                    // Pitch shows gyroY and roll shows gyroX, so the label order does not follow
                    // the X, Y, Z field order.
                    _pitchGyroLabel.Text = $"{pkt.gyroY}";
                    _rollGyroLabel.Text = $"{pkt.gyroX}";
                    _yawGyroLabel.Text = $"{pkt.gyroZ}";
                }
                else
                {
                    // The same "---" placeholder that FindControls sets, so a packet with no gyro
                    // looks like a page with no data in these cells.
                    _pitchGyroLabel.Text = "---";
                    _rollGyroLabel.Text = "---";
                    _yawGyroLabel.Text = "---";
                }

                // The "H" suffix marks an axis in heading-hold mode.
                if (pkt.headingHoldPitch)
                {
                    // E.g. a gainPitch of 35 with heading hold shows "35 H", and without it shows
                    // "35".
                    _pitchGainLabel.Text = $"{pkt.gainPitch} H";
                }
                else
                {
                    _pitchGainLabel.Text = $"{pkt.gainPitch}";
                }

                if (pkt.headingHoldRoll)
                {
                    _rollGainLabel.Text = $"{pkt.gainRoll} H";
                }
                else
                {
                    _rollGainLabel.Text = $"{pkt.gainRoll}";
                }

                if (pkt.headingHoldYaw)
                {
                    _yawGainLabel.Text = $"{pkt.gainYaw} H";
                }
                else
                {
                    _yawGainLabel.Text = $"{pkt.gainYaw}";
                }

                // Attitudes have a space before the unit; e.g. an attRoll of 12 shows "12 Deg".
                _pitchAttitudeLabel.Text = $"{pkt.attPitch} Deg";
                _rollAttitudeLabel.Text = $"{pkt.attRoll} Deg";
                _yawAttitudeLabel.Text = $"{pkt.attYaw} Deg";
                // Unlike the other panel, the unit is appended with no space and the label is
                // looked up on every update.
                _voltsTextView.Text = $"{pkt.volts}" + ConfigureFragmentHelper.GetUnitLabel(UnitType.Volt);
                // The flight state is shown as its plain string form, with no unit.
                _statusTextView.Text = $"{pkt.state_FM}";
            },
                null);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated with no parent container; the fragment host attaches the returned view.
            View view = inflater.Inflate(Resource.Layout.TelemetryAlphaSixFragment, null);

            FindControls(view);
            UpdateShading(view);
            UpdateBkgColorForTheme(view, Resource.Id.Alpha6RootLayout);
            return view;
        }

        private void FindControls(View view)
        {
            // All fields must be assigned before the post below is queued, because the posted code
            // writes to these labels.
            _rollAttitudeLabel = view.FindViewById<TextView>(Resource.Id.RollAttitudeLabel);
            _rollGyroLabel = view.FindViewById<TextView>(Resource.Id.RollGyroLabel);
            _rollGainLabel = view.FindViewById<TextView>(Resource.Id.RollGainLabel);
            _pitchAttitudeLabel = view.FindViewById<TextView>(Resource.Id.PitchAttitudeLabel);
            _pitchGyroLabel = view.FindViewById<TextView>(Resource.Id.PitchGyroLabel);
            _pitchGainLabel = view.FindViewById<TextView>(Resource.Id.PitchGainLabel);
            _yawAttitudeLabel = view.FindViewById<TextView>(Resource.Id.YawAttitudeLabel);
            _yawGyroLabel = view.FindViewById<TextView>(Resource.Id.YawGyroLabel);
            _yawGainLabel = view.FindViewById<TextView>(Resource.Id.YawGainLabel);
            _voltsTextView = view.FindViewById<TextView>(Resource.Id.VoltsTextView);
            _statusTextView = view.FindViewById<TextView>(Resource.Id.StatusTextView);

            // Placeholder dashes are posted rather than set directly, so they land after the view
            // is created and returned.
            Application.SynchronizationContext.Post(_ =>
            {
                _rollAttitudeLabel.Text = "---";
                _rollGyroLabel.Text = "---";
                _rollGainLabel.Text = "---";
                _pitchAttitudeLabel.Text = "---";
                _pitchGyroLabel.Text = "---";
                _pitchGainLabel.Text = "---";
                _yawAttitudeLabel.Text = "---";
                _yawGyroLabel.Text = "---";
                _yawGainLabel.Text = "---";
                // The volts placeholder has no unit, while UpdateUI adds the volt unit label after
                // the value.
                _voltsTextView.Text = "---";
                _statusTextView.Text = "---";
            }, null);

        }
    }
}
