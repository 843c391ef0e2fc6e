/*
 * Shows altitude, speed and current from telemetry packets, plus four trim bars with signed
 * numeric labels, on one dashboard page. Text changes are posted through the application
 * SynchronizationContext rather than set directly inside the handlers. The telemetry subscriptions
 * follow menu visibility and are dropped in OnPause. The trim and flight-mode subscriptions, and
 * the four bar-to-label subscriptions, last from OnStart to OnStop. Physical trims 0 to 3 feed the
 * left vertical, left horizontal, right vertical and right horizontal bars, and horizontal bars
 * show the trim percentage negated.
 */
using System;
using System.Threading;
using Shared.DataStructures;
using AirWare.UI.Util;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.App;
using AirWare.UI.Controls;
using IXInterface.Constants;
using Shared.Events;
using static Android.Views.View;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Views.Telemetry.Dashboard
{
    class TelemetryAltitudeSpeedAmpsFragment : TelemetryBaseFragment
    {
        private TextView _altitudeValue;
        private TextView _speedValue;
        private TextView _currentValue;
        private Button _resetButton;
        /// <summary>
        /// Reentrancy flag for the altitude handler. Because updateUI only queues work and returns,
        /// the flag covers only the handler's own synchronous body, not the posted UI update.
        /// </summary>
        bool isInEvent = false;

        /// <summary>
        /// Subscriptions from each bar's ProgressObservable to its label. OnStop disposes them and
        /// sets them to null, and OnStart reads a null centre-left subscription as the sign that
        /// all four bars must be wired again.
        /// </summary>
        private IDisposable _centerLeftTrimProgressDisposable;
        private IDisposable _centerRightTrimProgressDisposable;
        private IDisposable _bottomRightTrimProgressDisposable;
        private IDisposable _bottomLeftTrimProgressDisposable;
        /// <summary>
        /// Replaced each time the Wire methods run. _lv, _lh, _rv and _rh hold physical trims 0, 1,
        /// 2 and 3, matching the switch in OnTrimClickEvent.
        /// </summary>
        private CustomProgressBar _lvProgressBar;
        private CustomProgressBar _rvProgressBar;
        private CustomProgressBar _rhProgressBar;
        private CustomProgressBar _lhProgressBar;
        /// <summary>
        /// Root view inflated in OnCreateView and kept so that OnStart can rewire the bars after
        /// OnStop. It is null before the first OnCreateView, which makes OnStart skip the rewiring.
        /// </summary>
        private View view;
        private TextView _centerLeftTrimProgressLbl;
        private TextView _centerRightTrimProgressLbl;
        private TextView _bottomRightTrimProgressLbl;
        private TextView _bottomLeftTrimProgressLbl;

        // Cached display labels
        private string _distanceLabel;
        private string _velocityLabel;
        private string _ampLabel;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Unit labels are read once per fragment creation. Every later text update reuses
            // them, so they stay as they were when OnCreate ran.
            _distanceLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Altitude);
            _velocityLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Velocity);
            _ampLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Current);
        }

        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            // Hiding the page drops only the packet handler. Showing it removes each handler
            // before adding it again, so repeated calls, for example from OnResume, leave exactly
            // one subscription per event.
            if (menuVisible == false)
            {
                TelemetryHandler.GetInstance().AltitudeSpeedCurrentPropertyChanged -= TelemetryAltitudeSpeedAmpsFragment_AltitudeSpeedCurrentPropertyChanged;
            }
            else
            {
                TelemetryHandler.GetInstance().AltitudeSpeedCurrentPropertyChanged -= TelemetryAltitudeSpeedAmpsFragment_AltitudeSpeedCurrentPropertyChanged;
                TelemetryHandler.GetInstance().AltitudeSpeedCurrentPropertyChanged += TelemetryAltitudeSpeedAmpsFragment_AltitudeSpeedCurrentPropertyChanged;

                TelemetryHandler.GetInstance().RefreshChanged -= TelemetryAltitudeSpeedAmpsFragment_RefreshChanged;
                TelemetryHandler.GetInstance().RefreshChanged += TelemetryAltitudeSpeedAmpsFragment_RefreshChanged;
            }
        }

        private void TelemetryAltitudeSpeedAmpsFragment_RefreshChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Puts the "---" placeholder in front of each cached unit label. This handler reads
            // neither argument, so InitializeViews can call it with null to seed the text views.
            Application.SynchronizationContext.Post(_ =>
            {
                _altitudeValue.Text = "---" + " " + _distanceLabel;
                _speedValue.Text = "---" + " " + _velocityLabel;
                _currentValue.Text = "---" + " " + _ampLabel;
            }, null);
        }

        /**
         *  This function user synchronizationContext to post to the UI thread.
         *  It is possible that this function is invoked when the Telemetry Activity has switch to an other
         *  Activity such as Radio Activity. This result in App Crash since application can invoke a null view.
         * */
        private void TelemetryAltitudeSpeedAmpsFragment_AltitudeSpeedCurrentPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (Activity.IsFinishing == true)
            {
                return;
            }

            // Drops a packet that arrives while an earlier call is still inside this method, and
            // logs that it did.
            if (isInEvent == true)
            {
                System.Diagnostics.Debug.WriteLine("isInEvent=true.  very no good ");
                return;
            }
            isInEvent = true;
            // The packet itself is the event sender. A sender of any other type makes this cast
            // throw.
            var pkt = (AltitudeSpeedCurrent)sender;
            updateUI(pkt);

            isInEvent = false;
        }

        private void updateUI(AltitudeSpeedCurrent pkt)
        {
            Application.SynchronizationContext.Post(_ =>
            {
                // Altitude uses one decimal place, for example 123.456 becomes "123.5" followed by
                // a space and the unit label. A packet whose AltitudeFound flag is false shows
                // "---" instead.
                _altitudeValue.Text = ((pkt.AltitudeFound) ? string.Format("{0:F1}", pkt.Altitude) : "---") + " " + _distanceLabel;
                // Speed and current use default formatting. Each falls back to "---"
                // independently, based on its own Found flag.
                _speedValue.Text = ((pkt.SpeedFound) ? string.Format("{0}", pkt.Speed) : "---") + " " + _velocityLabel;
                _currentValue.Text = ((pkt.CurrentFound) ? string.Format("{0}", pkt.Current) : "---") + " " + _ampLabel;
            }, null);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.TelemetryAltitudeSpeedAmps, null);

            InitializeViews(view);
            // The same handlers are also added here. OnStart removes and re-adds them right after,
            // so only one subscription of each survives a normal create-then-start sequence.
            DashboardActivity.TrimClickEvent += OnTrimClickEvent;
            DashboardActivity.FlightModeEvent += OnFlightModeEvent;
            UpdateBkgColorForTheme(view, Resource.Id.ASARootLayout);


            _resetButton.Click += OnResetButtonClickEvent;

            return view;
        }

        void OnResetButtonClickEvent(object sender, EventArgs e)
        {
            // The button only asks the handler to capture a base altitude. It does not change any
            // label itself.
            TelemetryHandler.GetInstance().CaptureBaseAltitude();
        }

        void OnFlightModeEvent(object sender, FlightModeEvent flightModeEvent)
        {
            // The trim percentages are read from the model on a pool thread. PerformTrimUpdate
            // then posts the bar assignments to the UI thread.
            System.Threading.ThreadPool.QueueUserWorkItem(_ =>
            {
                PerformTrimUpdate();
            });
        }

        void OnTrimClickEvent(object sender, TrimClickEvent evt)
        {
            // Turns the event's logical trim into a physical index. For example, physical 1
            // selects the left horizontal bar. Any index outside 0 to 3 yields null and the click
            // is ignored.
            var pbar = TrimUtils.MapLogicalTrimToPhysical((Trim)evt.TrimId) switch
            {
                0 => _lvProgressBar,
                1 => _lhProgressBar,
                2 => _rvProgressBar,
                3 => _rhProgressBar,
                _ => null
            };

            if (pbar != null)
            {
                // Horizontal bars get the negated value, so a PercentAwayFromZero of 25 shows as
                // -25 on a horizontal bar and as 25 on a vertical one. Setting Progress also
                // drives the bar's label through its ProgressObservable subscription.
                pbar.Progress = ShouldInvertTrimForProgressBar(pbar) ? -(evt.PercentAwayFromZero) : (evt.PercentAwayFromZero);
            }
        }


        void InitializeViews(View view)
        {
            //create Progress Bar
            WireProgressToLabelCenterLeftTrimProgressBar(0, Resource.Id.CenterLeftTrimProgressBar, Resource.Id.CenterLeftTrimLabel, view);
            // The physical indices passed here (centre-left 0, bottom-left 1, centre-right 2,
            // bottom-right 3) must stay in step with the switch in OnTrimClickEvent and with
            // PerformTrimUpdate.
            WireProgressToLabelBottomLeftTrimProgressBar(1, Resource.Id.BottomLeftTrimProgressBar, Resource.Id.BottomLeftTrimLabel, view);
            WireProgressToLabelCenterRightTrimProgressBar(2, Resource.Id.CenterRightTrimProgressBar, Resource.Id.CenterRightTrimLabel, view);
            WireProgressToLabelBottomRightTrimProgressBar(3, Resource.Id.BottomRightTrimProgressBar, Resource.Id.BottomRightTrimLabel, view);

            _altitudeValue = view.FindViewById<TextView>(Resource.Id.altitudeLabel);
            _speedValue = view.FindViewById<TextView>(Resource.Id.speedlabel);
            _currentValue = view.FindViewById<TextView>(Resource.Id.currentLabel);
            _resetButton = view.FindViewById<Button>(Resource.Id.resetButton);

            // post "---" string to textview
            TelemetryAltitudeSpeedAmpsFragment_RefreshChanged(this, null);
        }

        public override void OnResume()
        {
            base.OnResume();
            // OnPause removed both telemetry handlers, so a visible page subscribes again here. It
            // also refreshes the bars from the model in case trims changed while paused.
            if (IsMenuVisible)
                SetMenuVisibility(true);
            PerformTrimUpdate();
        }

        public override void OnStart()
        {
            base.OnStart();
            // Removing before adding keeps a single subscription even when OnStart runs again
            // after OnStop, or after OnCreateView has already subscribed.
            DashboardActivity.TrimClickEvent -= OnTrimClickEvent;
            DashboardActivity.TrimClickEvent += OnTrimClickEvent;
            DashboardActivity.FlightModeEvent -= OnFlightModeEvent;
            DashboardActivity.FlightModeEvent += OnFlightModeEvent;

            // On the first start the bars were already wired by InitializeViews, so the
            // subscription is non-null and nothing is redone. After OnStop has disposed and nulled
            // it, all four bars and labels are wired again on the kept view.
            if (view != null && _centerLeftTrimProgressDisposable == null)
            {
                WireProgressToLabelCenterLeftTrimProgressBar(0, Resource.Id.CenterLeftTrimProgressBar, Resource.Id.CenterLeftTrimLabel, view);
                WireProgressToLabelBottomLeftTrimProgressBar(1, Resource.Id.BottomLeftTrimProgressBar, Resource.Id.BottomLeftTrimLabel, view);
                WireProgressToLabelCenterRightTrimProgressBar(2, Resource.Id.CenterRightTrimProgressBar, Resource.Id.CenterRightTrimLabel, view);
                WireProgressToLabelBottomRightTrimProgressBar(3, Resource.Id.BottomRightTrimProgressBar, Resource.Id.BottomRightTrimLabel, view);
            }
        }

        public override void OnPause()
        {
            base.OnPause();
            // Both telemetry handlers are removed here. SetMenuVisibility restores them from
            // OnResume when the page is visible.
            TelemetryHandler.GetInstance().RefreshChanged -= TelemetryAltitudeSpeedAmpsFragment_RefreshChanged;
            TelemetryHandler.GetInstance().AltitudeSpeedCurrentPropertyChanged -= TelemetryAltitudeSpeedAmpsFragment_AltitudeSpeedCurrentPropertyChanged;
        }

        // When the robot goes into the background, there is no guarantee that onPause() will be called or that it will return before the new activity becomes active.
        // This may lead to a situation in which resources are in use by two activities at the same time.
        // This is will cause pointer to fail if (objects are deleted in onPause or onDestroy)
        // The only sure method is by using onStop().
        public override void OnStop()
        {
            base.OnStop();
            // These subscriptions are tied to OnStart and OnStop. Removing them here prevents trim
            // clicks or flight-mode changes from reaching the fragment while it is stopped.
            DashboardActivity.TrimClickEvent -= OnTrimClickEvent;
            DashboardActivity.FlightModeEvent -= OnFlightModeEvent;

            // Disposing the progress subscriptions stops label updates for views that may be torn
            // down. OnStart creates them again.
            _centerLeftTrimProgressDisposable?.Dispose();
            _centerLeftTrimProgressDisposable = null;

            _centerRightTrimProgressDisposable?.Dispose();
            _centerRightTrimProgressDisposable = null;

            _bottomRightTrimProgressDisposable?.Dispose();
            _bottomRightTrimProgressDisposable = null;

            _bottomLeftTrimProgressDisposable?.Dispose();
            _bottomLeftTrimProgressDisposable = null;
        }

        CustomProgressBar InitilalizeProgressbar(byte trim, int progressId, int labelId, View view)
        {
            var pbar = view.FindViewById<CustomProgressBar>(progressId);

            // The layout position is physical, while the model is keyed by logical device IDs, so
            // the trim is mapped before it is read.
            DEVID devId = TrimUtils.MapPhysicalToLogicalDevId(trim);

            var percnetage = GetTrimPercentageForTrim(devId);
            // Horizontal bars display the model percentage negated. For example, a model value of
            // 40 appears as -40.
            if (ShouldInvertTrimForProgressBar(pbar))
            {
                percnetage = -(percnetage);
            }

            pbar.Progress = percnetage;
            // The bar range is -100 to 100, symmetric around a centred trim.
            pbar.MaxPosition = 100;
            pbar.MinPosition = -100;
            return pbar;
        }

        void WireProgressToLabelBottomRightTrimProgressBar(byte trim, int progressId, int labelId, View view)
        {
            _rhProgressBar = InitilalizeProgressbar(trim, progressId, labelId, view);
            _bottomRightTrimProgressLbl = view.FindViewById<TextView>(labelId);
            // The initial label shows Progress with no sign. Only later changes from the
            // subscription add a "+" prefix.
            _bottomRightTrimProgressLbl.Text = string.Format("{0}", _rhProgressBar.Progress);

            _bottomRightTrimProgressDisposable = _rhProgressBar.ProgressObservable.Subscribe((value) =>
            {
                // The sign prefix is computed before posting, so the posted action uses the value
                // it was given. For example, 12 becomes "+12", -5 stays "-5", and 0 stays "0".
                string str = value > 0 ? "+" : "";

                Application.SynchronizationContext.Post(_ =>
                {
                    _bottomRightTrimProgressLbl.Text = string.Format("{0}{1}", str, value);
                }, null);
            });
        }

        void WireProgressToLabelCenterRightTrimProgressBar(byte trim, int progressId, int labelId, View view)
        {
            _rvProgressBar = InitilalizeProgressbar(trim, progressId, labelId, view);
            _centerRightTrimProgressLbl = view.FindViewById<TextView>(labelId);
            // This method follows the same pattern as the bottom-right wiring, but for the right
            // vertical bar and its label.
            _centerRightTrimProgressLbl.Text = string.Format("{0}", _rvProgressBar.Progress);

            _centerRightTrimProgressDisposable = _rvProgressBar.ProgressObservable.Subscribe((value) =>
            {
                string str = (value > 0) ? "+" : "";
                Application.SynchronizationContext.Post(_ =>
                {
                    _centerRightTrimProgressLbl.Text = string.Format("{0}{1}", str, value);
                }, null);
            });
        }

        void WireProgressToLabelCenterLeftTrimProgressBar(byte trim, int progressId, int labelId, View view)
        {
            _lvProgressBar = InitilalizeProgressbar(trim, progressId, labelId, view);
            _centerLeftTrimProgressLbl = view.FindViewById<TextView>(labelId);
            // This method follows the same pattern for the left vertical bar, and its subscription
            // is the one OnStart checks to decide whether rewiring is needed.
            _centerLeftTrimProgressLbl.Text = string.Format("{0}", _lvProgressBar.Progress);

            _centerLeftTrimProgressDisposable = _lvProgressBar.ProgressObservable.Subscribe((value) =>
            {
                string str = (value > 0) ? "+" : "";

                Application.SynchronizationContext.Post(_ =>
                {
                    _centerLeftTrimProgressLbl.Text = string.Format("{0}{1}", str, value);
                }, null);
            });
        }

        void WireProgressToLabelBottomLeftTrimProgressBar(byte trim, int progressId, int labelId, View view)
        {
            _lhProgressBar = InitilalizeProgressbar(trim, progressId, labelId, view);
            _bottomLeftTrimProgressLbl = view.FindViewById<TextView>(labelId);
            // This method follows the same pattern for the left horizontal bar and its label.
            _bottomLeftTrimProgressLbl.Text = string.Format("{0}", _lhProgressBar.Progress);

            _bottomLeftTrimProgressDisposable = _lhProgressBar.ProgressObservable.Subscribe((value) =>
            {
                string str = (value > 0) ? "+" : "";
                Application.SynchronizationContext.Post(_ =>
                {
                    _bottomLeftTrimProgressLbl.Text = string.Format("{0}{1}", str, value);
                }, null);
            });
        }

        void PerformTrimUpdate()
        {
            // Map physical trim IDs (0-3) to logical DEVIDs (used for GenericModel)
            DEVID physicalToLogicalLeftVert = TrimUtils.MapPhysicalToLogicalDevId(0);
            DEVID physicalToLogicalRightVert = TrimUtils.MapPhysicalToLogicalDevId(2);
            DEVID physicalToLogicalLeftHoriz = TrimUtils.MapPhysicalToLogicalDevId(1);
            DEVID physicalToLogicalRightHoriz = TrimUtils.MapPhysicalToLogicalDevId(3);

            // The model is read on whichever thread calls this method, which is the UI thread from
            // OnResume or a pool thread from OnFlightModeEvent. Only the bar assignments are
            // posted to the UI thread.
            int lvPercent = GetTrimPercentageForTrim(physicalToLogicalLeftVert);
            int rvPercent = GetTrimPercentageForTrim(physicalToLogicalRightVert);
            int lhPercent = GetTrimPercentageForTrim(physicalToLogicalLeftHoriz);
            int rhPercent = GetTrimPercentageForTrim(physicalToLogicalRightHoriz);

            Application.SynchronizationContext.Post(_ =>
            {
                // The same inversion rule used by InitilalizeProgressbar and OnTrimClickEvent
                // applies here. Each Progress change also updates its label through the bar's
                // observable.
                _lvProgressBar.Progress = ShouldInvertTrimForProgressBar(_lvProgressBar) ? -(lvPercent) : (lvPercent);
                _rvProgressBar.Progress = ShouldInvertTrimForProgressBar(_rvProgressBar) ? -(rvPercent) : (rvPercent);
                _lhProgressBar.Progress = ShouldInvertTrimForProgressBar(_lhProgressBar) ? -(lhPercent) : (lhPercent);
                _rhProgressBar.Progress = ShouldInvertTrimForProgressBar(_rhProgressBar) ? -(rhPercent) : (rhPercent);
            }, null);
        }

        static int GetTrimPercentageForTrim(DEVID trimId)
        {
            // Reads the trim percentage for a logical device from the generic model returned by
            // Globals.
            return Globals.GetGenericModel().GetTrimPercentage(trimId, -1);
        }

        static bool ShouldInvertTrimForProgressBar(CustomProgressBar bar)
        {
            // A bar's orientation alone decides whether trim values are shown negated.
            return bar.IsHorizontal;
        }
    }
}
