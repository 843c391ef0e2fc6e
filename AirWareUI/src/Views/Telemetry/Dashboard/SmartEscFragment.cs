/*
 * Shows live readings for one smart ESC (RPM, motor current, FET temperature) and up to two
 * batteries (voltage and capacity), and greys them out when updates stop. The TelemetryHandler
 * singleton raises battery, ESC and refresh events. Each handler posts its view work to the
 * application's synchronization context. Each update also restarts a 5-second timer, and when that
 * timer elapses it posts an "inhibit" step that puts the placeholder text, dimmed colors and
 * inhibited icons back. Event subscriptions are added in OnResume and when the menu becomes
 * visible, and dropped in OnPause and when it is hidden; removing before adding keeps one
 * subscription per handler.
 */
using System;
using System.ComponentModel;
using System.Timers;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.ChannelProcessor.Telemetry;
using AirWare.UI.Util;
using Application = Android.App.Application;
using Color = Android.Graphics.Color;
using StorageUnitType = Shared.StorageModels.Telemetry.Configuration.UnitType;

namespace AirWare.UI.Views.Telemetry.Dashboard
{
    class SmartEscFragment : TelemetryBaseFragment
    {
        /// <summary>
        /// One reading row built from an optional icon, name label and value label; any part may be
        /// null, so each setter checks before touching it.
        /// </summary>
        class Element
        {
            public ImageView Icon;
            public TextView Name;
            public TextView Value;
            /// <summary>
            /// Last image resource set, -1 meaning none yet; it lets SetImage skip a repeat
            /// SetImageResource with the same id.
            /// </summary>
            int _imgId = -1;

            public Element()
            {
                Icon = null;
                Name = null;
                Value = null;
            }

            public void SetImage(int id)
            {
                // The cached id is updated even when Icon is null, so a later non-null Icon would
                // not receive that same id.
                if (_imgId != id)
                {
                    _imgId = id;

                    if (Icon != null)
                    {
                        Icon.SetImageResource(id);
                    }
                }
            }

            public void SetValue(string value)
            {
                if (Value != null)
                {
                    Value.Text = value;
                }
            }

            public void SetName(string value)
            {
                if (Name != null)
                {
                    Name.Text = value;
                }
            }

            public void SetTextColor(Color color)
            {
                if (Name != null)
                {
                    Name.SetTextColor(color);
                }

                if (Value != null)
                {
                    Value.SetTextColor(color);
                }
            }
        }

        /// <summary>
        /// Milliseconds without an update before a group is inhibited; also restored as the
        /// interval by each Inhibit method.
        /// </summary>
        const int TimerDuration = 5000;
        View _thisView;
        Space _batterySpace;
        Element _motorElement;
        Element _rpmElement;
        Element _tempElement;
        Element[] _voltElements;
        LinearLayout [] _batteryLayouts;
        private ImageView[] _batteryCapacities;
        /// <summary>
        /// Last capacity drawable id per slot, -1 at first, so unchanged images are not set again.
        /// </summary>
        private int[] _batteryCapacitiesImgIds;
        readonly TelemetryHandler _telemHandlerInstance;

        readonly Timer[] _batteryTimers;
        readonly Timer _escTimer;

        /// <summary>
        /// Capacity thresholds paired with drawables, ordered from 100 down to 0;
        /// GetCapacityResource returns the first threshold the level reaches, so this descending
        /// order is required.
        /// </summary>
        readonly Tuple<int, int>[] _capLevelToDrawable;

        /// <summary>
        /// Maps a battery's Index (0 or 1) to the display slot it was given, -1 while unassigned.
        /// </summary>
        private readonly int[] _battIndexToIndicator;
        /// <summary>
        /// Next free display slot; it is only ever increased, so a battery keeps its slot for the
        /// fragment's lifetime.
        /// </summary>
        private int _batteryToIndicatorIndex;

