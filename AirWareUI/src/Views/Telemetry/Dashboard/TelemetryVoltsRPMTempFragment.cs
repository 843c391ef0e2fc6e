/*
 * Shows a voltage, RPM and ESC temperature readout plus four trim bars on one telemetry dashboard
 * page. RPM and ESC packets from the telemetry handler are copied into two private snapshots. One
 * UI-thread update then merges them, using the ESC value for each reading whenever its raw field
 * is valid and the RPM packet otherwise. Telemetry subscriptions follow menu visibility and are
 * dropped in OnPause. Trim bars are loaded from the generic model on creation, resume and
 * flight-mode change, and trim clicks from the dashboard activity move them directly. Each bar's
 * progress stream feeds its numeric label; those subscriptions live from OnCreateView or OnStart
 * until OnStop disposes them.
 */
using System;
using System.ComponentModel;
using System.Threading;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.ChannelProcessor.Telemetry;
using IXInterface.Constants;
using ModelLib.GenericModel;
using Shared;
using Shared.DataStructures;
using Shared.Events;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Views.Telemetry.Dashboard
{
    internal class TelemetryVoltsRPMTempFragment : TelemetryBaseFragment
    {
        /// <summary>
        /// Subscriptions from each trim bar's ProgressObservable to its label. OnStop disposes and
        /// nulls them, and OnStart treats a null center-left entry as the sign that all four need
        /// wiring again.
        /// </summary>
        private IDisposable _centerLeftTrimProgressDisposable;
        private IDisposable _centerRightTrimProgressDisposable;
        private IDisposable _bottomRightTrimProgressDisposable;
        private IDisposable _bottomLeftTrimProgressDisposable;

        /// <summary>
        /// lv, lh, rv and rh are the center-left, bottom-left, center-right and bottom-right bars,
        /// matching physical trims 0, 1, 2 and 3 in OnTrimClickEvent and PerformTrimUpdate.
        /// </summary>
        private CustomProgressBar _lvProgressBar;
        private CustomProgressBar _rvProgressBar;
        private CustomProgressBar _rhProgressBar;
        private CustomProgressBar _lhProgressBar;

        private TextView _centerLeftTrimProgressLbl;
        private TextView _centerRightTrimProgressLbl;
        private TextView _bottomRightTrimProgressLbl;
        private TextView _bottomLeftTrimProgressLbl;

        private TextView _voltsValue;
        private TextView _rpmValue;
        private TextView _tempValue;
        /// <summary>
        /// Set by either packet handler before it posts an update and cleared when that posted
        /// update starts. While it is set, incoming packets are dropped, so at most one update
        /// waits on the UI thread at a time.
        /// </summary>
        private bool isInEvent;
        private View view;

        /// <summary>
        /// Starts with every flag false, so until an RPM packet arrives any reading the ESC
        /// snapshot cannot supply shows "---".
        /// </summary>
        private RpmVoltsTemp _rpmPkt = new RpmVoltsTemp {
            ValidRpm = false,
            Rpm = 0,
            ValidVoltage = false,
            Voltage = 0,
            ValidTemperature = false,
            Temperature = 0
        };

        /// <summary>
        /// Starts with each raw field at UInt16.MaxValue. updateUI's IsValid_* checks on this
        /// snapshot decide, per reading, whether it or the RPM snapshot is used.
        /// </summary>
        private ESCPacket _escPkt = new ESCPacket {
            RPM_RAW = UInt16.MaxValue,
            voltsInput_RAW = UInt16.MaxValue,
            tempFET_RAW = UInt16.MaxValue
        };

        /// <summary>
        /// Unit suffixes are looked up once in OnCreate and appended to the volts and temperature
        /// texts.
        /// </summary>
        private string _voltLabel;
        private string _tempLabel;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _voltLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.Volt);
            _tempLabel = ConfigureFragmentHelper.GetUnitLabel(UnitType.ESCTemp);
        }

        /// <summary>
        /// Removing a handler that is not attached does nothing in C#, so remove-then-add keeps
        /// each handler attached exactly once even when this runs repeatedly, as OnResume does.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);

            if (menuVisible)
            {
                TelemetryHandler.GetInstance().RpmPropertyChanged -= TelemetryVoltsRPMTempFragment_RpmPropertyChanged;
                TelemetryHandler.GetInstance().RpmPropertyChanged += TelemetryVoltsRPMTempFragment_RpmPropertyChanged;

                TelemetryHandler.GetInstance().RefreshChanged -= TelemetryVoltsRPMTempFragment_RefreshChanged;
                TelemetryHandler.GetInstance().RefreshChanged += TelemetryVoltsRPMTempFragment_RefreshChanged;

                TelemetryHandler.GetInstance().ESCPropertyChanged -= TelemetryEscFragment_ESCPropertyChanged;
                TelemetryHandler.GetInstance().ESCPropertyChanged += TelemetryEscFragment_ESCPropertyChanged;
            }
            else
            {
                TelemetryHandler.GetInstance().RefreshChanged -= TelemetryVoltsRPMTempFragment_RefreshChanged;
                TelemetryHandler.GetInstance().RpmPropertyChanged -= TelemetryVoltsRPMTempFragment_RpmPropertyChanged;
                TelemetryHandler.GetInstance().ESCPropertyChanged -= TelemetryEscFragment_ESCPropertyChanged;
            }
        }

        /// <summary>
        /// Blanks the readouts. The reset is posted through the application's synchronization
        /// context so the TextViews are written on the thread that context runs.
        /// </summary>
        private void TelemetryVoltsRPMTempFragment_RefreshChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Activity.IsFinishing) return;
            Application.SynchronizationContext.Post(_ => {
                    ResetLabels();
                },
                null);
        }

        private void ResetLabels()
        {
            _voltsValue.Text = "---" + _voltLabel;
            _rpmValue.Text = "---";
            _tempValue.Text = "---" + _tempLabel;
        }

        public override void OnPause()
        {
            base.OnPause();
            TelemetryHandler.GetInstance().RefreshChanged -= TelemetryVoltsRPMTempFragment_RefreshChanged;
            TelemetryHandler.GetInstance().RpmPropertyChanged -= TelemetryVoltsRPMTempFragment_RpmPropertyChanged;
            TelemetryHandler.GetInstance().ESCPropertyChanged -= TelemetryEscFragment_ESCPropertyChanged;
        }

        /// <summary>
        /// OnPause detached the telemetry handlers, so they are reattached only if the page is
        /// visible. Trim bars are then reloaded in case the model changed while paused.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            if (IsMenuVisible)
                SetMenuVisibility(true);
            PerformTrimUpdate();
        }

        /// <summary>
        /// The sender is the packet itself. A packet with no valid field is ignored, so it cannot
        /// wipe out readings from the last useful packet.
        /// </summary>
        private void TelemetryVoltsRPMTempFragment_RpmPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Activity.IsFinishing) return;
            if (isInEvent) return;

            var rpmVoltsTemp = (RpmVoltsTemp)sender;
            if (!rpmVoltsTemp.ValidRpm && !rpmVoltsTemp.ValidVoltage && !rpmVoltsTemp.ValidTemperature) return;

            isInEvent = true;

            // Copied into a new object so the posted update reads values fixed at this moment, not
            // whatever the sender holds later.
            _rpmPkt = new RpmVoltsTemp {
                ValidRpm = rpmVoltsTemp.ValidRpm,
                Rpm = rpmVoltsTemp.Rpm,
                ValidVoltage = rpmVoltsTemp.ValidVoltage,
                Voltage = rpmVoltsTemp.Voltage,
                ValidTemperature = rpmVoltsTemp.ValidTemperature,
                Temperature = rpmVoltsTemp.Temperature
            };

            updateUI();
        }

        /// <summary>
        /// Unlike the RPM handler, this has no all-invalid filter, so every accepted ESC packet
        /// replaces the ESC snapshot.
        /// </summary>
        private void TelemetryEscFragment_ESCPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Activity.IsFinishing) return;
            if (isInEvent) return;

            isInEvent = true;

            var pkt = (ESCPacket)sender;

            _escPkt = new ESCPacket {
                RPM_RAW = pkt.RPM_RAW,
                voltsInput_RAW = pkt.voltsInput_RAW,
                tempFET_RAW = pkt.tempFET_RAW
            };

            updateUI();
        }

        /// <summary>
        /// Clearing isInEvent first, on the UI thread, lets the next packet queue another update as
        /// soon as this one runs.
        /// </summary>
        private void updateUI()
        {
            Application.SynchronizationContext.Post(_ => {
                    isInEvent = false;
                    SollazaLogger.WriteLine("VRTF updateUI");
                    var escRPMValue = TelemetryHandler.GetInstance().Get_RPM_ESC();
                    var rpmValue = TelemetryHandler.GetInstance().Get_RPM();

                    // The ternary amounts to ESC-valid OR RPM-valid. For example, if the ESC volts
                    // field is invalid and the RPM packet has ValidVoltage true with Voltage 11.1,
                    // the text becomes "11.1 " plus the volt label.
                    var isValidVoltsRAW = _escPkt.IsValid_voltsInput_RAW ? _escPkt.IsValid_voltsInput_RAW : _rpmPkt.ValidVoltage;
                    var voltsValue = _escPkt.IsValid_voltsInput_RAW ? _escPkt.voltsInput : _rpmPkt.Voltage;

                    var isValidTempRAW = _escPkt.IsValid_tempFET_RAW ? _escPkt.IsValid_tempFET_RAW : _rpmPkt.ValidTemperature;
                    var tempValue = _escPkt.IsValid_tempFET_RAW ? _escPkt.tempFET : _rpmPkt.Temperature;

                    var isValidRpmRAW = _escPkt.IsValid_RPM_RAW ? _escPkt.IsValid_RPM_RAW : _rpmPkt.ValidRpm;
                    // The shown RPM comes from the handler's getters, not from either snapshot.
                    // The ESC snapshot's validity only chooses between Get_RPM_ESC and Get_RPM.
                    var rpmValuePkt = _escPkt.IsValid_RPM_RAW ? escRPMValue : rpmValue;

                    _voltsValue.Text = (isValidVoltsRAW ? $"{voltsValue}" : "---") + " " + _voltLabel;
                    _tempValue.Text = (isValidTempRAW ? $"{tempValue}" : "---") + " " + _tempLabel;
                    // F0 prints no decimals; a fractional value such as 1234.6 would show as 1235.
                    _rpmValue.Text = isValidRpmRAW ? $"{rpmValuePkt:F0}" : "---";
                    SollazaLogger.WriteLine("VRTF updateUI: Done");
                },
                null);
        }

        /// <summary>
        /// The dashboard events are also attached here, and OnStart removes them before adding, so
        /// they stay single. ResetLabels makes the readouts show dashes until the first update.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.TelemetryVoltsRPMTemp, null);

            InitializeViews(view);
            DashboardActivity.TrimClickEvent += OnTrimClickEvent;
            DashboardActivity.FlightModeEvent += OnFlightModeEvent;
            UpdateBkgColorForTheme(view, Resource.Id.VRTRootLayout);
            ResetLabels();
            return view;
        }

        /// <summary>
        /// PerformTrimUpdate reads the model percentages on a thread-pool thread and posts only the
        /// bar writes to the UI context.
        /// </summary>
        private void OnFlightModeEvent(object sender, FlightModeEvent flightModeEvent)
        {
            ThreadPool.QueueUserWorkItem(o => { PerformTrimUpdate(); });
        }

        /// <summary>
        /// A logical trim id maps to a physical index 0 to 3 that selects a bar; any other index is
        /// ignored. A horizontal bar gets the value negated, so 25 percent shows as -25.
        /// </summary>
        private void OnTrimClickEvent(object sender, TrimClickEvent evt)
        {
            CustomProgressBar progressBarToUpdate;
            var physicalId = Util.TrimUtils.MapLogicalTrimToPhysical((Trim)evt.TrimId);
            switch (physicalId) {
                case 0:
                    progressBarToUpdate = _lvProgressBar;
                    break;
                case 1:
                    progressBarToUpdate = _lhProgressBar;
                    break;
                case 2:
                    progressBarToUpdate = _rvProgressBar;
                    break;
                case 3:
                    progressBarToUpdate = _rhProgressBar;
                    break;
                default:
                    progressBarToUpdate = null;
                    break;
            }

            if (progressBarToUpdate != null) {
                progressBarToUpdate.Progress = ShouldInvertTrimForProgressBar(progressBarToUpdate)
                    ? -evt.PercentAwayFromZero
                    : evt.PercentAwayFromZero;
            }
        }

        /// <summary>
        /// Bars are wired in physical order 0 to 3 before the readouts are found. The refresh
        /// handler is then called directly with null args to queue a reset of the readouts.
        /// </summary>
        private void InitializeViews(View view)
        {
            WireProgressToLabelCenterLeftTrimProgressBar(0, Resource.Id.CenterLeftTrimProgressBar, Resource.Id.CenterLeftTrimLabel, view);
            WireProgressToLabelBottomLeftTrimProgressBar(1, Resource.Id.BottomLeftTrimProgressBar, Resource.Id.BottomLeftTrimLabel, view);
            WireProgressToLabelCenterRightTrimProgressBar(2, Resource.Id.CenterRightTrimProgressBar, Resource.Id.CenterRightTrimLabel, view);
            WireProgressToLabelBottomRightTrimProgressBar(3, Resource.Id.BottomRightTrimProgressBar, Resource.Id.BottomRightTrimLabel, view);

            _voltsValue = view.FindViewById<TextView>(Resource.Id.voltsLabel);
            _rpmValue = view.FindViewById<TextView>(Resource.Id.rpmLabel);
            _tempValue = view.FindViewById<TextView>(Resource.Id.tempLabel);

            TelemetryVoltsRPMTempFragment_RefreshChanged(this, null);
        }

        /// <summary>
        /// On the first start after OnCreateView the subscriptions still exist, so rewiring is
        /// skipped. After OnStop has nulled them and the view survives, all four bars are wired
        /// again.
        /// </summary>
        public override void OnStart()
        {
            base.OnStart();
            DashboardActivity.TrimClickEvent -= OnTrimClickEvent;
            DashboardActivity.TrimClickEvent += OnTrimClickEvent;
            DashboardActivity.FlightModeEvent -= OnFlightModeEvent;
            DashboardActivity.FlightModeEvent += OnFlightModeEvent;
            if (view != null && _centerLeftTrimProgressDisposable == null)
            {
                WireProgressToLabelCenterLeftTrimProgressBar(0, Resource.Id.CenterLeftTrimProgressBar, Resource.Id.CenterLeftTrimLabel, view);
                WireProgressToLabelBottomLeftTrimProgressBar(1, Resource.Id.BottomLeftTrimProgressBar, Resource.Id.BottomLeftTrimLabel, view);
                WireProgressToLabelCenterRightTrimProgressBar(2, Resource.Id.CenterRightTrimProgressBar, Resource.Id.CenterRightTrimLabel, view);
                WireProgressToLabelBottomRightTrimProgressBar(3, Resource.Id.BottomRightTrimProgressBar, Resource.Id.BottomRightTrimLabel, view);
            }
        }

        /// <summary>
        /// Detaches the dashboard events and disposes all four progress subscriptions. Nulling them
        /// is what lets OnStart know to rewire.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();
            DashboardActivity.TrimClickEvent -= OnTrimClickEvent;
            DashboardActivity.FlightModeEvent -= OnFlightModeEvent;
            _centerLeftTrimProgressDisposable?.Dispose();
            _centerLeftTrimProgressDisposable = null;

            _centerRightTrimProgressDisposable?.Dispose();
            _centerRightTrimProgressDisposable = null;

            _bottomRightTrimProgressDisposable?.Dispose();
            _bottomRightTrimProgressDisposable = null;

            _bottomLeftTrimProgressDisposable?.Dispose();
            _bottomLeftTrimProgressDisposable = null;
        }

        /// <summary>
        /// Looks up the bar, maps the physical trim to its logical device id and sets the model's
        /// percentage, negated for horizontal bars. The position range is then set to -100 to 100.
        /// </summary>
        private CustomProgressBar InitilalizeProgressbar(byte trim, int progressId, int labelId, View view)
        {
            var progressBar = view.FindViewById<CustomProgressBar>(progressId);

            var trimDevId = Util.TrimUtils.MapPhysicalToLogicalDevId(trim);
            var trimPercent = GetTrimPercentageForTrim(trimDevId);
            progressBar.Progress = ShouldInvertTrimForProgressBar(progressBar) ? -trimPercent : trimPercent;
            progressBar.MaxPosition = 100;
            progressBar.MinPosition = -100;

            return progressBar;
        }

        /// <summary>
        /// The first label text is the raw progress with no sign. Later values get "+" when
        /// positive, so 5 shows "+5", -5 shows "-5" and 0 shows "0". The sign is computed on the
        /// emitting thread and the text is written through the UI context.
        /// </summary>
        private void WireProgressToLabelBottomRightTrimProgressBar(byte trim, int progressId, int labelId, View view)
        {
            _rhProgressBar = InitilalizeProgressbar(trim, progressId, labelId, view);

            _bottomRightTrimProgressLbl = view.FindViewById<TextView>(labelId);
            _bottomRightTrimProgressLbl.Text = $"{_rhProgressBar.Progress}";
            _bottomRightTrimProgressDisposable = _rhProgressBar.ProgressObservable.Subscribe(value => {
                var sign = value > 0 ? "+" : "";
                Application.SynchronizationContext.Post(_ => {
                        _bottomRightTrimProgressLbl.Text = $"{sign}{value}";
                    },
                    null);
            });
        }
        /// <summary>
        /// Physical trim 2 becomes _rvProgressBar, the bar OnTrimClickEvent and PerformTrimUpdate
        /// address as physical 2.
        /// </summary>
        private void WireProgressToLabelCenterRightTrimProgressBar(byte trim, int progressId, int labelId, View view)
        {
            _rvProgressBar = InitilalizeProgressbar(trim, progressId, labelId, view);


            _centerRightTrimProgressLbl = view.FindViewById<TextView>(labelId);
            _centerRightTrimProgressLbl.Text = $"{_rvProgressBar.Progress}";
            _centerRightTrimProgressDisposable = _rvProgressBar.ProgressObservable.Subscribe(value => {
                var sign = value > 0 ? "+" : "";
                Application.SynchronizationContext.Post(_ => {
                        _centerRightTrimProgressLbl.Text = $"{sign}{value}";
                    },
                    null);
            });
        }

        /// <summary>
        /// Physical trim 0 becomes _lvProgressBar. Its subscription is the one OnStart checks to
        /// decide whether rewiring is needed.
        /// </summary>
        private void WireProgressToLabelCenterLeftTrimProgressBar(byte trim, int progressId, int labelId, View view)
        {
            _lvProgressBar = InitilalizeProgressbar(trim, progressId, labelId, view);

            _centerLeftTrimProgressLbl = view.FindViewById<TextView>(labelId);
            _centerLeftTrimProgressLbl.Text = $"{_lvProgressBar.Progress}";
            _centerLeftTrimProgressDisposable = _lvProgressBar.ProgressObservable.Subscribe(value => {
                var sign = value > 0 ? "+" : "";
                Application.SynchronizationContext.Post(_ => {
                        _centerLeftTrimProgressLbl.Text = $"{sign}{value}";
                    },
                    null);
            });
        }

        /// <summary>
        /// Physical trim 1 becomes _lhProgressBar, the bar OnTrimClickEvent and PerformTrimUpdate
        /// address as physical 1.
        /// </summary>
        private void WireProgressToLabelBottomLeftTrimProgressBar(byte trim, int progressId, int labelId, View view)
        {
            _lhProgressBar = InitilalizeProgressbar(trim, progressId, labelId, view);

            _bottomLeftTrimProgressLbl = view.FindViewById<TextView>(labelId);
            _bottomLeftTrimProgressLbl.Text = $"{_lhProgressBar.Progress}";
            _bottomLeftTrimProgressDisposable = _lhProgressBar.ProgressObservable.Subscribe(value => {
                var sign = value > 0 ? "+" : "";
                Application.SynchronizationContext.Post(_ => {
                        _bottomLeftTrimProgressLbl.Text = $"{sign}{value}";
                    },
                    null);
            });
        }

        /// <summary>
        /// Called from OnResume on the UI thread and from a thread-pool item after a flight-mode
        /// change. In both cases the model is read on the calling thread and the four bar writes
        /// are posted together.
        /// </summary>
        private void PerformTrimUpdate()
        {
            DEVID lvTrim = Util.TrimUtils.MapPhysicalToLogicalDevId(0);
            DEVID rvTrim = Util.TrimUtils.MapPhysicalToLogicalDevId(2);
            DEVID lhTrim = Util.TrimUtils.MapPhysicalToLogicalDevId(1);
            DEVID rhTrim = Util.TrimUtils.MapPhysicalToLogicalDevId(3);

            var lvPercent = GetTrimPercentageForTrim(lvTrim);
            var rvPercent = GetTrimPercentageForTrim(rvTrim);
            var lhPercent = GetTrimPercentageForTrim(lhTrim);
            var rhPercent = GetTrimPercentageForTrim(rhTrim);

            Application.SynchronizationContext.Post(_ => {
                    _lvProgressBar.Progress = ShouldInvertTrimForProgressBar(_lvProgressBar) ? -lvPercent : lvPercent;
                    _rvProgressBar.Progress = ShouldInvertTrimForProgressBar(_rvProgressBar) ? -rvPercent : rvPercent;
                    _lhProgressBar.Progress = ShouldInvertTrimForProgressBar(_lhProgressBar) ? -lhPercent : lhPercent;
                    _rhProgressBar.Progress = ShouldInvertTrimForProgressBar(_rhProgressBar) ? -rhPercent : rhPercent;
                },
                null);
        }

        /// <summary>
        /// Percentages come from the global generic model for the given logical trim device.
        /// </summary>
        private static int GetTrimPercentageForTrim(DEVID trimId)
        {
            return Globals.GetGenericModel().GetTrimPercentage(trimId, -1);
        }


        /// <summary>
        /// Horizontal bars show trim negated. This rule is applied at all three places that set a
        /// bar's progress: initialization, trim clicks and PerformTrimUpdate.
        /// </summary>
        private static bool ShouldInvertTrimForProgressBar(CustomProgressBar bar)
        {
            return bar.IsHorizontal;
        }
    }
}
