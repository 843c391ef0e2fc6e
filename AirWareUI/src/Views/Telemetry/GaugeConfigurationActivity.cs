/*
 * Edits one gauge cell of a gauge panel in the selected model, binding its sensor input, range,
 * name and overlay style to on-screen controls. OnCreate finds the cell from the panel, row and
 * column indices in the intent, then builds lookup tables, fills in a missing range and loads the
 * controls before it attaches handlers. Each handler writes edits straight into the cell model and
 * into a per-sensor range table, so switching sensors recalls the range last typed for each one.
 * OnResume rebuilds the preview from the model's gauge type, and OnDestroy disposes the preview
 * and saves the selected model to file.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Controls.Telemetry;
using AirWare.UI.Util;
using Shared;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;
using Shared.ViewModels;

namespace AirWare.UI.Views.Telemetry
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, Exported = false)]
    public class GaugeConfigurationActivity : AirWareActivity
    {
        /// <summary>
        /// These three intent keys locate the cell; the screen passes the same keys on to the gauge
        /// selection and color screens it starts, so they address the same cell.
        /// </summary>
        public const string INTENT_PANEL_INDEX = "PanelIndex";
        public const string INTENT_ROW_INDEX = "RowIndex";
        public const string INTENT_COL_INDEX = "ColumnIndex";

        private DropDown _sensorTypeSpinner;
        private DropDown _overlayStyleSpinner;

        private NumberTextEdit _minValueEntry;
        private NumberTextEdit _maxValueEntry;
        private EditTextWithIcon _gaugeNameEditText;
        private TextView _unitLabel;

        private LinearLayout _gaugePreviewLayout;

        private LinearLayout _styleLayout;
        private RelativeLayout _colorButton;

        private SensorGaugeModel _gaugeModel;
        private Gauge _gauge;
        private GaugeType _gaugeType;

        private int _panelNumber;
        private int _rowIndex;
        private int _columnIndex;

        /// <summary>
        /// Maps localized sensor display names to GaugeInputType values for the sensor dropdown. It
        /// holds only sensors that have an entry in _sensorRanges and also have display info.
        /// </summary>
        private Dictionary<string, int> _sensorTypeOptions;
        private Dictionary<string, int> _overlayTypeOptions;
        private Dictionary<GaugeType, System.Type> _typeToTypeMapping;
        /// <summary>
        /// Per-sensor min/max table built from the configuration's sensor settings. The edit
        /// handlers keep the current sensor's entry in step with the model, so a later sensor
        /// switch can read those values back.
        /// </summary>
        private Dictionary<GaugeInputType, TelemetryUtils.Range> _sensorRanges;
        private Dictionary<GaugeInputType, TelemetryUtils.DisplayInfo> _displayInfoMapping;

        private TelemetryConfiguration _telemConfig;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Nothing is set up when the splash has not started. OnResume and OnDestroy check the
            // same flag, so they never touch fields that were left unset.
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            // -1 is the default when an extra is missing, and it marks the request as invalid.
            _panelNumber = Intent.GetIntExtra(INTENT_PANEL_INDEX, -1);
            _rowIndex = Intent.GetIntExtra(INTENT_ROW_INDEX, -1);
            _columnIndex = Intent.GetIntExtra(INTENT_COL_INDEX, -1);

            if ((_panelNumber == -1) || (_rowIndex == -1) || (_columnIndex == -1))
            {
                SollazaLogger.WriteLine(string.Format("Gauge configuration - invalid intent value {0} {1} {2}", _panelNumber, _rowIndex, _columnIndex));
                // Finish does not stop this method, so return right after it.
                Finish();
                return;
            }

            _telemConfig = Globals.GlobalModelCache.getSelectedModel().telemetryConfiguration;
            TelemetryPanelGroup<SensorGaugeModel> gaugePanel = _telemConfig.GaugePanel;
            // A panel index past the end of the panel list closes the screen instead of indexing
            // out of range.
            if (_panelNumber >= gaugePanel.Panels.Count)
            {
                SollazaLogger.WriteLine(string.Format("Gauge configuration - Panel index ({0}) greater than panel count ({1})", _panelNumber, gaugePanel.Panels.Count));
                Finish();
                return;
            }

            // CellMap is indexed column first, then row.
            _gaugeModel = gaugePanel.Panels[_panelNumber].CellMap[_columnIndex, _rowIndex];

            // Screen setup
            SetContentView(Resource.Layout.GaugeConfigurationActivity);
            FindControls();

            // The order matters: InitializeDictionaries builds the _sensorRanges table that
            // EnsureSetRanges reads, and SetValues needs both the options and the filled-in range.
            InitializeDictionaries();
            EnsureSetRanges();
            SetValues();

            // Handlers
            SetHandlers();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            // The preview gauge is disposed here on teardown; SetGaugeType also disposes the old
            // one each time it replaces it.
            if (_gauge != null)
            {
                _gauge.Dispose();
            }

            // Update file
            if (Globals.GlobalModelCache != null)
            {
                // The handlers wrote every edit straight into the model, so the edits are saved to
                // file when the screen is destroyed.
                Utils.HandleUpdateModelFile(this, Globals.GlobalModelCache.getSelectedModel());
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            // This runs on every resume, not only after OnCreate, so a gauge type chosen on the
            // selection screen opened from the preview can show up when the user returns, with a
            // rebuilt preview.
            SetGaugeType(_gaugeModel.Gauge);
        }

        private void EnsureSetRanges()
        {
            // Make sure these are initialized
            if ((_gaugeModel.Minimum == 0.0f) && (_gaugeModel.Maximum == 0.0f))
            {
                try
                {
                    _gaugeModel.Minimum = _sensorRanges[_gaugeModel.InputType].Min;
                    _gaugeModel.Maximum = _sensorRanges[_gaugeModel.InputType].Max;
                }
                catch (System.Exception)
                {
                    _gaugeModel.Minimum = 0.0f;
                    _gaugeModel.Maximum = 10.0f;
                }
            }
        }

        private void FindControls()
        {
            // Options
            _sensorTypeSpinner = FindViewById<DropDown>(Resource.Id.sensorTypeSpinner);
            _overlayStyleSpinner = FindViewById<DropDown>(Resource.Id.overlayStyleSpinner);

            // Min and Max values
            _gaugeNameEditText = FindViewById<EditTextWithIcon>(Resource.Id.gaugeNameEditText);
            _minValueEntry = FindViewById<NumberTextEdit>(Resource.Id.minValEditText);
            _maxValueEntry = FindViewById<NumberTextEdit>(Resource.Id.maxValEditText);
            _unitLabel = FindViewById<TextView>(Resource.Id.unitLabel);

            // Gauge
            _gaugePreviewLayout = FindViewById<LinearLayout>(Resource.Id.gaugePreviewHolder);

            //Colors
            _styleLayout = FindViewById<LinearLayout>(Resource.Id.styleLayout);
            _colorButton = FindViewById<RelativeLayout>(Resource.Id.colorButton);

            int backgroundColor = (Globals.Theme == AppTheme.Light) ? Resource.Color.White : Resource.Color.ButtonDarkBkg;
            _colorButton.SetBackgroundResource(backgroundColor);
        }

        private void InitializeDictionaries()
        {
            _overlayTypeOptions = new Dictionary<string, int>()
            {
                { Resources.GetString(Resource.String.SolidFill), (int)GaugeOverlayStyle.SolidFillArc },
                { Resources.GetString(Resource.String.MajorGrid), (int)GaugeOverlayStyle.MajorGridsOnly },
                { Resources.GetString(Resource.String.MinorGrid), (int)GaugeOverlayStyle.MinorGridsOnly}
            };

            _displayInfoMapping = TelemetryUtils.GetGaugeDisplayInfoMapping();

            _typeToTypeMapping = new Dictionary<GaugeType, System.Type>()
            {
                { GaugeType.GaugeQuarterSweep, typeof(SweepGauge) },
                { GaugeType.GaugeQuarterUpSweep, typeof(UpsweepGauge) },
                { GaugeType.GaugeFullBar, typeof(BarGauge) },
                { GaugeType.GaugeQuarterRadial, typeof(QuarterRadialGauge) },
                { GaugeType.GaugeFullRadial, typeof(FullRadialGauge) },
                { GaugeType.GaugeSmart, typeof(SmartGauge) }
            };

            _sensorRanges = TelemetryUtils.BuildRangesDictionary(_telemConfig.SensorConfigurations);

            _sensorTypeOptions = new Dictionary<string, int>();
            UpdateSensorTypeOptions();
        }

        private void UpdateSensorTypeOptions()
        {
            // Load selection options for SensorRanges. Do not load in sensors that don't have unit conversion and displayInfo mapping.
            foreach (GaugeInputType type in _sensorRanges.Keys)
            {
                if (_displayInfoMapping.ContainsKey(type))
                {
                    string displayName = Resources.GetString(_displayInfoMapping[type].Name);
                    if (!_sensorTypeOptions.ContainsKey(displayName))
                    {
                        _sensorTypeOptions.Add(displayName, (int)type);
                    }
                }
            }
        }

        private void SetValues()
        {
            // Check to see if this sensor is in SensorRanges. If it isn't, add it in.
            if (!_sensorTypeOptions.ContainsValue((int)_gaugeModel.InputType))
            {
                TelemetryUtils.AddSensorRange(_sensorRanges, _gaugeModel.InputType, _gaugeModel.Minimum, _gaugeModel.Maximum);
                UpdateSensorTypeOptions();
            }

            _sensorTypeSpinner.SetOptions(_sensorTypeOptions, true);
            _overlayStyleSpinner.SetOptions(_overlayTypeOptions, true);

            // Preload dropdown values
            _overlayStyleSpinner.SetSelectedItem((int)_gaugeModel.OverlayStyle, true);
            _sensorTypeSpinner.SetSelectedItem((int)_gaugeModel.InputType, true);

            _gaugeNameEditText.EditText.Text = _gaugeModel.Name;
            _minValueEntry.Value = _gaugeModel.Minimum;
            _maxValueEntry.Value = _gaugeModel.Maximum;

            // DisplayUnitType looks up the display info by input type and leaves the unit blank for
            // a sensor with no display info.
            DisplayUnitType();

            // Copies the cell's range into the table, so switching away from this sensor and back
            // again returns the values shown now.
            _sensorRanges[_gaugeModel.InputType].Min = _gaugeModel.Minimum;
            _sensorRanges[_gaugeModel.InputType].Max = _gaugeModel.Maximum;
        }

        private void SetHandlers()
        {
            // Each text change writes the parsed value to both the cell and the current sensor's
            // entry in the range table.
            _minValueEntry.TextChanged += (s, e) =>
            {
                _gaugeModel.Minimum = _minValueEntry.Value;
                _sensorRanges[_gaugeModel.InputType].Min = _minValueEntry.Value;
            };

            _maxValueEntry.TextChanged += (s, e) =>
            {
                _gaugeModel.Maximum = _maxValueEntry.Value;
                _sensorRanges[_gaugeModel.InputType].Max = _maxValueEntry.Value;
            };

            _gaugeNameEditText.TextChanged += (s, e) =>
            {
                // The name is assigned only when the text actually differs from the stored name.
                if (!_gaugeModel.Name.Equals(_gaugeNameEditText.EditText.Text))
                {
                    _gaugeModel.Name = _gaugeNameEditText.EditText.Text;
                }
            };

            _sensorTypeSpinner.ItemSelected += (object s, KeyValuePair<string, int> e) =>
            {
                GaugeInputType sensorType = (GaugeInputType)e.Value;

                float minimum = _gaugeModel.Minimum;
                float maximum = _gaugeModel.Maximum;

                // Only sensors with display info change the model. On a real change, the new
                // sensor's range is loaded from the table. For example, going from a sensor at
                // 0–10 to one whose entry holds 0–100 sets the cell and both fields to 0–100.
                // Reselecting the current sensor keeps the current values.
                if (_displayInfoMapping.ContainsKey(sensorType))
                {
                    if (sensorType != _gaugeModel.InputType)
                    {
                        _gaugeModel.InputType = sensorType;
                        minimum = _sensorRanges[sensorType].Min;
                        maximum = _sensorRanges[sensorType].Max;

                        _gaugeModel.Minimum = minimum;
                        _gaugeModel.Maximum = maximum;
                    }
                }
                else
                {
                    SollazaLogger.WriteLine(string.Format("Sensor type {0} selected, but it's not in the mapping", sensorType));
                }

                DisplayUnitType();
                _minValueEntry.Value = minimum;
                _maxValueEntry.Value = maximum;
            };

            _overlayStyleSpinner.ItemSelected += (object s, KeyValuePair<string, int> e) =>
            {
                GaugeOverlayStyle overlayStyle = (GaugeOverlayStyle)e.Value;
                // The model is updated only on a real change. Errors from restyling the preview
                // are swallowed, so the model keeps the new style even when the preview can't show
                // it.
                if (_gaugeModel.OverlayStyle != overlayStyle)
                {
                    _gaugeModel.OverlayStyle = overlayStyle;
                    try
                    {
                        _gauge.SetStyle(_gaugeModel.OverlayStyle);
                        _gauge.Invalidate();
                    }
                    catch (System.Exception)
                    {
                    }
                }
            };

            // Tapping the preview opens gauge type selection for the same cell; the chosen type is
            // applied through OnResume.
            _gaugePreviewLayout.Click += (s, e) =>
            {
                Intent intent = new Intent(this, typeof(GaugeSelectionActivity));
                intent.PutExtra(INTENT_PANEL_INDEX, _panelNumber);
                intent.PutExtra(INTENT_ROW_INDEX, _rowIndex);
                intent.PutExtra(INTENT_COL_INDEX, _columnIndex);
                StartActivity(intent);
            };

            // The color screen is opened with the same three indices as the gauge selection
            // screen.
            _colorButton.Click += (s, e) =>
            {
                Intent intent = new Intent(this, typeof(GaugeColorSelectionActivity));
                intent.PutExtra(INTENT_PANEL_INDEX, _panelNumber);
                intent.PutExtra(INTENT_ROW_INDEX, _rowIndex);
                intent.PutExtra(INTENT_COL_INDEX, _columnIndex);
                StartActivity(intent);
            };
        }

        private void DisplayUnitType()
        {
            TelemetryUtils.DisplayInfo displayInfo;
            // Input types with no display info get an empty unit label instead of a lookup
            // failure.
            if (!_displayInfoMapping.TryGetValue(_gaugeModel.InputType, out displayInfo))
            {
                _unitLabel.Text = string.Empty;
                return;
            }

            UnitType unit = displayInfo.Unit;
            string unitText = ConfigureFragmentHelper.GetUnitLabel(unit);
            _unitLabel.Text = unitText;
        }

        private void SetGaugeType(GaugeType which)
        {
            _gaugeType = which;
            // The old views are removed before the old gauge is disposed. Then a gauge of the
            // mapped class is built with this activity, the cell model and true as constructor
            // arguments. A type missing from the mapping throws KeyNotFoundException.
            _gaugePreviewLayout.RemoveAllViews();
            if (_gauge != null)
            {
                _gauge.Dispose();
            }

            _gauge = (Gauge)System.Activator.CreateInstance(_typeToTypeMapping[_gaugeType], new object[] { this, _gaugeModel, true });
            _gauge.SetStyle(_gaugeModel.OverlayStyle);
            _gaugePreviewLayout.AddView(_gauge);
        }
    }
}