        /// <summary>
        /// Set while an update handler is posting; a second update arriving in that window is
        /// dropped. It is cleared as soon as Post returns, before the queued work runs.
        /// </summary>
        private bool _isInEvent;
        readonly string _invalid;
        readonly string _unitVolt;
        readonly string _unitTemp;
        readonly string _unitCurrent;
        Color _batteryInhibitedColor;
        Color _batteryUninhibitedColor;
        Color _escInhibitedColor;
        Color _escUninhibitedColor;

        public SmartEscFragment()
        {
            _telemHandlerInstance = TelemetryHandler.GetInstance();
            // Both battery indices start unassigned; the first battery reported takes slot 0 and
            // the next distinct one slot 1.
            _battIndexToIndicator = new[] {-1, -1};

            // Timers start disabled and are only started in OnResume; each Elapsed handler runs
            // off the UI thread, which is why those handlers post their work.
            _batteryTimers = new Timer[2];
            _batteryTimers[0] = new Timer(TimerDuration);
            _batteryTimers[0].Elapsed += TimeoutInhibitBattery1;
            _batteryTimers[0].Enabled = false;
            _batteryTimers[1] = new Timer(TimerDuration);
            _batteryTimers[1].Elapsed += TimeoutInhibitBattery2;
            _batteryTimers[1].Enabled = false;
            _escTimer = new Timer(TimerDuration);
            _escTimer.Elapsed += TimeoutInhibitEsc;
            _escTimer.Enabled = false;

            _invalid = "---";
            _unitVolt = " " + ConfigureFragmentHelper.GetUnitLabel(StorageUnitType.Voltage);
            _unitTemp = " " + ConfigureFragmentHelper.GetUnitLabel(StorageUnitType.Temperature1);
            _unitCurrent = " " + ConfigureFragmentHelper.GetUnitLabel(StorageUnitType.Current);

            _capLevelToDrawable = new Tuple<int, int>[]
            {
                new Tuple<int, int> ( 100, Resource.Drawable.battery_capacity_100),
                new Tuple<int, int> ( 90, Resource.Drawable.battery_capacity_90),
                new Tuple<int, int> ( 80, Resource.Drawable.battery_capacity_80),
                new Tuple<int, int> ( 70, Resource.Drawable.battery_capacity_70),
                new Tuple<int, int> ( 60, Resource.Drawable.battery_capacity_60),
                new Tuple<int, int> ( 50, Resource.Drawable.battery_capacity_50),
                new Tuple<int, int> ( 40, Resource.Drawable.battery_capacity_40),
                new Tuple<int, int> ( 30, Resource.Drawable.battery_capacity_30),
                new Tuple<int, int> ( 20, Resource.Drawable.battery_capacity_20),
                new Tuple<int, int> ( 10, Resource.Drawable.battery_capacity_10),
                new Tuple<int, int> ( 0, Resource.Drawable.battery_capacity_0),
            };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {

            // Only an exact extra-high density picks the Xhigh layout; every other density uses
            // the High layout.
            if (Resources.DisplayMetrics.DensityDpi == Android.Util.DisplayMetricsDensity.Xhigh)
            {
                _thisView = inflater.Inflate(Resource.Layout.SmartEscFragment_Xhigh, null);
            }
            else
            {
                _thisView = inflater.Inflate(Resource.Layout.SmartEscFragment_High, null);
            }

            // Colors
            _batteryUninhibitedColor = Utils.GetColor(_thisView.Context, Resource.Color.SmartTextNormal);
            _batteryInhibitedColor = Utils.GetColor(_thisView.Context, Resource.Color.SmartTextInhibited);
            _escInhibitedColor = Utils.GetColor(_thisView.Context, Resource.Color.TextInhibited);
            // The normal ESC text color follows the theme: dark grey on the light theme, white
            // otherwise.
            int resId = Globals.Theme == AppTheme.Light ? Resource.Color.TextDarkGrey : Resource.Color.White;
            _escUninhibitedColor = Utils.GetColor(_thisView.Context, resId);

            // Views must be looked up before OnRefresh, which writes to them.
            InitializeViews(_thisView);

            // Starts every reading in the inhibited state, so placeholders show until real data
            // arrives.
            OnRefresh(null, null);

            UpdateBkgColorForTheme(_thisView, Resource.Id.SmtEscRootLayout);
            return _thisView;
        }

        public override void OnResume()
        {
            base.OnResume();

            // Removing before adding means a repeated resume, or a resume after
            // SetMenuVisibility(true), leaves one subscription instead of two.
            _telemHandlerInstance.BatteryPropertyChanged -= OnBatteryUpdate;
            _telemHandlerInstance.BatteryPropertyChanged += OnBatteryUpdate;

            _telemHandlerInstance.ESCPropertyChanged -= OnEscUpdate;
            _telemHandlerInstance.ESCPropertyChanged += OnEscUpdate;

            _telemHandlerInstance.RefreshChanged -= OnRefresh;
            _telemHandlerInstance.RefreshChanged += OnRefresh;

            // Starting the timers here makes the readings go inhibited if no update arrives within
            // TimerDuration of resuming.
            _batteryTimers[0].Start();
            _batteryTimers[1].Start();
            _escTimer.Start();
        }

        public override void OnPause()
        {
            base.OnPause();

            _telemHandlerInstance.BatteryPropertyChanged -= OnBatteryUpdate;
            _telemHandlerInstance.ESCPropertyChanged -= OnEscUpdate;
            _telemHandlerInstance.RefreshChanged -= OnRefresh;

            _batteryTimers[0].Stop();
            _batteryTimers[1].Stop();
            _escTimer.Stop();
        }

        /// <summary>
        /// Subscriptions also follow menu visibility, with the same remove-then-add pattern; the
        /// timers are left as they are.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);

            if (menuVisible)
            {
                _telemHandlerInstance.BatteryPropertyChanged -= OnBatteryUpdate;
                _telemHandlerInstance.BatteryPropertyChanged += OnBatteryUpdate;
                _telemHandlerInstance.ESCPropertyChanged -= OnEscUpdate;
                _telemHandlerInstance.ESCPropertyChanged += OnEscUpdate;
                _telemHandlerInstance.RefreshChanged -= OnRefresh;
                _telemHandlerInstance.RefreshChanged += OnRefresh;
            }
            else
            {
                _telemHandlerInstance.BatteryPropertyChanged -= OnBatteryUpdate;
                _telemHandlerInstance.ESCPropertyChanged -= OnEscUpdate;
                _telemHandlerInstance.RefreshChanged -= OnRefresh;
            }
        }

