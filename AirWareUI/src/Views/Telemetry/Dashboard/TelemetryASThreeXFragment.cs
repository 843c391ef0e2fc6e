/*
 * Shows AS3X gyro telemetry on a dashboard page: for roll, pitch and yaw it shows a rate, heading
 * and actual value, each as a percent, plus the name of the current flight mode. Packets arrive
 * through TelemetryHandler's AS3XPropertyChanged event, which is attached only while the page is
 * visible and not paused, and UpdateUI posts the label writes to the UI thread. The flight-mode
 * label is filled from two places: UpdateSelectedModelText reads the switch position on each
 * resume, and a subscription created in OnCreateView updates it on every flight-mode event. The
 * label fields are set only by FindControls, so UpdateUI relies on OnCreateView having run.
 */
using System.ComponentModel;
using System;
using AirWare.UI.Util;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.ChannelProcessor.Telemetry;
using IXInterface.Constants;
using ModelLib.GenericModel;
using Shared;
using Shared.Events;

namespace AirWare.UI.Views.Telemetry.Dashboard
{
    internal partial class TelemetryASThreeXFragment : TelemetryBaseFragment
    {

        private TextView _rollRateLabel;
        private TextView _rollHeadingLabel;
        private TextView _rollActualLabel;
        private TextView _pitchRateLabel;
        private TextView _pitchHeadingLabel;
        private TextView _pitchActuaLabel;
        private TextView _yawRateLabel;
        private TextView _yawHeadingLabel;
        private TextView _yawActuaLabel;
        /// <summary>
        /// True from the moment a packet is accepted until its posted UI work starts; packets that
        /// arrive in between are dropped, not queued.
        /// </summary>
        private bool isInEvent;

        /// <summary>
        /// Stays null until the first OnResume, which is why the flight-mode callback checks it
        /// before use.
        /// </summary>
        private Model _selectedModel;
        private TextView _flightMode;
        private IObservable<FlightModeEvent> _flightModeChangedObservable;
        /// <summary>
        /// Holds the flight-mode subscription; it is replaced in SubscribeToFlightMode and disposed
        /// in OnDestroy.
        /// </summary>
        private IDisposable _Subscription;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);

            if (menuVisible)
            {
                // Removing the handler before adding it keeps a single attachment when visibility
                // is reported more than once, so one packet posts only one update.
                TelemetryHandler.GetInstance().AS3XPropertyChanged -= TelemetryASThreeXFragment_AS3XPropertyChanged;
                TelemetryHandler.GetInstance().AS3XPropertyChanged += TelemetryASThreeXFragment_AS3XPropertyChanged;
            }
            else
            {
                TelemetryHandler.GetInstance().AS3XPropertyChanged -= TelemetryASThreeXFragment_AS3XPropertyChanged;
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            // Detached on pause even if the page is still visible; OnResume attaches it again
            // through SetMenuVisibility.
            TelemetryHandler.GetInstance().AS3XPropertyChanged -= TelemetryASThreeXFragment_AS3XPropertyChanged;
        }

        public override void OnResume()
        {
            base.OnResume();
            // IsMenuVisible holds the last value passed to SetMenuVisibility, so only a page that
            // was visible before the pause is attached again.
            if (IsMenuVisible)
                SetMenuVisibility(true);
            // Reloads the selected model on every resume, so the name matches the model and switch
            // position at that moment.
            UpdateSelectedModelText();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Disposed only in OnDestroy, not on pause, so flight-mode names keep updating while
            // the page is paused.
            _Subscription?.Dispose();
        }

