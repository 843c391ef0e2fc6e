/*
 * Shows per-cell voltages for two batteries, up to 18 cells each, in a 2 × 18 grid of title and
 * value text pairs. Each pair is wrapped in a CellViewCollection that starts in the inactive
 * colour, formats voltages with a unit, and switches to the active colour once its cell lies
 * within the reported cell count. Subscriptions to TelemetryHandler's battery and refresh events
 * follow page visibility the same way as in TelemetryBatteryFragment, and only Batt_Status events
 * change the grid. Every view update is posted to the application's synchronization context.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;
using System;
using System.ComponentModel;
using System.Threading;

// NOTE: No telemetry update following the fragment refresh, so all cells are set to invalid until there is an update.

namespace AirWare.UI.Views.Telemetry.Dashboard
{
#nullable enable
    class TelemetryBatteryVoltFragment : TelemetryBaseFragment
    {
        /// <summary>
        /// Cells per battery; sets the second dimension of _cellVolts and is also the default cell
        /// text size in MakeCell.
        /// </summary>
        private const int _maxCellCount = 18;

        /// <summary>
        /// Root view kept from OnCreateView; InitializeColors and MakeCell read it, so it must be
        /// assigned before they run.
        /// </summary>
        private View? _view;
        /// <summary>
        /// Indexed [battery, cell]; the battery index comes from Battery.Index and must be 0 or 1.
        /// </summary>
        private CellViewCollection[,]? _cellVolts;
        /// <summary>
        /// Here the flag is cleared inside the posted work, so every battery event arriving between
        /// posting and running is dropped.
        /// </summary>
        private bool _isInEvent;
        private Color _activeColor;
        private Color _inactiveColor;

        public override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle? savedInstanceState)
        {
            _view = inflater.Inflate(Resource.Layout.TelemetryBatteryCellsFragment, null);

            // Colours must be resolved before InitializeViews, because each CellViewCollection
            // copies them when it is built.
            InitializeColors();
            InitializeViews();

            // Queues a reset of every value to the placeholder; colours are left as set by
            // construction.
            OnRefresh(null, null);

            UpdateBkgColorForTheme(_view, Resource.Id.BattCellsRootLayout);

            return _view;
        }

        public override void OnResume()
        {
            base.OnResume();
            if (IsMenuVisible)
                SetMenuVisibility(true);
        }

        public override void OnPause()
        {
            base.OnPause();
            // Both handlers are removed while paused; OnResume adds them back through
            // SetMenuVisibility when the page is still visible.
            TelemetryHandler tHandler = TelemetryHandler.GetInstance();
            tHandler.BatteryPropertyChanged -= OnBatteryUpdate;
            tHandler.RefreshChanged -= OnRefresh;
        }
        /// <summary>
        /// Removing before adding keeps each handler attached at most once. A hidden page drops
        /// only the battery handler, and the refresh handler stays until OnPause.
        /// </summary>
        public override void SetMenuVisibility(bool menuVisible)
        {
            base.SetMenuVisibility(menuVisible);
            TelemetryHandler tHandler = TelemetryHandler.GetInstance();
            if (!menuVisible)
            {
                tHandler.BatteryPropertyChanged -= OnBatteryUpdate;
                return;
            }

            tHandler.BatteryPropertyChanged -= OnBatteryUpdate;
            tHandler.BatteryPropertyChanged += OnBatteryUpdate;

            tHandler.RefreshChanged -= OnRefresh;
            tHandler.RefreshChanged += OnRefresh;
        }
        private void InitializeColors()
        {
            // The light theme uses dark grey for active cells and light grey for inactive ones;
            // any other theme uses white and warm grey.
            int activeId = Globals.Theme == AppTheme.Light ? Resource.Color.TextDarkGrey : Resource.Color.White;
            int inactiveId = Globals.Theme == AppTheme.Light ? Resource.Color.LightGrey : Resource.Color.WarmGrey;
            _activeColor = AirWare.UI.Util.Utils.GetColor(_view.Context, activeId);
            _inactiveColor = AirWare.UI.Util.Utils.GetColor(_view.Context, inactiveId);
        }

        private void InitializeViews()
        {
            // Row 0 holds the A views, row 1 the B views, with cell n at column n - 1.
            _cellVolts = new CellViewCollection[2, _maxCellCount];

            _cellVolts[0,0] = MakeCell(Resource.Id.cellTitleA1, Resource.Id.cellValueA1);
            _cellVolts[0,1] = MakeCell(Resource.Id.cellTitleA2, Resource.Id.cellValueA2);
            _cellVolts[0,2] = MakeCell(Resource.Id.cellTitleA3, Resource.Id.cellValueA3);
            _cellVolts[0,3] = MakeCell(Resource.Id.cellTitleA4, Resource.Id.cellValueA4);
            _cellVolts[0,4] = MakeCell(Resource.Id.cellTitleA5, Resource.Id.cellValueA5);
            _cellVolts[0,5] = MakeCell(Resource.Id.cellTitleA6, Resource.Id.cellValueA6);
            _cellVolts[0,6] = MakeCell(Resource.Id.cellTitleA7, Resource.Id.cellValueA7);
            _cellVolts[0,7] = MakeCell(Resource.Id.cellTitleA8, Resource.Id.cellValueA8);
            _cellVolts[0,8] = MakeCell(Resource.Id.cellTitleA9, Resource.Id.cellValueA9);
            _cellVolts[0,9] = MakeCell(Resource.Id.cellTitleA10, Resource.Id.cellValueA10);
            _cellVolts[0,10] = MakeCell(Resource.Id.cellTitleA11, Resource.Id.cellValueA11);
            _cellVolts[0,11] = MakeCell(Resource.Id.cellTitleA12, Resource.Id.cellValueA12);
            _cellVolts[0,12] = MakeCell(Resource.Id.cellTitleA13, Resource.Id.cellValueA13);
            _cellVolts[0,13] = MakeCell(Resource.Id.cellTitleA14, Resource.Id.cellValueA14);
            _cellVolts[0,14] = MakeCell(Resource.Id.cellTitleA15, Resource.Id.cellValueA15);
            _cellVolts[0,15] = MakeCell(Resource.Id.cellTitleA16, Resource.Id.cellValueA16);
            _cellVolts[0,16] = MakeCell(Resource.Id.cellTitleA17, Resource.Id.cellValueA17);
            _cellVolts[0,17] = MakeCell(Resource.Id.cellTitleA18, Resource.Id.cellValueA18);

            _cellVolts[1,0] = MakeCell(Resource.Id.cellTitleB1, Resource.Id.cellValueB1);
            _cellVolts[1,1] = MakeCell(Resource.Id.cellTitleB2, Resource.Id.cellValueB2);
            _cellVolts[1,2] = MakeCell(Resource.Id.cellTitleB3, Resource.Id.cellValueB3);
            _cellVolts[1,3] = MakeCell(Resource.Id.cellTitleB4, Resource.Id.cellValueB4);
            _cellVolts[1,4] = MakeCell(Resource.Id.cellTitleB5, Resource.Id.cellValueB5);
            _cellVolts[1,5] = MakeCell(Resource.Id.cellTitleB6, Resource.Id.cellValueB6);
            _cellVolts[1,6] = MakeCell(Resource.Id.cellTitleB7, Resource.Id.cellValueB7);
            _cellVolts[1,7] = MakeCell(Resource.Id.cellTitleB8, Resource.Id.cellValueB8);
            _cellVolts[1,8] = MakeCell(Resource.Id.cellTitleB9, Resource.Id.cellValueB9);
            _cellVolts[1,9] = MakeCell(Resource.Id.cellTitleB10, Resource.Id.cellValueB10);
            _cellVolts[1,10] = MakeCell(Resource.Id.cellTitleB11, Resource.Id.cellValueB11);
            _cellVolts[1,11] = MakeCell(Resource.Id.cellTitleB12, Resource.Id.cellValueB12);
            _cellVolts[1,12] = MakeCell(Resource.Id.cellTitleB13, Resource.Id.cellValueB13);
            _cellVolts[1,13] = MakeCell(Resource.Id.cellTitleB14, Resource.Id.cellValueB14);
            _cellVolts[1,14] = MakeCell(Resource.Id.cellTitleB15, Resource.Id.cellValueB15);
            _cellVolts[1,15] = MakeCell(Resource.Id.cellTitleB16, Resource.Id.cellValueB16);
            _cellVolts[1,16] = MakeCell(Resource.Id.cellTitleB17, Resource.Id.cellValueB17);
            _cellVolts[1,17] = MakeCell(Resource.Id.cellTitleB18, Resource.Id.cellValueB18);

        }

        /// <summary>
        /// Finds the title and value views in _view and sizes both: 18 sp, or 23 sp on extra-high
        /// density screens. Each call repeats the density check.
        /// </summary>
        private CellViewCollection MakeCell(int titleId, int valueId)
        {
            TextView cellTitle = _view.FindViewById<TextView>(titleId);
            TextView cellValue = _view.FindViewById<TextView>(valueId);
            var _lblSize = _maxCellCount;
            if (Resources.DisplayMetrics.DensityDpi == Android.Util.DisplayMetricsDensity.Xhigh)
            {
                _lblSize = 23;
            }
            cellTitle.SetTextSize(Android.Util.ComplexUnitType.Sp, _lblSize);
            cellValue.SetTextSize(Android.Util.ComplexUnitType.Sp, _lblSize);
            return new CellViewCollection(cellTitle, cellValue, _activeColor, _inactiveColor);
        }

        private void OnBatteryUpdate(object sender, PropertyChangedEventArgs args)
        {
            if (! Activity.IsFinishing && ! _isInEvent)
            {
                _isInEvent = true;

                Application.SynchronizationContext.Post(_ =>
                {
                    Battery bat = sender as Battery;
                    int index = bat.Index;

                    if (bat.LatestType == Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.Batt_Status)
                    {
                        // Every reported voltage is written, but only those below CellCount are
                        // activated: with 18 voltages and CellCount 6, all 18 values are set and
                        // cells 0 to 5 turn active. CellVoltages may hold at most 18 entries, or
                        // the index overruns the grid.
                        for (int cnt = 0; cnt < bat.CellVoltages.Length; cnt++)
                        {
                            _cellVolts[index, cnt].SetValue(bat.CellVoltages[cnt]);
                            if (cnt < bat.CellCount)
                            {
                                // Activation is one-way; a cell stays in the active colour even if
                                // a later message reports a smaller CellCount.
                                _cellVolts[index, cnt].MakeActive();
                            }
                        }
                    }

                    _isInEvent = false;
                }, null);
            }
        }

        /// <summary>
        /// Resets only the text of all 36 cells. Colours stay as they were, so active cells keep
        /// their colour while showing the placeholder until the next Batt_Status update.
        /// </summary>
        private void OnRefresh(object sender, PropertyChangedEventArgs args)
        {
            Application.SynchronizationContext.Post(_ =>
            {
                for (int index = 0; index < _cellVolts.GetLength(0); index++)
                {
                    for (int cnt = 0; cnt < _cellVolts.GetLength(1); cnt++)
                    {
                        _cellVolts[index, cnt].SetValue();
                    }
                }
            }, null);
        }

        /// <summary>
        /// Pairs a cell's title and value views with the colours for its two states.
        /// </summary>
        private class CellViewCollection
        {
            private readonly Color _activeColor;
            private readonly Color _inactiveColor;
            private readonly string _unitlLabel;
            private readonly TextView _title;
            private readonly TextView _value;
            /// <summary>
            /// Set by the first MakeActive call and never cleared, so the colour change happens
            /// once per instance.
            /// </summary>
            private bool _updated;

            public CellViewCollection(TextView title, TextView value, Color active, Color inactive)
            {
                // The volt unit with a leading space, resolved once per cell when it is built.
                _unitlLabel = " " + ConfigureFragmentHelper.GetUnitLabel(Shared.StorageModels.Telemetry.Configuration.UnitType.Volt);

                _updated = false;
                _title = title;
                _value = value;
                _activeColor = active;
                _inactiveColor = inactive;
                _title.SetTextColor(_inactiveColor);
                _value.SetTextColor(_inactiveColor);
            }

            public void SetValue (VerifiableFieldDouble cell)
            {
                // A valid reading of 4.2 is shown as "4.20" plus the unit; an invalid one shows
                // the placeholder plus the unit.
                _value.Text = (cell.IsValid ? cell.Value.ToString("0.00") : "---") + _unitlLabel;
            }
            
            public void SetValue ()
            {
                _value.Text = "---" + _unitlLabel;
            }

            public void MakeActive()
            {
                if (!_updated)
                {
                    _updated = true;
                    _title.SetTextColor(_activeColor);
                    _value.SetTextColor(_activeColor);
                }
            }
        }
    }
}