        /// <summary>
        /// Voltage elements get no Name view, so their SetName and name color changes do nothing.
        /// </summary>
        void InitializeViews(View view)
        {
            _motorElement = new Element
            {
                Icon = view.FindViewById<ImageView>(Resource.Id.motorCurrentIcon),
                Name = view.FindViewById<TextView>(Resource.Id.motorCurrentName),
                Value = view.FindViewById<TextView>(Resource.Id.motorCurrentValue)
            };

            _tempElement = new Element
            {
                Icon = view.FindViewById<ImageView>(Resource.Id.temperatureIcon),
                Name = view.FindViewById<TextView>(Resource.Id.temperatureName),
                Value = view.FindViewById<TextView>(Resource.Id.temperatureValue)
            };

            _rpmElement = new Element
            {
                Icon = view.FindViewById<ImageView>(Resource.Id.rpmIcon),
                Name = view.FindViewById<TextView>(Resource.Id.rpmName),
                Value = view.FindViewById<TextView>(Resource.Id.rpmValue)
            };

            _voltElements = new Element[]
            {
                new Element
                {
                    Icon = view.FindViewById<ImageView>(Resource.Id.voltageIcon1),
                    Value = view.FindViewById<TextView>(Resource.Id.voltageLabel1)
                },
                new Element
                {
                    Icon = view.FindViewById<ImageView>(Resource.Id.voltageIcon2),
                    Value = view.FindViewById<TextView>(Resource.Id.voltageLabel2)
                }
            };

            _batteryCapacities = new ImageView[]
            {
                view.FindViewById<ImageView>(Resource.Id.capacityLevel1),
                view.FindViewById<ImageView>(Resource.Id.capacityLevel2)
            };
            _batteryCapacitiesImgIds = new int[] { -1, -1 };

            _batteryLayouts = new LinearLayout[]
            {
                view.FindViewById<LinearLayout>(Resource.Id.battery1Layout),
                view.FindViewById<LinearLayout>(Resource.Id.battery2Layout),
            };
            _batterySpace = view.FindViewById<Space>(Resource.Id.batterySpace);
        }

