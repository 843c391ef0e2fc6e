/*
 * Base class for telemetry gauge views. It maps the configured input type to a telemetry macro
 * key, a unit label and a number format, and it tracks the current reading. On each
 * ProcessTelemetry call it looks the macro up in the shared TelemetryAttributes instance, stores a
 * changed reading through Value (which calls the UpdateColors hook and requests a redraw) and
 * copies the attribute's error flag. Subclasses draw the gauge with the shared paints and layout
 * points, GetRangePercent for the fill fraction, and the Mask and Union bitmap helpers. For
 * capacity inputs the limits are stored swapped and the fill fraction is inverted.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using AirWare.UI.Util;
using AirWare.UI.Views.Telemetry;
using Shared;
using Shared.StorageModels;
using Shared.StorageModels.Telemetry.Configuration;
using Shared.ViewModels;
using System;
using System.Text;

namespace AirWare.UI.Controls.Telemetry
{
  public abstract class Gauge : TelemetryView
  {
    /// <summary>
    /// Set only by the two constructors that build the gauge in code. When true, GetRangePercent
    /// returns a fixed 0.8, Initialize uses the smaller padding dimension, and macro and attribute
    /// setup are skipped.
    /// </summary>
    protected readonly bool _inPreviewMode;

    /// <summary>
    /// Set by Dispose; once true, the Value setter ignores new readings, so no color update or
    /// redraw runs on a disposed view.
    /// </summary>
    private bool _isDisposed;
    protected GaugeInputType _inputType;
    /// <summary>
    /// True only for the consumption and power-box capacity input types. When set, the constructor
    /// stores the model's limits swapped and GetRangePercent inverts the fraction, so a value at
    /// the model's Minimum gives 1 and one at its Maximum gives 0.
    /// </summary>
    protected bool _doFuelCorrection;

    /// <summary>
    /// _maxValue and _minValue hold the model's limits as entered, or swapped when
    /// _doFuelCorrection is true; always read them together with that flag.
    /// </summary>
    protected float _maxValue;
    protected float _minValue;
    protected int _padding;

    /// <summary>
    /// Pixel sizes read from dimension resources in Initialize and truncated to int.
    /// </summary>
    protected int _minTextSize;
    protected int _standardTextSize;
    protected string _titleText;

    /// <summary>
    /// Assigned to _foregroundPaint in Initialize, with full alpha.
    /// </summary>
    protected Color _defaultColor;

    protected GaugeOverlayStyle _style;

    protected Paint _backgroundPaint;
    protected Paint _foregroundPaint;
    protected Paint _rangeTextPaint;
    protected Paint _strokePaint;
    protected Paint _titleTextPaint;
    protected Paint _valueTextPaint;

    /// <summary>
    /// Created at (0, 0) in Initialize; this class does not move them.
    /// </summary>
    protected Point _maxValPoint;
    protected Point _minValPoint;
    protected Point _titlePoint;
    protected Point _valueTextPoint;

    /// <summary>
    /// Transfer modes created once and reused by Mask (DstIn) and Union (DstOver), so no new mode
    /// is made per call.
    /// </summary>
    protected PorterDuffXfermode _dstIn;
    protected PorterDuffXfermode _dstOver;

    /// <summary>
    /// Empty Rect created in Initialize; this class never sizes it.
    /// </summary>
    protected Rect _graphArea;

    /// <summary>
    /// Backing field for Value; written only by the setter and by Initialize.
    /// </summary>
    private float _value;
    /// <summary>
    /// Shared store from TelemetryAttributes.GetInstance(). It stays null in preview mode or when
    /// no macro maps to the input type, and ProcessTelemetry then reports no change.
    /// </summary>
    private TelemetryAttributes _attributes;
    /// <summary>
    /// Key looked up in _attributes. It comes from the layout attribute, the input-type table in
    /// GetTelemMacro, or SetTeleMarco.
    /// </summary>
    private string _macro;

    protected SensorGaugeModel _gaugeModel;
    protected string _unit;

    /// <summary>
    /// Last error flag copied from the telemetry attribute; ProcessTelemetry reports a change of
    /// this flag as a change even when the reading is invalid.
    /// </summary>
    public int ErrFlag { get; set; }

    public float Value
    {
      get => _value;
      set
      {
        // Equal values return early, so repeated identical readings cause no color update and no
        // redraw.
        if (_value != value)
        {
          if (_isDisposed)
            return;
          _value = value;
          // UpdateColors runs before Invalidate so that the redraw already uses colors matching
          // the new value.
          UpdateColors();
          // Any SystemException thrown here is caught and ignored; _value and the colors are
          // already updated by then.
          try
          {
            // 3D g-force gauges are not invalidated here; every other gauge, and any gauge built
            // without a model, redraws on each change.
            if (_gaugeModel == null || _gaugeModel.Gauge != GaugeType.GForce3D)
              Invalidate();
          }
          catch (SystemException ex)
          {
          }
        }
      }
    }

    /// <summary>
    /// Hook called from the Value setter on every accepted change, before the redraw; empty by
    /// default.
    /// </summary>
    protected virtual void UpdateColors()
    {
    }

    /// <summary>
    /// Implemented by each gauge to apply a GaugeOverlayStyle; the constructors store the initial
    /// style in _style but do not call this.
    /// </summary>
    public abstract void SetStyle(GaugeOverlayStyle style);

    public Gauge(Context context, IAttributeSet attrset)
      : base(context)
    {
      // Reads the macro from the SmartGauge styled attributes when the gauge is inflated from a
      // layout; if the attribute is absent, "$RxVoltage" is used.
      TypedArray styledAttributes = context.ObtainStyledAttributes(attrset, Resource.Styleable.SmartGauge, 0, 0);
      string str = styledAttributes.GetString(Resource.Styleable.SmartGauge_macro);
      _attributes = TelemetryAttributes.GetInstance();
      if (str != null)
      {
        _macro = str;
      }
      else
      {
        _macro = "$RxVoltage";
      }
    }

    /// <summary>
    /// Model-less preview constructor: input type NotSet, zero limits and empty texts.
    /// GetTelemMacro, GetUnitValue and GetFormattedValue then yield null or empty, and _attributes
    /// is never set.
    /// </summary>
    public Gauge(Context context)
      : base(context)
    {
      // _gaugeModel and _inPreviewMode are assigned before Initialize because it reads both, for
      // the fuel-correction flag and for the padding size.
      _gaugeModel = null;
      _inPreviewMode = true;
      Initialize();
      _inputType = GaugeInputType.NotSet;
      _maxValue = 0.0f;
      _minValue = 0.0f;
      _style = GaugeOverlayStyle.Digital;
      _titleText = "";
      _unit = "";
    }

    public Gauge(Context context, SensorGaugeModel gaugeModel, bool inPreviewMode)
      : base(context)
    {
      // Same ordering rule as the preview constructor: both fields must be set before Initialize
      // runs.
      _gaugeModel = gaugeModel;
      _inPreviewMode = inPreviewMode;
      Initialize();
      _inputType = gaugeModel.InputType;
      _style = gaugeModel.OverlayStyle;
      _titleText = gaugeModel.Name;
      // Must follow the _inputType assignment, because passing NotSet makes GetUnitValue fall back
      // to _inputType.
      _unit = GetUnitValue(GaugeInputType.NotSet);
      // Example: a consumption gauge with Minimum 0 and Maximum 2000 stores _maxValue = 0 and
      // _minValue = 2000.
      if (_doFuelCorrection)
      {
        _maxValue = gaugeModel.Minimum;
        _minValue = gaugeModel.Maximum;
      }
      else
      {
        _maxValue = gaugeModel.Maximum;
        _minValue = gaugeModel.Minimum;
      }
      // Preview gauges stop here with a null macro and null _attributes, so they never read
      // telemetry.
      if (_inPreviewMode)
        return;
      _macro = GetTelemMacro();
      // An input type with no macro leaves _attributes null, which makes ProcessTelemetry always
      // return false.
      if (_macro == null)
        return;
      _attributes = TelemetryAttributes.GetInstance();
    }

    /// <summary>
    /// Recomputes the macro from _inputType and replaces any value given to SetTeleMarco; it does
    /// not set _attributes.
    /// </summary>
    public void ResetMacro() => _macro = GetTelemMacro();

    protected override void Dispose(bool disposing)
    {
      // The flag is raised before the base disposal, so the Value setter stops touching the view
      // from this point on.
      _isDisposed = true;
      base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the paints, points and cached dimensions; callers must set _gaugeModel and
    /// _inPreviewMode first.
    /// </summary>
    private void Initialize()
    {
      _isDisposed = false;
      _value = 0F;
      GaugeInputType inputType;
      int capacityInput;
      if (_gaugeModel != null)
      {
        inputType = _gaugeModel.InputType;
        // Only these six consumption and power-box capacity types count as capacity inputs; with
        // no model the flag is false.
        capacityInput = inputType == GaugeInputType.FLIGHTCONSUMPTIONA
              || inputType == GaugeInputType.CONSUMPTIONA
              || inputType == GaugeInputType.CONSUMPTIONB
              || inputType == GaugeInputType.PWBOX_CAPACITY1
              || inputType == GaugeInputType.PWBOX_CAPACITY2
              || inputType == GaugeInputType.FLIGHTCONSUMPTIONB ? 1 : 0;
      }
      else
        capacityInput = 0;
      _doFuelCorrection = capacityInput != 0;
      _graphArea = new Rect();
      _titlePoint = new Point(0, 0);
      _valueTextPoint = new Point(0, 0);
      _minValPoint = new Point(0, 0);
      _maxValPoint = new Point(0, 0);
      // Preview gauges use the padding dimension and live gauges the StandardMargin dimension;
      // both are truncated to whole pixels.
      _padding = (int) (_inPreviewMode ? Resources.GetDimension(Resource.Dimension.padding) : Resources.GetDimension(Resource.Dimension.StandardMargin));
      _minTextSize = (int) Resources.GetDimension(Resource.Dimension.SmallerText);
      _standardTextSize = (int) Resources.GetDimension(Resource.Dimension.StandardText);
      _defaultColor = Color.Argb(byte.MaxValue, (byte) 237, (byte) 122, (byte) 61);
      _foregroundPaint = new Paint(PaintFlags.AntiAlias);
      _foregroundPaint.Color = _defaultColor;
      _foregroundPaint.SetStyle(Paint.Style.FillAndStroke);
      // The Paint copy constructor carries over anti-aliasing and FillAndStroke, so each derived
      // paint only overrides color and text settings.
      _backgroundPaint = new Paint(_foregroundPaint);
      _backgroundPaint.Color = Color.Argb(byte.MaxValue, (byte) 208, (byte) 208, (byte) 208);
      _rangeTextPaint = new Paint(_foregroundPaint);
      _rangeTextPaint.Color = TextColor;
      _rangeTextPaint.TextSize = _minTextSize;
      _strokePaint = new Paint(PaintFlags.AntiAlias);
      _strokePaint.Color = GetColor(Resource.Color.Black);
      _strokePaint.SetStyle(Paint.Style.Stroke);
      // A stroke width of 0 draws Android hairlines, one pixel wide whatever the canvas scale.
      _strokePaint.StrokeWidth = 0.0f;
      _titleTextPaint = new Paint(_foregroundPaint);
      _titleTextPaint.Color = TextColor;
      _titleTextPaint.TextSize = _minTextSize;
      _valueTextPaint = new Paint(_foregroundPaint);
      _valueTextPaint.Color = TextColor;
      // _valueTextPaint gets no text size here, unlike the range and title paints, which are set
      // to _minTextSize.
      _valueTextPaint.SetTypeface(Typeface.Create(Typeface.Default, TypefaceStyle.Bold));
      _dstIn = new PorterDuffXfermode(PorterDuff.Mode.DstIn);
      _dstOver = new PorterDuffXfermode(PorterDuff.Mode.DstOver);
    }

    /// <summary>
    /// Returns true when the reading or the error flag changed, and false otherwise, including when
    /// _attributes is null.
    /// </summary>
    public override bool ProcessTelemetry()
    {
      bool changed = false;
      if (_attributes != null)
      {
        TelemetryAttributeKeyValue attribute = _attributes.GetValue(_macro);
        if (attribute != null && attribute.Value != null && attribute.IsValid)
        {
          float newValue = (float) Convert.ToDouble(attribute.Value);
          float oldValue = Value;
          // Example: a stored 12.5 and a new 12.5 leave changed false; a new 12.6 is assigned to
          // Value, which triggers UpdateColors and the redraw.
          if (oldValue != (double) newValue)
          {
            Value = newValue;
            changed = true;
          }
        }
        // The error flag is synced even when the reading was invalid or null, as long as the
        // attribute exists.
        if (attribute != null && ErrFlag != attribute.ErrFlag)
        {
          ErrFlag = attribute.ErrFlag;
          changed = true;
        }
      }
      return changed;
    }

    /// <summary>
    /// Overrides the macro directly; a later ResetMacro call replaces it with the table value.
    /// </summary>
    public void SetTeleMarco(string macro) => _macro = macro;

    public string GetTeleMacro() => _macro;

    /// <summary>
    /// Maps each input type to its telemetry key; unlisted types, NotSet included, return null.
    /// </summary>
    private string GetTelemMacro()
    {
      switch (_inputType)
      {
        case GaugeInputType.Speed:
          return "$AIRSPEED_airspeed";
        case GaugeInputType.Altitude:
          return "$ALTIMETER_altitude";
        case GaugeInputType.CURRENTA:
          return "$RxPACK_current_A";
        case GaugeInputType.CURRENTB:
          return "$RxPACK_current_B";
        case GaugeInputType.CONSUMPTIONA:
          return "$RxPACK_chargeUsed_A";
        case GaugeInputType.CONSUMPTIONB:
          return "$RxPACK_chargeUsed_B";
        case GaugeInputType.VOLTAGEA:
          return "$RxPACK_volts_A";
        case GaugeInputType.VOLTAGEB:
          return "$RxPACK_volts_B";
        case GaugeInputType.CURRENTMOTA:
          return "$FlightPACK_current_A";
        case GaugeInputType.CURRENTMOTB:
          return "$FlightPACK_current_B";
        case GaugeInputType.TEMPA:
          return "$FlightPACK_temp_A";
        case GaugeInputType.TEMPB:
          return "$FlightPACK_temp_B";
        case GaugeInputType.FLIGHTCONSUMPTIONA:
          return "$FlightPACK_chargeUsed_A";
        case GaugeInputType.FLIGHTCONSUMPTIONB:
          return "$FlightPACK_chargeUsed_B";
        case GaugeInputType.ESC_CURRENT:
          return "$ESC_currentMotor";
        case GaugeInputType.ESC_TEMP:
          return "$ESC_tempFET";
        case GaugeInputType.ESC_VOLTAGE:
          return "$ESC_voltsInput";
        case GaugeInputType.AMP_CURRENT:
          return "$AMPS_current";
        case GaugeInputType.GFORCE_X:
          return "$GFORCE_X";
        case GaugeInputType.GFORCE_Y:
          return "$GFORCE_Y";
        case GaugeInputType.GFORCE_Z:
          return "$GFORCE_Z";
        case GaugeInputType.TURBINE_FUEL_FLOW:
          return "$TURBINE_FuelFlowRateMLMin";
        case GaugeInputType.TURBINE_FUEL_USED:
          return "$TURBINE_RestFuelVolumeInTankML";
        case GaugeInputType.TURBINE_RPM:
          return "$TURBINE_RPM";
        case GaugeInputType.TURBINE_BATT_V:
          return "$TURBINE_packVoltage";
        case GaugeInputType.TURBINE_PUMP_V:
          return "$TURBINE_pumpVoltage";
        case GaugeInputType.TURBINE_EGT:
          return "$TURBINE_EGT";
        case GaugeInputType.RPM:
          return "$RPM";
        case GaugeInputType.RPM_TEMP:
          return "$RPM_temperature";
        case GaugeInputType.RPM_VOLTS:
          return "$RPM_volts";
        case GaugeInputType.LM6_TEMP:
          return "$LIPOMON6_temp";
        case GaugeInputType.LM6_IMBALANCE:
          return "$LIPOMON6_imbalance";
        case GaugeInputType.LM6_VOLTAGE:
          return "$LIPOMON6_voltage";
        case GaugeInputType.LM14_IMBALANCE:
          return "$LIPOMON14_imbalance";
        case GaugeInputType.LM14_VOLTAGE:
          return "$LIPOMON14_voltage";
        case GaugeInputType.PWBOX_CAPACITY1:
          return "$POWERBOX_capacity1";
        case GaugeInputType.PWBOX_CAPACITY2:
          return "$POWERBOX_capacity2";
        case GaugeInputType.PWBOX_VOLT1:
          return "$POWERBOX_volt1";
        case GaugeInputType.PWBOX_VOLT2:
          return "$POWERBOX_volt2";
        case GaugeInputType.RX_VOLTAGE:
          return "$RxVoltage";
        case GaugeInputType.BATTERY_1_CURRENT:
          return "$BATTERY_1_current";
        case GaugeInputType.BATTERY_1_IMBALANCE:
          return "$BATTERY_1_imbalance";
        case GaugeInputType.BATTERY_1_TEMP:
          return "$BATTERY_1_temp";
        case GaugeInputType.BATTERY_1_VOLTS:
          return "$BATTERY_1_volts";
        case GaugeInputType.BATTERY_1_PERCENT:
          return "$BATTERY_1_percent";
        case GaugeInputType.BATTERY_1_LOW_CELL:
          return "$BATTERY_1_lowestCell";
        case GaugeInputType.BATTERY_2_CURRENT:
          return "$BATTERY_2_current";
        case GaugeInputType.BATTERY_2_IMBALANCE:
          return "$BATTERY_2_imbalance";
        case GaugeInputType.BATTERY_2_TEMP:
          return "$BATTERY_2_temp";
        case GaugeInputType.BATTERY_2_VOLTS:
          return "$BATTERY_2_volts";
        case GaugeInputType.BATTERY_2_PERCENT:
          return "$BATTERY_2_percent";
        case GaugeInputType.BATTERY_2_LOW_CELL:
          return "$BATTERY_2_lowestCell";
        case GaugeInputType.RXBATTERY_1_CURRENT:
          return "$RXBATTERY_1_current";
        case GaugeInputType.RXBATTERY_1_IMBALANCE:
          return "$RXBATTERY_1_imbalance";
        case GaugeInputType.RXBATTERY_1_TEMP:
          return "$RXBATTERY_1_temp";
        case GaugeInputType.RXBATTERY_1_VOLTS:
          return "$RXBATTERY_1_volts";
        case GaugeInputType.RXBATTERY_1_PERCENT:
          return "$RXBATTERY_1_percent";
        case GaugeInputType.RXBATTERY_2_CURRENT:
          return "$RXBATTERY_2_current";
        case GaugeInputType.RXBATTERY_2_IMBALANCE:
          return "$RXBATTERY_2_imbalance";
        case GaugeInputType.RXBATTERY_2_TEMP:
          return "$RXBATTERY_2_temp";
        case GaugeInputType.RXBATTERY_2_VOLTS:
          return "$RXBATTERY_2_volts";
        case GaugeInputType.RXBATTERY_2_PERCENT:
          return "$RXBATTERY_2_percent";
        default:
          return null;
      }
    }

    /// <summary>
    /// Resolves the unit label for ginp, or for the gauge's own _inputType when ginp is NotSet;
    /// types without a unit, NotSet included, return an empty string.
    /// </summary>
    public string GetUnitValue(GaugeInputType ginp = GaugeInputType.NotSet)
    {
      GaugeInputType gaugeInputType = _inputType;
      if (ginp != GaugeInputType.NotSet)
      {
        gaugeInputType = ginp;
      }
      switch (gaugeInputType)
      {
        case GaugeInputType.Speed:
          return ConfigureFragmentHelper.GetUnitLabel(UnitType.Speed);
        case GaugeInputType.Altitude:
          return ConfigureFragmentHelper.GetUnitLabel(UnitType.Distance);
        case GaugeInputType.AMP_CURRENT:
        case GaugeInputType.ESC_CURRENT:
        case GaugeInputType.CURRENTMOTA:
        case GaugeInputType.CURRENTA:
        case GaugeInputType.CURRENTB:
        case GaugeInputType.BATTERY_1_CURRENT:
        case GaugeInputType.BATTERY_2_CURRENT:
        case GaugeInputType.CURRENTMOTB:
        case GaugeInputType.RXBATTERY_1_CURRENT:
        case GaugeInputType.RXBATTERY_2_CURRENT:
          return ConfigureFragmentHelper.GetUnitLabel(UnitType.Amps);
        case GaugeInputType.GFORCE_X:
        case GaugeInputType.GFORCE_Y:
        case GaugeInputType.GFORCE_Z:
          return ConfigureFragmentHelper.GetUnitLabel(UnitType.GForce);
        case GaugeInputType.TURBINE_FUEL_FLOW:
          return ConfigureFragmentHelper.GetUnitLabel(UnitType.mLMin);
        case GaugeInputType.TURBINE_FUEL_USED:
          return ConfigureFragmentHelper.GetUnitLabel(UnitType.cMl);
        case GaugeInputType.TURBINE_RPM:
        case GaugeInputType.RPM:
          return ConfigureFragmentHelper.GetUnitLabel(UnitType.RPM);
        case GaugeInputType.ESC_TEMP:
        case GaugeInputType.TEMPA:
        case GaugeInputType.LM6_TEMP:
        case GaugeInputType.RPM_TEMP:
        case GaugeInputType.BATTERY_1_TEMP:
        case GaugeInputType.BATTERY_2_TEMP:
        case GaugeInputType.TEMPB:
        case GaugeInputType.RXBATTERY_1_TEMP:
        case GaugeInputType.RXBATTERY_2_TEMP:
        case GaugeInputType.TURBINE_EGT:
          return ConfigureFragmentHelper.GetUnitLabel(UnitType.Temperature);
        case GaugeInputType.FLIGHTCONSUMPTIONA:
        case GaugeInputType.CONSUMPTIONA:
        case GaugeInputType.CONSUMPTIONB:
        case GaugeInputType.PWBOX_CAPACITY1:
        case GaugeInputType.PWBOX_CAPACITY2:
        case GaugeInputType.FLIGHTCONSUMPTIONB:
          return ConfigureFragmentHelper.GetUnitLabel(UnitType.MilliAmpHours);
        case GaugeInputType.ESC_VOLTAGE:
        case GaugeInputType.TURBINE_BATT_V:
        case GaugeInputType.LM14_VOLTAGE:
        case GaugeInputType.LM14_IMBALANCE:
        case GaugeInputType.LM6_VOLTAGE:
        case GaugeInputType.LM6_IMBALANCE:
        case GaugeInputType.VOLTAGEA:
        case GaugeInputType.VOLTAGEB:
        case GaugeInputType.RX_VOLTAGE:
        case GaugeInputType.PWBOX_VOLT1:
        case GaugeInputType.PWBOX_VOLT2:
        case GaugeInputType.RPM_VOLTS:
        case GaugeInputType.BATTERY_1_IMBALANCE:
        case GaugeInputType.BATTERY_1_VOLTS:
        case GaugeInputType.BATTERY_2_IMBALANCE:
        case GaugeInputType.BATTERY_2_VOLTS:
        case GaugeInputType.RXBATTERY_1_IMBALANCE:
        case GaugeInputType.RXBATTERY_1_VOLTS:
        case GaugeInputType.RXBATTERY_2_IMBALANCE:
        case GaugeInputType.RXBATTERY_2_VOLTS:
        case GaugeInputType.BATTERY_1_LOW_CELL:
        case GaugeInputType.BATTERY_2_LOW_CELL:
        case GaugeInputType.TURBINE_PUMP_V:
          return ConfigureFragmentHelper.GetUnitLabel(UnitType.Volts);
        case GaugeInputType.BATTERY_1_PERCENT:
        case GaugeInputType.BATTERY_2_PERCENT:
        case GaugeInputType.RXBATTERY_1_PERCENT:
        case GaugeInputType.RXBATTERY_2_PERCENT:
          return ConfigureFragmentHelper.GetUnitLabel(UnitType.Percent);
        default:
          return "";
      }
    }

    /// <summary>
    /// Speed, RPM, percentages and the turbine fuel values use whole numbers, and every other
    /// listed type gets two decimals. Unlisted types give an empty string.
    /// </summary>
    protected string GetFormattedValue(float value)
    {
      switch (_inputType)
      {
        case GaugeInputType.Speed:
        case GaugeInputType.TURBINE_RPM:
        case GaugeInputType.TURBINE_FUEL_FLOW:
        case GaugeInputType.TURBINE_FUEL_USED:
        case GaugeInputType.RPM:
        case GaugeInputType.BATTERY_1_PERCENT:
        case GaugeInputType.BATTERY_2_PERCENT:
        case GaugeInputType.RXBATTERY_1_PERCENT:
        case GaugeInputType.RXBATTERY_2_PERCENT:
          return FormatInteger(value);
        case GaugeInputType.Altitude:
        case GaugeInputType.AMP_CURRENT:
        case GaugeInputType.ESC_TEMP:
        case GaugeInputType.ESC_CURRENT:
        case GaugeInputType.ESC_VOLTAGE:
        case GaugeInputType.CURRENTMOTA:
        case GaugeInputType.TEMPA:
        case GaugeInputType.FLIGHTCONSUMPTIONA:
        case GaugeInputType.GFORCE_X:
        case GaugeInputType.GFORCE_Y:
        case GaugeInputType.GFORCE_Z:
        case GaugeInputType.TURBINE_BATT_V:
        case GaugeInputType.LM14_VOLTAGE:
        case GaugeInputType.LM14_IMBALANCE:
        case GaugeInputType.LM6_VOLTAGE:
        case GaugeInputType.LM6_IMBALANCE:
        case GaugeInputType.LM6_TEMP:
        case GaugeInputType.CURRENTA:
        case GaugeInputType.CURRENTB:
        case GaugeInputType.CONSUMPTIONA:
        case GaugeInputType.CONSUMPTIONB:
        case GaugeInputType.VOLTAGEA:
        case GaugeInputType.VOLTAGEB:
        case GaugeInputType.RX_VOLTAGE:
        case GaugeInputType.RPM_TEMP:
        case GaugeInputType.PWBOX_CAPACITY1:
        case GaugeInputType.PWBOX_CAPACITY2:
        case GaugeInputType.PWBOX_VOLT1:
        case GaugeInputType.PWBOX_VOLT2:
        case GaugeInputType.RPM_VOLTS:
        case GaugeInputType.BATTERY_1_CURRENT:
        case GaugeInputType.BATTERY_1_IMBALANCE:
        case GaugeInputType.BATTERY_1_TEMP:
        case GaugeInputType.BATTERY_1_VOLTS:
        case GaugeInputType.BATTERY_2_CURRENT:
        case GaugeInputType.BATTERY_2_IMBALANCE:
        case GaugeInputType.BATTERY_2_TEMP:
        case GaugeInputType.BATTERY_2_VOLTS:
        case GaugeInputType.CURRENTMOTB:
        case GaugeInputType.TEMPB:
        case GaugeInputType.FLIGHTCONSUMPTIONB:
        case GaugeInputType.RXBATTERY_1_CURRENT:
        case GaugeInputType.RXBATTERY_1_IMBALANCE:
        case GaugeInputType.RXBATTERY_1_TEMP:
        case GaugeInputType.RXBATTERY_1_VOLTS:
        case GaugeInputType.RXBATTERY_2_CURRENT:
        case GaugeInputType.RXBATTERY_2_IMBALANCE:
        case GaugeInputType.RXBATTERY_2_TEMP:
        case GaugeInputType.RXBATTERY_2_VOLTS:
        case GaugeInputType.BATTERY_1_LOW_CELL:
        case GaugeInputType.BATTERY_2_LOW_CELL:
        case GaugeInputType.TURBINE_PUMP_V:
        case GaugeInputType.TURBINE_EGT:
          return FormatDecimal(value);
        default:
          return "";
      }
    }

    private string FormatDecimal(float value)
    {
      // Values of 1000 or more from zero are split into a thousands part and a three-digit
      // remainder. For example, 12345.6 is shown as "12,345.60" and -1500 as "-1,500.00".
      int thousands = (int) (value / 1000f);
      // The remainder keeps the sign of value, and Math.Abs keeps a minus out of the middle of the
      // string. Only one separator is inserted, so 1234567.5 gives "1234,567.50".
      float remainder = value % 1000f;
      return thousands == 0 ? remainder.ToString("0.00") : thousands.ToString() + "," + Math.Abs(remainder).ToString("000.00");
    }

    /// <summary>
    /// Example: 12345 splits into thousands 12 and remainder 345, giving "12,345". 1005 gives
    /// "1,005", and 999.9 truncates to "999". Only one separator is inserted, so 1234567 becomes
    /// "1234,567".
    /// </summary>
    private string FormatInteger(float value)
    {
      int thousands = (int) (value / 1000f);
      int remainder = (int) (value % 1000f);
      return thousands <= 0 ? remainder.ToString("0") : thousands.ToString() + "," + remainder.ToString("000");
    }

    /// <summary>
    /// Returns the fill fraction of value within the configured range. The result is not clamped,
    /// so readings outside the limits give values below 0 or above 1.
    /// </summary>
    protected float GetRangePercent(float value)
    {
      // Preview gauges always show 80 percent, whatever the value.
      if (_inPreviewMode)
        return 0.8f;
      // With swapped limits, the span is the model's Maximum minus its Minimum. Example: Minimum
      // 0, Maximum 2000 and value 500 give 1 - 500/2000 = 0.75.
      if (_doFuelCorrection)
      {
        float configuredSpan = _minValue - _maxValue;
        float y = value - _maxValue;
        return 1f - y / configuredSpan;
      }
      // Example: limits 0 to 10 and value 2.5 give 2.5 / 10 = 0.25.
      float span = _maxValue - _minValue;
      float position = value - _minValue;
      return position / span;
    }

    /// <summary>
    /// Returns a new bitmap sized to the view's _width and _height; ARGB_8888 keeps the alpha
    /// channel that Mask and Union depend on.
    /// </summary>
    protected Bitmap MakeBitmap() => Bitmap.CreateBitmap(_width, _height, Bitmap.Config.Argb8888);

    /// <summary>
    /// Returns a new bitmap holding source only where mask has alpha; DstIn keeps the pixels
    /// already drawn, scaled by the mask's alpha. Neither input is modified, and the caller owns
    /// the result.
    /// </summary>
    protected Bitmap Mask(Bitmap source, Bitmap mask)
    {
      Bitmap bitmap = MakeBitmap();
      using (Canvas canvas = new Canvas(bitmap))
      {
        using (Paint paint = new Paint(PaintFlags.AntiAlias))
        {
          canvas.DrawBitmap(source, 0.0f, 0.0f, paint);
          paint.SetXfermode(_dstIn);
          canvas.DrawBitmap(mask, 0.0f, 0.0f, paint);
        }
      }
      return bitmap;
    }

    /// <summary>
    /// Returns a new bitmap with top drawn first and bottom added behind it through DstOver, so
    /// bottom shows only where top is transparent or partly transparent.
    /// </summary>
    protected Bitmap Union(Bitmap top, Bitmap bottom)
    {
      Bitmap bitmap = MakeBitmap();
      using (Canvas canvas = new Canvas(bitmap))
      {
        using (Paint paint = new Paint(PaintFlags.AntiAlias))
        {
          canvas.DrawBitmap(top, 0.0f, 0.0f, paint);
          paint.SetXfermode(_dstOver);
          canvas.DrawBitmap(bottom, 0.0f, 0.0f, paint);
        }
      }
      return bitmap;
    }
  }
}
