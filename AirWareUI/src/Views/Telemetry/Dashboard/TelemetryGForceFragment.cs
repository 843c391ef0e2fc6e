/*
 * Builds dashboard pages that show live telemetry: G-force readings with their minimum and
 * maximum, power box voltages and capacities, turbine status, and the raw fields of three
 * user-defined packet types. Each page inflates its layout in OnCreateView and stores its
 * TextViews in FindControls. It listens to one change event of the shared TelemetryHandler
 * instance only while its menu is visible and it is resumed. Handlers set an isInEvent flag and
 * post a single label update to the application's main-thread synchronization context, and further
 * events are dropped until that posted callback clears the flag.
 */
using System;
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.ChannelProcessor.Telemetry;
using AirWare.UI.Util;

namespace AirWare.UI.Views.Telemetry.Dashboard
{
    /// <summary>
    /// G-force page. Its update ignores the event sender and reads the handler's oMinMaxGForce only
    /// when the posted callback runs, so the labels show the newest values even when intermediate
    /// events were dropped.
    /// </summary>
    internal class TelemetryGForceFragment : TelemetryBaseFragment
    {
        /// <summary>
        /// Per-axis extreme labels, filled from Max_X..Min_Z as two-decimal text. They are assigned
        /// in FindControls and stay null until OnCreateView has run.
        /// </summary>
        private TextView _xAxisMaxLabel;
        private TextView _xAxisMinLabel;
        private TextView _yAxisMaxLabel;
        private TextView _yAxisMinLabel;
        private TextView _zAxisMaxLabel;
        private TextView _zAxisMinLabel;
        /// <summary>
        /// Current per-axis readings, shown with an axis prefix such as "X: 1.25".
        /// </summary>
        private TextView _xlabel;
        private TextView _ylabel;
        private TextView _zlabel;
        /// <summary>
        /// Set by the handler when it queues an update and cleared when that queued callback
        /// starts, so at most one update is waiting at a time and events arriving in between are
        /// discarded.
        /// </summary>
        private bool isInEvent;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Returns without queuing anything when the activity is finishing or an update is already
        /// pending. Neither sender nor e is read, because the values come from the handler at
        /// update time.
        /// </summary>
        private void TelemetryGForceFragment_GForcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.Activity.IsFinishing) return;
            if (isInEvent)
                return;
            isInEvent = true;
            UpdateUI();
        }

        /// <summary>
        /// Subscribes when the page becomes menu-visible and unsubscribes when it stops being so.
        /// The removal before the add keeps the handler attached at most once, since removing a
        /// delegate that is not attached leaves the event unchanged. Without it, repeated true
        /// calls would stack the handler and run it several times per event.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            if (!menuVisible)
                TelemetryHandler.GetInstance().GForcePropertyChanged -= TelemetryGForceFragment_GForcePropertyChanged;
            else
            {
                TelemetryHandler.GetInstance().GForcePropertyChanged -= TelemetryGForceFragment_GForcePropertyChanged;
                TelemetryHandler.GetInstance().GForcePropertyChanged += TelemetryGForceFragment_GForcePropertyChanged;
            }    
        }

        /// <summary>
        /// Unsubscribes on pause whatever the menu visibility is, so a paused page gets no events
        /// until OnResume.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            TelemetryHandler.GetInstance().GForcePropertyChanged -= TelemetryGForceFragment_GForcePropertyChanged;
        }

        /// <summary>
        /// Restores the subscription dropped in OnPause, but only when the menu is visible. It goes
        /// through SetMenuVisibility(true) so the remove-then-add step applies.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (IsMenuVisible)
                SetMenuVisibility(true);
        }

        /// <summary>
        /// TextViews may only be changed on the main thread, so the label work is posted to the
        /// application's synchronization context instead of running on the event's thread.
        /// </summary>
        private void UpdateUI()
        {
            Android.App.Application.SynchronizationContext.Post(_ => 
            {
                // Cleared first inside the callback, so an event that arrives while the labels are
                // being written can queue the next update.
                isInEvent = false;

                // Read at run time rather than captured by the handler. pkt holds the latest raw
                // reading, and Max_* and Min_* hold the extremes.
                MinMaxGForce mm_values = TelemetryHandler.GetInstance().oMinMaxGForce;

                // F2 rounds to two decimals in the current culture. For example, 0.987 becomes "X:
                // 0.99" and -1.5 becomes "X: -1.50".
                _xlabel.Text = string.Format("X: {0:F2}", mm_values.pkt.GForceX);
                _ylabel.Text = string.Format("Y: {0:F2}", mm_values.pkt.GForceY);
                _zlabel.Text = string.Format("Z: {0:F2}", mm_values.pkt.GForceZ);

                _xAxisMaxLabel.Text = string.Format("{0:F2}", mm_values.Max_X);
                _yAxisMaxLabel.Text = string.Format("{0:F2}", mm_values.Max_Y);
                _zAxisMaxLabel.Text = string.Format("{0:F2}", mm_values.Max_Z);

                _xAxisMinLabel.Text = string.Format("{0:F2}", mm_values.Min_X);
                _yAxisMinLabel.Text = string.Format("{0:F2}", mm_values.Min_Y);
                _zAxisMinLabel.Text = string.Format("{0:F2}", mm_values.Min_Z);

            }, null);                     
        }

        /// <summary>
        /// Inflates with no parent, so the returned view is not attached and the inflater does not
        /// apply the root's XML layout parameters. Controls are found before the theme background
        /// is set on GForceRootLayout. This page has no shading step.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryGForceFragment, null);

            FindControls(view);                   

            UpdateBkgColorForTheme(view, Resource.Id.GForceRootLayout);
            return view;
        }

        /// <summary>
        /// Each id must exist in the inflated layout. FindViewById returns null otherwise, and the
        /// posted update would then fail when it sets Text.
        /// </summary>
        private void FindControls(View view)
        {
            _xAxisMaxLabel = view.FindViewById<TextView>(Resource.Id.XAxisMaxLabel);
            _xAxisMinLabel = view.FindViewById<TextView>(Resource.Id.XAxisMinLabel);

            _yAxisMaxLabel = view.FindViewById<TextView>(Resource.Id.YAxisMaxLabel);
            _yAxisMinLabel = view.FindViewById<TextView>(Resource.Id.YAxisMinLabel);

            _zAxisMaxLabel = view.FindViewById<TextView>(Resource.Id.ZAxisMaxLabel);
            _zAxisMinLabel = view.FindViewById<TextView>(Resource.Id.ZAxisMinLabel);

            _xlabel = view.FindViewById<TextView>(Resource.Id.Xlabel);
            _ylabel = view.FindViewById<TextView>(Resource.Id.Ylabel);
            _zlabel = view.FindViewById<TextView>(Resource.Id.Zlabel);
        }
    }

    internal partial class TelemetryPowerBoxFragment : TelemetryBaseFragment
    {
        /// <summary>
        /// The first two labels show volt1 and volt2 with the volt unit, and the last two show
        /// capacity1 and capacity2 with the percentage unit.
        /// </summary>
        private TextView _batteryOneLabel;
        private TextView _batteryTwoLabel;
        private TextView _batteryThreeLabel;
        private TextView _batteryFourLabel;
        /// <summary>
        /// Same single-pending-update flag as the G-force page, cleared when the posted callback
        /// starts.
        /// </summary>
        private bool isInEvent = false;

        /// <summary>
        /// Unit suffixes are looked up once in OnCreate through ConfigureFragmentHelper. A changed
        /// unit setting appears only after the fragment is created again.
        /// </summary>
        private string _voltLabel;
        private string _capacityLabel;
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _voltLabel = ConfigureFragmentHelper.GetUnitLabel(Shared.StorageModels.Telemetry.Configuration.UnitType.Volt);
            _capacityLabel = ConfigureFragmentHelper.GetUnitLabel(Shared.StorageModels.Telemetry.Configuration.UnitType.Percentage);
        }

        /// <summary>
        /// Same remove-then-add rule as the other pages, keeping at most one
        /// PowerBoxPropertyChanged subscription while visible and none while hidden.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            if (!menuVisible)
                TelemetryHandler.GetInstance().PowerBoxPropertyChanged -= TelemetryPowerBoxFragment_PowerBoxPropertyChanged;
            else
            {
                TelemetryHandler.GetInstance().PowerBoxPropertyChanged -= TelemetryPowerBoxFragment_PowerBoxPropertyChanged;
                TelemetryHandler.GetInstance().PowerBoxPropertyChanged += TelemetryPowerBoxFragment_PowerBoxPropertyChanged;
            }
        }

        /// <summary>
        /// Unsubscribes whenever the page pauses. OnResume subscribes again only if the menu is
        /// visible.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            TelemetryHandler.GetInstance().PowerBoxPropertyChanged -= TelemetryPowerBoxFragment_PowerBoxPropertyChanged;
        }

        public override void OnResume()
        {
            base.OnResume();
            if (IsMenuVisible)
                SetMenuVisibility(true);
        }

        /// <summary>
        /// The event's sender must be a PowerBoxPacket, because it is cast directly and passed on
        /// as the data to display.
        /// </summary>
        private void TelemetryPowerBoxFragment_PowerBoxPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.Activity.IsFinishing) return;
            if (isInEvent)
                return;
            isInEvent = true;
            updateUI((PowerBoxPacket)sender);
        }

        /// <summary>
        /// The lambda captures the packet from the event that queued the update and reads its
        /// fields when the callback runs. Values use their default ToString. For example, a volt1
        /// of 7.4 shows as "7.4", a space, then the volt label.
        /// </summary>
        private void updateUI(PowerBoxPacket pkt)
        {
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                isInEvent = false;
                _batteryOneLabel.Text = string.Format("{0}", pkt.volt1) + " " + _voltLabel;
                _batteryTwoLabel.Text = string.Format("{0}", pkt.volt2) + " " + _voltLabel;
                _batteryThreeLabel.Text = string.Format("{0}", pkt.capacity1) + " " + _capacityLabel;
                _batteryFourLabel.Text = string.Format("{0}", pkt.capacity2) + " " + _capacityLabel;
            }, null);

        }

        /// <summary>
        /// Shading is applied to the inflated view before the theme background is set on
        /// PBoxRootLayout.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryPowerBoxFragment, null);

            FindControls(view);

            UpdateShading(view);
            UpdateBkgColorForTheme(view, Resource.Id.PBoxRootLayout);
            return view;
        }

        private void FindControls(View view)
        {
            _batteryOneLabel = view.FindViewById<TextView>(Resource.Id.BatteryOneLabel);
            _batteryTwoLabel = view.FindViewById<TextView>(Resource.Id.BatteryTwoLabel);
            _batteryThreeLabel = view.FindViewById<TextView>(Resource.Id.BatteryThreeLabel);
            _batteryFourLabel = view.FindViewById<TextView>(Resource.Id.BatteryFourLabel);
        }
    }

    /// <summary>
    /// Smoke/EL page. It looks up battery, G-force, countdown and cut-off labels and a connected
    /// checkbox, but nothing in this class writes to them, so they show whatever the layout
    /// defines.
    /// </summary>
    internal class TelemetrySmokeELFragment : TelemetryBaseFragment
    {
        private TextView _BatteryLabel;
        private TextView _gForceLabel;
        private TextView _countDownLabel;
        private TextView _cutOffLabel;
        private CheckBox _checkboxConnected;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }     

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetrySmokeELFragment, null);

            FindControls(view);          
            return view;
        }

        private void FindControls(View view)
        {
            _BatteryLabel = view.FindViewById<TextView>(Resource.Id.BatteryLabel);
            _gForceLabel = view.FindViewById<TextView>(Resource.Id.GForceLabel);
            _countDownLabel = view.FindViewById<TextView>(Resource.Id.CountDownLabel);
            _cutOffLabel = view.FindViewById<TextView>(Resource.Id.CutOffLabel);
            _checkboxConnected = view.FindViewById<CheckBox>(Resource.Id.ConnectedCheckBox);
        }
    }

    internal class TelemetryTurbineStatusFragment : TelemetryBaseFragment
    {
        /// <summary>
        /// Turbine labels. EGT, pump, pack and fuel take configured unit suffixes, throttle and
        /// flow have fixed suffixes, and RPM, status and off condition have none.
        /// </summary>
        private TextView _egt;
        private TextView _throttle;
        private TextView _pump;
        private TextView _pack;
        private TextView _rpm;
        private TextView _status;
        private TextView _fuel;
        private TextView _flow;
        private TextView _offCondition;
        /// <summary>
        /// Single-pending-update flag, set by the handler and cleared at the start of the posted
        /// callback.
        /// </summary>
        private bool isInEvent;

        /// <summary>
        /// Temperature, volt and volume suffixes are resolved once in OnCreate and reused for every
        /// update.
        /// </summary>
        private string _tempLabel;
        private string _voltLabel;
        private string _volumeLabel;
        private TelemetryHandler _Instance = TelemetryHandler.GetInstance();

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _tempLabel = ConfigureFragmentHelper.GetUnitLabel(Shared.StorageModels.Telemetry.Configuration.UnitType.Temperature);
            _voltLabel = ConfigureFragmentHelper.GetUnitLabel(Shared.StorageModels.Telemetry.Configuration.UnitType.Volt);
            _volumeLabel = ConfigureFragmentHelper.GetUnitLabel(Shared.StorageModels.Telemetry.Configuration.UnitType.Volume);
        }

        /// <summary>
        /// Keeps at most one TurbinePropertyChanged subscription while menu-visible and removes it
        /// when hidden.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            if (!menuVisible)
                TelemetryHandler.GetInstance().TurbinePropertyChanged -= TelemetryTurbineStatusFragment_TurbinePropertyChanged;
            else
            {
                TelemetryHandler.GetInstance().TurbinePropertyChanged -= TelemetryTurbineStatusFragment_TurbinePropertyChanged;
                TelemetryHandler.GetInstance().TurbinePropertyChanged += TelemetryTurbineStatusFragment_TurbinePropertyChanged;
            }   
        }

        /// <summary>
        /// Unsubscribes on pause. Resuming restores the subscription through SetMenuVisibility only
        /// when the menu is visible.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            TelemetryHandler.GetInstance().TurbinePropertyChanged -= TelemetryTurbineStatusFragment_TurbinePropertyChanged;
        }

        public override void OnResume()
        {
            base.OnResume();
            if (IsMenuVisible)
                SetMenuVisibility(true);
        }

        /// <summary>
        /// The sender is taken as the Turbine packet to display.
        /// </summary>
        private void TelemetryTurbineStatusFragment_TurbinePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.Activity.IsFinishing) return;
            if (isInEvent)
                return;
            isInEvent = true;
            Turbine pkt = (Turbine)sender;
            updateUI(pkt);
        }

        /// <summary>
        /// A null packet leaves every label unchanged. Label writes run inside a catch that
        /// discards any exception, so a failure partway through keeps the labels already written
        /// and leaves the rest as they were.
        /// </summary>
        private void updateUI(Turbine pkt)
        {
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                isInEvent = false;
                if (pkt == null) { return; }

                try
                {
                    _egt.Text = string.Format("{0} {1}", pkt.EGT, _tempLabel);
                    _pump.Text = string.Format("{0} {1}", pkt.PumpVoltage, _voltLabel);
                    _pack.Text = string.Format("{0} {1}", pkt.PackVoltage, _voltLabel);
                    // A negative volume counts as no reading. For example, -1 shows "--- "
                    // followed by the volume label, while 0 still shows "0" and the label.
                    if (pkt.RestFuelVolumeInTankML >= 0)
                        _fuel.Text = string.Format("{0} {1}", pkt.RestFuelVolumeInTankML, _volumeLabel);
                    else
                        _fuel.Text = "--- " + _volumeLabel;
                    // Throttle gets a fixed percent sign, e.g. 55 becomes "55 %". RPM is shown as
                    // a bare number, and both status strings appear exactly as the packet provides
                    // them.
                    _throttle.Text = string.Format("{0} %", pkt.Throttle);
                    _rpm.Text = (string.Format("{0}", pkt.RPM));
                    _status.Text = pkt.Status_Str;
                    _offCondition.Text = pkt.offCondition_Str;
                    // Flow uses a fixed "mL/M" suffix rather than the configured volume unit. A
                    // negative rate shows "---" with no suffix, and e.g. 120 shows "120 mL/M".
                    if (pkt.FuelFlowRateMLMin >= 0)
                        _flow.Text = string.Format("{0} mL/M", pkt.FuelFlowRateMLMin);
                    else
                        _flow.Text = "---";
                }
                catch (Exception)
                {
                    // ignore
                }

            }, null);

        }

        /// <summary>
        /// Finds the labels, applies shading, then sets the theme background on TurbineRootLayout
        /// before returning the unattached view.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryTurbineStatusFragment, null);

            FindControls(view);

            UpdateShading(view);
            UpdateBkgColorForTheme(view, Resource.Id.TurbineRootLayout);
            return view;
        }

        private void FindControls(View view)
        {
            _egt = view.FindViewById<TextView>(Resource.Id.EGTLabel);
            _throttle = view.FindViewById<TextView>(Resource.Id.ThrottleLabel);
            _pump = view.FindViewById<TextView>(Resource.Id.PumpLabel);
            _pack = view.FindViewById<TextView>(Resource.Id.PackLabel);
            _rpm = view.FindViewById<TextView>(Resource.Id.RPMLabel);
            _status = view.FindViewById<TextView>(Resource.Id.StatusLabel);
            _fuel = view.FindViewById<TextView>(Resource.Id.FuelLabel);
            _flow = view.FindViewById<TextView>(Resource.Id.FlowLabel);
            _offCondition = view.FindViewById<TextView>(Resource.Id.offConditionLabel);
        }
    }

    internal partial class TelemetryUserDefinedFourFragment : TelemetryBaseFragment
    {
        /// <summary>
        /// Labels for the fourth user-defined packet: uField1, s32Field and two u32 fields, plus
        /// DeviceAddress in _id and DeviceType in _sId.
        /// </summary>
        private TextView _uFieldOneLabel;
        private TextView _sThirtyTwoLabel;
        private TextView _uThirtyTwoLabelOne;
        private TextView _uThirtyTwoLabelTwo;
        private TextView _id;
        private TextView _sId;
        /// <summary>
        /// Flag that allows only one queued update at a time, cleared when the posted callback
        /// begins.
        /// </summary>
        private bool isInEvent;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Keeps at most one UserDefined4PropertyChanged subscription while visible and none while
        /// hidden.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            if (!menuVisible)
                TelemetryHandler.GetInstance().UserDefined4PropertyChanged -= TelemetryUserDefinedFourFragment_UserDefined4PropertyChanged;
            else
            {
                TelemetryHandler.GetInstance().UserDefined4PropertyChanged -= TelemetryUserDefinedFourFragment_UserDefined4PropertyChanged;
                TelemetryHandler.GetInstance().UserDefined4PropertyChanged += TelemetryUserDefinedFourFragment_UserDefined4PropertyChanged;
            }    
        }

        /// <summary>
        /// Unsubscribes on pause. OnResume reattaches through SetMenuVisibility(true) only if the
        /// menu is visible.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            TelemetryHandler.GetInstance().UserDefined4PropertyChanged -= TelemetryUserDefinedFourFragment_UserDefined4PropertyChanged;
        }

        public override void OnResume()
        {
            base.OnResume();
            if (IsMenuVisible)
                SetMenuVisibility(true);
        }

        /// <summary>
        /// The sender is cast to UserDefined4Packet, and that packet supplies the displayed values.
        /// </summary>
        private void TelemetryUserDefinedFourFragment_UserDefined4PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.Activity.IsFinishing) return;
            if (isInEvent)
                return;
            isInEvent = true;
            UpdateUI((UserDefined4Packet)sender);
        }

        /// <summary>
        /// Each field is shown with its default ToString and no unit. Values are read from the
        /// captured packet when the callback runs on the main thread.
        /// </summary>
        private void UpdateUI(UserDefined4Packet pkt)
        {
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                isInEvent = false;
                _uFieldOneLabel.Text = string.Format("{0}", pkt.uField1);
                _sThirtyTwoLabel.Text = string.Format("{0}", pkt.s32Field);
                _uThirtyTwoLabelOne.Text = string.Format("{0}", pkt.u32Field1);
                _uThirtyTwoLabelTwo.Text = string.Format("{0}", pkt.u32Field2);

                _id.Text = string.Format("{0}", pkt.DeviceAddress);
                _sId.Text = string.Format("{0}", pkt.DeviceType);
            }, null);
        }

        /// <summary>
        /// Finds the labels first, then applies shading and the theme background on
        /// User4RootLayout.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryUserDefinedFourFragment, null);

            FindControls(view);


            UpdateShading(view);
            UpdateBkgColorForTheme(view, Resource.Id.User4RootLayout);
            return view;
        }

        /// <summary>
        /// ID and SID are looked up only inside this fragment's own inflated view, so other layouts
        /// using the same ids do not interfere.
        /// </summary>
        private void FindControls(View view)
        {
            _uFieldOneLabel = view.FindViewById<TextView>(Resource.Id.UField1);
            _sThirtyTwoLabel = view.FindViewById<TextView>(Resource.Id.S32Field);
            _uThirtyTwoLabelOne = view.FindViewById<TextView>(Resource.Id.U32Field1);
            _uThirtyTwoLabelTwo = view.FindViewById<TextView>(Resource.Id.U32Field2);
            _id = view.FindViewById<TextView>(Resource.Id.ID);
            _sId = view.FindViewById<TextView>(Resource.Id.SID);
        }
    }

    internal partial class TelemetryUserDefinedOneFragment : TelemetryBaseFragment
    {
        /// <summary>
        /// Labels for the first user-defined packet: three sField values, four uField values, and
        /// the device address and type.
        /// </summary>
        private TextView _sFieldOneLabel;
        private TextView _sFieldTwoLabel;
        private TextView _sFieldThreeLabel;
        private TextView _uFieldOneLabel;
        private TextView _uFieldTwoLabel;
        private TextView _uFieldThreeLabel;
        private TextView _uFieldFourLabel;
        private TextView _id;
        private TextView _sId;
        /// <summary>
        /// Single-pending-update flag shared by the handler and the posted callback.
        /// </summary>
        private bool isInEvent;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Keeps at most one UserDefined1PropertyChanged subscription while visible and none while
        /// hidden.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            if (!menuVisible)
                TelemetryHandler.GetInstance().UserDefined1PropertyChanged -= TelemetryUserDefinedOneFragment_UserDefined1PropertyChanged;
            else
            {
                TelemetryHandler.GetInstance().UserDefined1PropertyChanged -= TelemetryUserDefinedOneFragment_UserDefined1PropertyChanged;
                TelemetryHandler.GetInstance().UserDefined1PropertyChanged += TelemetryUserDefinedOneFragment_UserDefined1PropertyChanged;
            }   
        }
        /// <summary>
        /// Unsubscribes on pause. OnResume reattaches only for a menu-visible page.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            TelemetryHandler.GetInstance().UserDefined1PropertyChanged -= TelemetryUserDefinedOneFragment_UserDefined1PropertyChanged;
        }

        public override void OnResume()
        {
            base.OnResume();
            if (IsMenuVisible)
                SetMenuVisibility(true);
        }

        /// <summary>
        /// Controls must be found before shading and the background on User1RootLayout are applied
        /// to the same view.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryUserDefinedOneFragment, null);

            FindControls(view);

            UpdateShading(view);
            UpdateBkgColorForTheme(view, Resource.Id.User1RootLayout);
            return view;
        }

        /// <summary>
        /// The sender is cast to UserDefined1Packet and handed to UpdateUI unless the activity is
        /// finishing or an update is pending.
        /// </summary>
        private void TelemetryUserDefinedOneFragment_UserDefined1PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.Activity.IsFinishing) return;
            if (isInEvent)
                return;
            isInEvent = true;
            UpdateUI((UserDefined1Packet)sender);
        }

        /// <summary>
        /// Writes all nine labels from the captured packet with default formatting. The flag is
        /// cleared before the writes so the next event can queue again.
        /// </summary>
        private void UpdateUI(UserDefined1Packet pkt)
        {
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                isInEvent = false;
                _sFieldOneLabel.Text = string.Format("{0}", pkt.sField1);
                _sFieldTwoLabel.Text = string.Format("{0}", pkt.sField2);
                _sFieldThreeLabel.Text = string.Format("{0}", pkt.sField3);
                _uFieldOneLabel.Text = string.Format("{0}", pkt.uField1);
                _uFieldTwoLabel.Text = string.Format("{0}", pkt.uField2);
                _uFieldThreeLabel.Text = string.Format("{0}", pkt.uField3);
                _uFieldFourLabel.Text = string.Format("{0}", pkt.uField4);

                _id.Text = string.Format("{0}", pkt.DeviceAddress);
                _sId.Text = string.Format("{0}", pkt.DeviceType);
            }, null);
        }

        /// <summary>
        /// This layout uses the word-style ids SFieldOne..UFieldFour, while the third user-defined
        /// layout uses numbered ids such as SField1.
        /// </summary>
        private void FindControls(View view)
        {
            _sFieldOneLabel = view.FindViewById<TextView>(Resource.Id.SFieldOne);
            _sFieldTwoLabel = view.FindViewById<TextView>(Resource.Id.SFieldTwo);
            _sFieldThreeLabel = view.FindViewById<TextView>(Resource.Id.SFieldThree);
            _uFieldOneLabel = view.FindViewById<TextView>(Resource.Id.UFieldOne);
            _uFieldTwoLabel = view.FindViewById<TextView>(Resource.Id.UFieldTwo);
            _uFieldThreeLabel = view.FindViewById<TextView>(Resource.Id.UFieldThree);
            _uFieldFourLabel = view.FindViewById<TextView>(Resource.Id.UFieldFour);
            _id = view.FindViewById<TextView>(Resource.Id.ID);
            _sId = view.FindViewById<TextView>(Resource.Id.SID);
        }
    }

    internal partial class TelemetryUserDefinedThreeFragment : TelemetryBaseFragment
    {
        /// <summary>
        /// Labels for the third user-defined packet: two sField values, three uField values,
        /// s32Field, and the device address and type.
        /// </summary>
        private TextView _sFieldOneLabel;
        private TextView _sFieldTwoLabel;
        private TextView _uFieldOneLabel;
        private TextView _uFieldTwoLabel;
        private TextView _uFieldThreeLabel;
        private TextView _sField32Label;
        private TextView _id;
        private TextView _sId;
        /// <summary>
        /// Single-pending-update flag, set by the handler and cleared by the posted callback.
        /// </summary>
        private bool isInEvent;

        /// <summary>
        /// Also subscribes here, so events arrive from creation onward even before any visibility
        /// change. A later SetMenuVisibility(true) removes and re-adds, leaving one subscription,
        /// while OnPause or a hidden call removes it.
        /// </summary>
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            TelemetryHandler.GetInstance().UserDefined3PropertyChanged += TelemetryUserDefinedThreeFragment_UserDefined3PropertyChanged;
        }

        /// <summary>
        /// The remove-then-add step also absorbs the subscription made in OnCreate, so a visible
        /// page has the handler attached only once.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            if (!menuVisible)
                TelemetryHandler.GetInstance().UserDefined3PropertyChanged -= TelemetryUserDefinedThreeFragment_UserDefined3PropertyChanged;
            else
            {
                TelemetryHandler.GetInstance().UserDefined3PropertyChanged -= TelemetryUserDefinedThreeFragment_UserDefined3PropertyChanged;
                TelemetryHandler.GetInstance().UserDefined3PropertyChanged += TelemetryUserDefinedThreeFragment_UserDefined3PropertyChanged;
            }   
        }

        /// <summary>
        /// Unsubscribes on pause, which also drops the subscription made in OnCreate. Only OnResume
        /// with a visible menu restores it.
        /// </summary>
        public override void OnPause()
        {
            base.OnPause();
            TelemetryHandler.GetInstance().UserDefined3PropertyChanged -= TelemetryUserDefinedThreeFragment_UserDefined3PropertyChanged;
        }

        public override void OnResume()
        {
            base.OnResume();
            if (IsMenuVisible)
                SetMenuVisibility(true);
        }

        /// <summary>
        /// The sender is cast to UserDefined3Packet, which supplies the values shown.
        /// </summary>
        private void TelemetryUserDefinedThreeFragment_UserDefined3PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.Activity.IsFinishing) return;
            if (isInEvent)
                return;
            isInEvent = true;
            UpdateUI((UserDefined3Packet)sender);
        }

        /// <summary>
        /// Formats all eight fields with their default ToString and no units, reading the captured
        /// packet when the main thread runs the callback.
        /// </summary>
        private void UpdateUI(UserDefined3Packet pkt)
        {
            Android.App.Application.SynchronizationContext.Post(_ =>
            {
                isInEvent = false;
                _sFieldOneLabel.Text = string.Format("{0}", pkt.sField1);
                _sFieldTwoLabel.Text = string.Format("{0}", pkt.sField2);
                _uFieldOneLabel.Text = string.Format("{0}", pkt.uField1);
                _uFieldTwoLabel.Text = string.Format("{0}", pkt.uField2);
                _uFieldThreeLabel.Text = string.Format("{0}", pkt.uField3);
                _sField32Label.Text = string.Format("{0}", pkt.s32Field);
                _id.Text = string.Format("{0}", pkt.DeviceAddress);
                _sId.Text = string.Format("{0}", pkt.DeviceType);
            }, null);
        }

        /// <summary>
        /// Finds the labels, then applies shading and the theme background on User3RootLayout.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryUserDefinedThreeFragment, null);

            FindControls(view);


            UpdateShading(view);
            UpdateBkgColorForTheme(view, Resource.Id.User3RootLayout);
            return view;
        }

        /// <summary>
        /// Uses numbered ids such as SField1 and UField1. The S32Field and ID/SID ids are resolved
        /// only within this fragment's inflated layout.
        /// </summary>
        private void FindControls(View view)
        {
            _sFieldOneLabel = view.FindViewById<TextView>(Resource.Id.SField1);
            _sFieldTwoLabel = view.FindViewById<TextView>(Resource.Id.SField2);
            _uFieldOneLabel = view.FindViewById<TextView>(Resource.Id.UField1);
            _uFieldTwoLabel = view.FindViewById<TextView>(Resource.Id.UField2);
            _uFieldThreeLabel = view.FindViewById<TextView>(Resource.Id.UField3);
            _sField32Label = view.FindViewById<TextView>(Resource.Id.S32Field);
            _id = view.FindViewById<TextView>(Resource.Id.ID);
            _sId = view.FindViewById<TextView>(Resource.Id.SID);
        }
    }
}