        /// <summary>
        /// Example: level 85 fails 100 and 90 and matches 80, giving the 80 drawable; 100 or more
        /// gives 100, and a negative level matches none and falls through to the no-data image.
        /// </summary>
        int GetCapacityResource(int level)
        {
            for (int index = 0; index < _capLevelToDrawable.Length; index++)
            {
                if (level >= _capLevelToDrawable[index].Item1)
                {
                    return _capLevelToDrawable[index].Item2;
                }
            }

            return Resource.Drawable.battery_capacity_no_data_unhibited;
        }

        /// <summary>
        /// The sender must be a Battery whose Index is 0 or 1, since that index is used into the
        /// two-element slot map.
        /// </summary>
        void OnBatteryUpdate(object sender, PropertyChangedEventArgs args)
        {
            if (Activity.IsFinishing)
            {
                return;
            }

            if(_isInEvent)
            {
                return;
            }

            _isInEvent = true;
            bool process = true;
            Battery battery = sender as Battery;
            // The lambda runs later on the UI thread and captures battery and process, so the slot
            // assignment happens there rather than in the caller.
            Application.SynchronizationContext.Post(_ =>
            {
                int batteryIndex = 0;

                // First report for this battery: claim the next free slot and record it so later
                // reports reuse it.
                if (_battIndexToIndicator[battery.Index] == -1)
                {
                    if (_batteryToIndicatorIndex >= _batteryLayouts.Length)
                    {
                        process = false;
                    }
                    else
                    {
                        _battIndexToIndicator[battery.Index] = _batteryToIndicatorIndex;
                        batteryIndex = _batteryToIndicatorIndex;
                        _batteryToIndicatorIndex += 1;

                        // Slot 1 is hidden by InhibitBattery2, so claiming it must show the second
                        // layout and the spacer.
                        if (batteryIndex == 1)
                        {
                            _batteryLayouts[batteryIndex].Visibility = ViewStates.Visible;
                            _batterySpace.Visibility = ViewStates.Visible;
                        }
                    }
                }
                else
                {
                    batteryIndex = _battIndexToIndicator[battery.Index];
                    // A known battery whose slot was hidden by a timeout is shown again when it
                    // reports.
                    if (_batteryLayouts[batteryIndex].Visibility == ViewStates.Gone)
                    {
                        _batteryLayouts[batteryIndex].Visibility = ViewStates.Visible;
                        _batterySpace.Visibility = ViewStates.Visible;
                    }
                }

                if (process)
                {
                    _voltElements[batteryIndex].SetImage(Resource.Drawable.smart_voltage_uninhibited);
                    _voltElements[batteryIndex].SetTextColor(_batteryUninhibitedColor);

                    // An invalid capacity uses the uninhibited no-data image, unlike the inhibited
                    // no-data image set on timeout.
                    var imgId = battery.CapacityLevel.IsValid ? GetCapacityResource(battery.CapacityLevel.Value) : Resource.Drawable.battery_capacity_no_data_unhibited;
                    if (_batteryCapacitiesImgIds[batteryIndex] != imgId)
                    {
                        _batteryCapacities[batteryIndex].SetImageResource(imgId);
                        _batteryCapacitiesImgIds[batteryIndex] = imgId;
                    }

                    double volt = battery.Voltage.Value;
                    // Level is read whether or not it is valid but only appears when voltage is
                    // valid; example: volt 11.1 and level 76 give "11.10" plus the voltage unit
                    // plus " (76%)".
                    int level = battery.CapacityLevel.Value;
                    _voltElements[batteryIndex].SetValue(battery.Voltage.IsValid ? $"{volt.ToString("0.00")}{_unitVolt} ({level}%)" : _invalid + _unitVolt);

                    // Stop then Start restarts the countdown, so the inhibit fires TimerDuration
                    // after the latest report rather than the first.
                    _batteryTimers[batteryIndex].Stop();
                    _batteryTimers[batteryIndex].Start();
                }
            }, null);
            _isInEvent = false;
        }