        private void TelemetryASThreeXFragment_AS3XPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.Activity.IsFinishing) return;
            if (isInEvent)
                return;
            isInEvent = true;
            // Only sender is read, cast to AS3XPacket. The packet object itself is handed on, so
            // the labels show its fields as they are when the post runs.
            UpdateUI((AS3XPacket)sender);
        }

        /// <summary>
        /// Every value is shown as a percent. isInEvent is cleared here, so the next packet is
        /// shown.
        /// </summary>
        private void UpdateUI(AS3XPacket pkt)
        {
            Application.SynchronizationContext.Post(_ => {
                    {
                        isInEvent = false;
                        // The rate labels show the gain fields; e.g. a gainRoll of 40 appears as
                        // "40 %".
                        _rollRateLabel.Text = $"{pkt.gainRoll} %";
                        _rollHeadingLabel.Text = $"{pkt.headRoll} %";
                        _rollActualLabel.Text = $"{pkt.activeRoll} %";

                        _pitchRateLabel.Text = $"{pkt.gainPitch} %";
                        _pitchHeadingLabel.Text = $"{pkt.headPitch} %";
                        _pitchActuaLabel.Text = $"{pkt.activePitch} %";

                        _yawRateLabel.Text = $"{pkt.gainYaw} %";
                        _yawHeadingLabel.Text = $"{pkt.headYaw} %";
                        _yawActuaLabel.Text = $"{pkt.activeYaw} %";

                    }
                },
                null);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryASThreeXFragment, null);

            FindControls(view);
            // The subscription is made with the view, before any resume, so events can arrive
            // while _selectedModel is still null.
            SubscribeToFlightMode();
            UpdateShading(view);
            UpdateBkgColorForTheme(view, Resource.Id.AS3XRootLayout);
            return view;
        }

        private void FindControls(View view)
        {
            _rollRateLabel = view.FindViewById<TextView>(Resource.Id.RollRateLabel);
            _rollHeadingLabel = view.FindViewById<TextView>(Resource.Id.RollHeadingLabel);
            _rollActualLabel = view.FindViewById<TextView>(Resource.Id.RollActualLabel);
            _pitchRateLabel = view.FindViewById<TextView>(Resource.Id.PitchRateLabel);
            _pitchHeadingLabel = view.FindViewById<TextView>(Resource.Id.PitchHeadingLabel);
            _pitchActuaLabel = view.FindViewById<TextView>(Resource.Id.PitchActualLabel);
            _yawRateLabel = view.FindViewById<TextView>(Resource.Id.YawRateLabel);
            _yawHeadingLabel = view.FindViewById<TextView>(Resource.Id.YawHeadingLabel);
            _yawActuaLabel = view.FindViewById<TextView>(Resource.Id.YawActualLabel);
            _flightMode = view.FindViewById<TextView>(Resource.Id.FlightMode);
        }

        private void UpdateSelectedModelText()
        {
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();

            // The current switch position is used as the key into the model's flight-mode names; a
            // position with no name shows blank text.
            ushort position = Globals.ixCp.GetDevicePosition(DEVID.DEVID_FLIGHTMODES);

            // E.g. position 2 shows the name stored under key 2, if the model has one.
            if (_selectedModel.FlightModeDisplayName.ContainsKey(position)) {
                _flightMode.Text = _selectedModel.FlightModeDisplayName[position];
            } else {
                _flightMode.Text = String.Empty;
            }
        }

        private void SubscribeToFlightMode()
        {
            // Any earlier subscription is disposed first, because OnCreateView can run again for
            // the same fragment.
            _Subscription?.Dispose();
            _flightModeChangedObservable = Globals.cpEvents.GetFlightModeChangedObservable();
            _Subscription = _flightModeChangedObservable.Subscribe(flightModeEvent => {
                // Each event is posted to the UI thread before the label is touched.
                Application.SynchronizationContext.Post(_ => {
                        // _selectedModel is set only in OnResume, so events that arrive before the
                        // first resume are ignored.
                        if (_selectedModel != null && flightModeEvent != null && _flightMode != null) {
                            // If the model has that flight mode number
                            if (_selectedModel.FlightModeDisplayName.ContainsKey(flightModeEvent.FlightMode)) {
                                // Keyed by the event's FlightMode value rather than by a fresh
                                // read of the device position.
                                _flightMode.Text = _selectedModel.FlightModeDisplayName[flightModeEvent.FlightMode];
                            } else {
                                _flightMode.Text = String.Empty;
                            }
                        }
                    },
                    null);
            });
        }
    }
}