        void OnEscUpdate(object sender, PropertyChangedEventArgs args)
        {
            if (Activity.IsFinishing)
            {
                return;
            }

            if (_isInEvent)
            {
                return;
            }

            _isInEvent = true;
            // The sender must be an ESCPacket; its validity flags decide which values show and
            // which fall back to placeholders.
            ESCPacket packet = sender as ESCPacket;

            Application.SynchronizationContext.Post(_ =>
            {
                // RPM comes from the handler singleton, not from the packet; only the packet's
                // validity flag is consulted for it.
                double rpm = TelemetryHandler.GetInstance().Get_RPM_ESC();
                _rpmElement.SetTextColor(_escUninhibitedColor);
                _motorElement.SetTextColor(_escUninhibitedColor);
                _tempElement.SetTextColor(_escUninhibitedColor);

                // Normal icons follow the theme, while the inhibited icons in InhibitEsc are the
                // same for both themes.
                int rpmIconId = Globals.Theme == AppTheme.Light ? Resource.Drawable.smart_rpm_uninhibited : Resource.Drawable.smart_rpm_uninhibited_dark;
                int motorCurrentIconId = Globals.Theme == AppTheme.Light ? Resource.Drawable.smart_current_uninhibited : Resource.Drawable.smart_current_uninhibited_dark;
                int tempIconId = Globals.Theme == AppTheme.Light ? Resource.Drawable.smart_thermometer_uninhibited : Resource.Drawable.smart_thermometer_uninhibited_dark;
                _rpmElement.SetImage(rpmIconId);
                _motorElement.SetImage(motorCurrentIconId);
                _tempElement.SetImage(tempIconId);

                // The "#,0" format rounds and groups thousands by the current culture, e.g.
                // 12345.6 shows as 12,346.
                _rpmElement.SetValue(packet.IsValid_RPM_RAW ? $"{rpm:#,0}" : _invalid);
                _motorElement.SetValue(packet.IsValid_currentMotor_RAW ? packet.currentMotor.ToString("0.00") + _unitCurrent : _invalid + _unitCurrent);
                // A Unit_System of 2 or more selects the metric temperature, lower values the US
                // one; both are formatted to two decimals with the same unit label.
                _tempElement.SetValue(packet.IsValid_tempFET_RAW ? (_telemHandlerInstance.Unit_System >= 2 ? (packet.tempFET_Metric.ToString("0.00") + _unitTemp) : (packet.tempFET_US.ToString("0.00") + _unitTemp)) : _invalid + _unitTemp);

                // Restarting the ESC timer keeps readings live until TimerDuration passes with no
                // packet.
                _escTimer.Stop();
                _escTimer.Start();
            }, null);
            _isInEvent = false;
        }

        /// <summary>
        /// Called directly from OnCreateView with null arguments as well as from the refresh event;
        /// it inhibits every group at once.
        /// </summary>
        void OnRefresh(object sender, PropertyChangedEventArgs args)
        {
            if (Activity.IsFinishing)
            {
                return;
            }

            Application.SynchronizationContext.Post(_ =>
            {
                InhibitEsc();
                InhibitBattery1();
                InhibitBattery2();
            }, null);
        }

        /// <summary>
        /// Runs on a timer thread, so the view work is posted to the UI context.
        /// </summary>
        void TimeoutInhibitEsc(Object source, ElapsedEventArgs e)
        {
            Application.SynchronizationContext.Post(_ =>
            {
                InhibitEsc();
            }, null);
        }

        void InhibitEsc()
        {
            // Puts the ESC timer's period back to TimerDuration; the inhibit repeats on later
            // elapses while no packet arrives, which only rewrites the same placeholder state.
            _escTimer.Interval = TimerDuration;
            _rpmElement.SetValue(_invalid);
            _motorElement.SetValue(_invalid + _unitCurrent);
            _tempElement.SetValue(_invalid + _unitTemp);
            _rpmElement.SetTextColor(_escInhibitedColor);
            _motorElement.SetTextColor(_escInhibitedColor);
            _tempElement.SetTextColor(_escInhibitedColor);
            _rpmElement.SetImage(Resource.Drawable.smart_rpm_inhibited);
            _motorElement.SetImage(Resource.Drawable.smart_current_inhibited);
            _tempElement.SetImage(Resource.Drawable.smart_thermometer_inhibited);
        }

        void TimeoutInhibitBattery1(Object source, ElapsedEventArgs e)
        {
            Application.SynchronizationContext.Post(_ =>
            {
                InhibitBattery1();
            }, null);
        }

        /// <summary>
        /// Battery 1's layout stays visible when inhibited, so the first slot always shows even
        /// with no data.
        /// </summary>
        void InhibitBattery1()
        {
            _batteryTimers[0].Interval = TimerDuration;

            _batteryLayouts[0].Visibility = ViewStates.Visible;
            _voltElements[0].SetValue(_invalid + _unitVolt);
            _voltElements[0].SetTextColor(_batteryInhibitedColor);
            _voltElements[0].SetImage(Resource.Drawable.smart_voltage_inhibited);

            // Uses the inhibited no-data image and caches its id so repeated timeouts do not reset
            // the same image.
            var imgId = Resource.Drawable.battery_capacity_no_data_inhibited;
            if (_batteryCapacitiesImgIds[0] != imgId)
            {
                _batteryCapacities[0].SetImageResource(imgId);
                _batteryCapacitiesImgIds[0] = imgId;
            }
        }

        void TimeoutInhibitBattery2(Object source, ElapsedEventArgs e)
        {
            Application.SynchronizationContext.Post(_ =>
            {
                InhibitBattery2();
            }, null);
        }

        /// <summary>
        /// Unlike slot 0, slot 1 and its spacer are hidden on timeout; OnBatteryUpdate shows them
        /// again when that battery reports.
        /// </summary>
        void InhibitBattery2()
        {
            _batteryTimers[1].Interval = TimerDuration;

            _batterySpace.Visibility = ViewStates.Gone;
            _batteryLayouts[1].Visibility = ViewStates.Gone;
            _voltElements[1].SetValue(_invalid + _unitVolt);
            _voltElements[1].SetTextColor(_batteryInhibitedColor);
            _voltElements[1].SetImage(Resource.Drawable.smart_voltage_inhibited);

            // The cached id check keeps repeated timeouts from setting the same image again.
            var imgId = Resource.Drawable.battery_capacity_no_data_inhibited;
            if (_batteryCapacitiesImgIds[1] != imgId)
            {
                _batteryCapacities[1].SetImageResource(imgId);
                _batteryCapacitiesImgIds[1] = imgId;
            }
        }
    }
}
