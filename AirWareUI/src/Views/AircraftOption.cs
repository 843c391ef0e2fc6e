/*
 * Shows the aircraft option screen and keeps the gyro switches and the throttle-direction spinner
 * in step with the bit flags in Globals.CPCache.SubTypeC. OnCreate reads the cached model type,
 * binds the layout and sets control visibility. It then fills the spinners, loads the current
 * values, and only after that attaches the handlers. Each switch or spinner change rebuilds
 * SubTypeC through BuildSubtypeC and then notifies the dashboard activity. When a gyro is switched
 * off, ResetGyro puts any servo that was driven by that gyro's source back to its default source,
 * taken from _defaultSourceId by servo index. The engine-count spinner writes the Acro
 * multi-engine setting directly and then refreshes which tabs are shown.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;

using AirWare.UI.Util;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;

using IXInterface.Constants;
using IXInterface.Model;

namespace AirWare.UI.Views
{

  /// <summary>
  /// Activity class for aircraft options activity.
  /// </summary>
  /// 
  [Activity (
    Exported = false, 
    ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)] 
    
  public class AircraftOption : AirWareActivity
  {
    #region Members

    // Controls
    AirWareSpinner _throttleModeSpinner;
    AirWareSpinner _multiEngineSpinner;
    HorizontalRuleControl _multiEngineRule;
    LinearLayout _multiEngineRow;
    TextView _typeTab;
    TextView _multiTab;
    TextView _namesTab;
    Switch _gyro3AxisSwitch;
    Switch _gyroFirstSwitch;
    Switch _gyroSecondSwitch;
    Switch _gyroThirdSwitch;
    Switch _gyroPitchCurveSwitch;

    // Model HW type
    ModelType _modelType;

    // Bit flags for gyro/throttle settings
    const UInt32 GYRO_1_FLAG = 0x1;
    /// <summary>
    /// Each gyro or throttle option uses its own bit of SubTypeC, so the flags can be combined. For
    /// example, Gyro 1 with the pitch curve and reversed throttle gives 0x1 | 0x8 | 0x20 = 0x29.
    /// </summary>
    const UInt32 GYRO_2_FLAG = 0x2;
    const UInt32 GYRO_3_FLAG = 0x4;
    const UInt32 GYRO_PITCH_FLAG = 0x8;
    const UInt32 GYRO_3_AXIS_FLAG = 0x10;
    const UInt32 THR_MODE_FLAG = 0x20;

    // Default channel sources (used to restore sources when gyro configurations change).
    DEVID[] _defaultSourceId = new DEVID[] {
        DEVID.DEVID_UNUSED,
        DEVID.DEVID_UNUSED,
        DEVID.DEVID_UNUSED,
        DEVID.DEVID_UNUSED,
        DEVID.TX3_GYRO_RATE_SRCID,
        DEVID.TX3_GYRO_HOLD_SRCID,
        DEVID.TX3_GYRO_HEADING_SRCID,
        DEVID.CH1_CURVE_SRCID,
        DEVID.CH2_CURVE_SRCID,
        DEVID.CH3_CURVE_SRCID,
        DEVID.DEVID_UNUSED,
        DEVID.DEVID_UNUSED,
        DEVID.DEVID_UNUSED,
        DEVID.DEVID_UNUSED,
        DEVID.DEVID_UNUSED,
        DEVID.DEVID_UNUSED,
        DEVID.DEVID_UNUSED,
        DEVID.DEVID_UNUSED,
        DEVID.DEVID_UNUSED,
        DEVID.DEVID_UNUSED,
    };

    #endregion

    #region Activity methods/events

    /// <summary>
    /// The calls run in a fixed order. _modelType must be cached before FindControls, because
    /// FindControls uses it to set the 3-axis switch's visibility. FindControls must run before any
    /// method that uses the control fields. Handlers are registered last, so the switch and spinner
    /// values set in SetValues do not fire handlers that would rewrite the cache.
    /// </summary>
    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);

      // If the splash screen has not been started, the method returns before any layout or control
      // is set up, and the activity is left empty.
      if (!Globals.IsSplashStarted)
        return;

      // Cache the model type
      _modelType = Globals.CPCache.AircraftType;

      SetContentView(Resource.Layout.AircraftOption);
      FindControls();
      SetMultiEngVisibility();
      SetSpinnerOptions();

      SetValues();
      RegisterEventHandlers();
    }

    /// <summary>
    /// Gets controls from Layout.
    /// Set the visibility of the header bar's right side control.
    /// </summary>
    private void FindControls()
    {
      // Find Controls
      _gyro3AxisSwitch = FindViewById<Switch>(Resource.Id.Gyro3AxisSwitch);
      _gyroFirstSwitch = FindViewById<Switch>(Resource.Id.GyroFirstTextSwitch);
      _gyroSecondSwitch = FindViewById<Switch>(Resource.Id.GyroSecondSwitch);
      _gyroThirdSwitch = FindViewById<Switch>(Resource.Id.GyroThirdSwitch);
      _gyroPitchCurveSwitch = FindViewById<Switch>(Resource.Id.PitchCurveSwitch);

      _throttleModeSpinner = FindViewById<AirWareSpinner>(Resource.Id.ThrottleModeSpinner);
      _multiEngineSpinner = FindViewById<AirWareSpinner>(Resource.Id.EngineCountSpinner);
      _multiEngineRow = FindViewById<LinearLayout>(Resource.Id.EngineCountRow);
      _multiEngineRule = FindViewById<HorizontalRuleControl>(Resource.Id.EngineCountRule);

      _typeTab = FindViewById<TextView>(Resource.Id.AircraftTypeText);
      _multiTab = FindViewById<TextView>(Resource.Id.MultiEngineText);
      _namesTab = FindViewById<TextView>(Resource.Id.ThrottleNamesText);

      // Hide right side control(s) of header
      HeaderBarControl closeControl = FindViewById<HeaderBarControl>(Resource.Id.HeaderBarControl);
      closeControl.HideRightSideControls();

      // 3 Axis only for ACRO
      _gyro3AxisSwitch.Visibility = _modelType == ModelType.Acro ? ViewStates.Visible : ViewStates.Gone;
    }

    /// <summary>
    /// Determines whether multi-engine controls are displayed.
    /// </summary>
    private void SetMultiEngVisibility()
    {
      // When the feature is supported, the engine-count row and its rule are always shown. The
      // Multi and Names tabs are shown only when more than one engine is configured, so choosing 2
      // to 4 engines in the spinner reveals them and choosing 1 hides them. Without the feature,
      // all four are hidden.
      if (Globals.Features.MultiEngineSupported)
      {
        IMultiEngine multiEngine = Globals.CPCache.Acro.GetMultiEngine();

        _multiEngineRow.Visibility = ViewStates.Visible;
        _multiEngineRule.Visibility = ViewStates.Visible;

        // Tabs too
        if (multiEngine.NumEngines > 1)
        {
          _multiTab.Visibility = ViewStates.Visible;
          _namesTab.Visibility = ViewStates.Visible;
        }
        else
        {
          _multiTab.Visibility = ViewStates.Gone;
          _namesTab.Visibility = ViewStates.Gone;
        }
      }
      else
      {
        _multiEngineRow.Visibility = ViewStates.Gone;
        _multiEngineRule.Visibility = ViewStates.Gone;

        _multiTab.Visibility = ViewStates.Gone;
        _namesTab.Visibility = ViewStates.Gone;
      }
    }

    /// <summary>
    /// Initialize spinner content.
    /// </summary>
    private void SetSpinnerOptions()
    {
      // Throttle mode
      Dictionary<string, int> _throttleModeOptions = new Dictionary<string, int>()
      {
        {Resources.GetString(Resource.String.Normal), 0},
        {Resources.GetString(Resource.String.Reversed), 1}
      };
      _throttleModeSpinner.SetOptions(_throttleModeOptions, true);

      // Multi motor count
      Dictionary<string, int> motorCountOptions = new Dictionary<string, int>()
      {
        {Resources.GetString(Resource.String.AirWare_21821_28002), 1},
        {Resources.GetString(Resource.String.AirWare_21824_28007), 2},
        {Resources.GetString(Resource.String.AirWare_21827_28012), 3},
        {Resources.GetString(Resource.String.AirWare_21830_28017), 4}
      };
      _multiEngineSpinner.SetOptions(motorCountOptions, true);
    }

    /// <summary>
    /// Determines if a flag is set.
    /// </summary>
    private bool IsSet(UInt32 flag)
    {
      // The test needs every bit in flag to be set. Each flag here is a single bit, so this is a
      // simple bit test on the cached SubTypeC value.
      return ((Globals.CPCache.SubTypeC & flag) == flag);
    }

    /// <summary>
    /// Reset source id for servo/dfms control sources, when a gyro source has been disabled.
    /// </summary>
    private void ResetGyro(DEVID id, UInt32 flag)
    {
      // Nothing is reset while the flag is still set in the cache. Callers must therefore rebuild
      // SubTypeC from the switches before calling this method, so that a just-cleared switch is
      // seen as off.
      if (IsSet(flag))
        return;

      for (int i = 0; i < Globals.CPCache.NumServos; ++i)
      {
        // Each servo bound to the gyro source is restored from its own index. For example, servo 4
        // gets source TX3_GYRO_RATE_SRCID from the table, VSource 4 and channel name 5.
        IServo servo = Globals.CPCache.GetServo((UInt32)i); 
        if (servo != null && servo.SourceId == id)
        {
          servo.SourceId = _defaultSourceId[i];
          servo.VSource = (VSourceId)i;
          servo.Name = (ChName)(i + 1);
        }
      }
    }

    /// <summary>
    /// Initialize screen contols.
    /// </summary>
    private void SetValues()
    {
      _gyro3AxisSwitch.Checked = IsSet(GYRO_3_AXIS_FLAG);
      _gyroFirstSwitch.Checked = IsSet(GYRO_1_FLAG);
      _gyroSecondSwitch.Checked = IsSet(GYRO_2_FLAG);
      _gyroThirdSwitch.Checked = IsSet(GYRO_3_FLAG);
      _gyroPitchCurveSwitch.Checked = IsSet(GYRO_PITCH_FLAG);
      // Only the reversed case is selected here, at index 1 (value 1 in SetSpinnerOptions). The
      // normal case keeps the spinner's current selection.
      if (IsSet(THR_MODE_FLAG))
        _throttleModeSpinner.SelectItemAtIndex(1, true);

      // Multi engine count
      _multiEngineSpinner.SetSelectedItem((int)Globals.CPCache.Acro.GetMultiEngine().NumEngines, true);
    }

    /// <summary>
    /// Configure Gyro 1 as Three Axis Gyro
    /// </summary>
    private void ConfigureThreeAxisGyro()
    {
        //Get Gyro 1 settings (0=Gyro 1 , 1=Gyro 2, and 2=Gyro 3)
        IGyroAcro gyro = Globals.CPCache.Acro.GetGyro(0); 

        // For 3-axis use, every curve slot of Gyro 1 is set to 1, and the second authority curve
        // is flattened to zero. The gyro is then written back with SetGyro, because the changes
        // are made on the object returned by GetGyro.
        for (int i = 0; i < gyro.AssignedCurve.Length; ++i)
            gyro.AssignedCurve[i] = 1;

        for (int i = 0; i < gyro.Authority[1].YValues.Length; ++i)
            gyro.Authority[1].YValues[i] = 0;

        Globals.CPCache.Acro.SetGyro(gyro, 0);

    }
    /// <summary>
    /// Configure Gyro 1 as normal using aux pots
    /// </summary>
    private void ConfigureNormalGyro()
    {
        IGyroAcro gyro = Globals.CPCache.Acro.GetGyro(0); 

        // This restores the identity curve mapping (slot i uses curve i, giving 0, 1, 2, …). It
        // also copies the first authority curve into the second point by point, which assumes both
        // curves have the same number of Y values.
        for (int i = 0; i < gyro.AssignedCurve.Length; ++i)
            gyro.AssignedCurve[i] = (uint)i;
                
        for (int i = 0; i < gyro.Authority[1].YValues.Length; ++i)
        {
            gyro.Authority[1].YValues[i] = gyro.Authority[0].YValues[i];
        }                

        Globals.CPCache.Acro.SetGyro(gyro, 0);
    }

    /// <summary>
    /// Build gyro settings 
    /// </summary>
    public void BuildSubtypeC()
    {
      // The value is built from the current switch states alone, not from the cached value, so any
      // flag whose switch is unchecked ends up cleared.
      uint settings = 0;

      // Free gyro
      if (_gyroFirstSwitch.Checked)
        settings |= GYRO_1_FLAG;

      // Heading hold gyro
      if (_gyroSecondSwitch.Checked)
        settings |= GYRO_2_FLAG;

      // Rate gyro
      if (_gyroThirdSwitch.Checked)
        settings |= GYRO_3_FLAG;

      // Gyro pitch curve.
      if (_gyroPitchCurveSwitch.Checked)
        settings |= GYRO_PITCH_FLAG;

      // Three axis gyro
      if (_gyro3AxisSwitch.Checked)
        settings |= GYRO_3_AXIS_FLAG;

      // Normal or reversed?
      if (_throttleModeSpinner.SelectedItem.Value == 1)
        settings |= THR_MODE_FLAG;

      // The new flags are stored before the dashboard is notified through its static instance, so
      // anything the dashboard does in response sees the updated SubTypeC.
      Globals.CPCache.SubTypeC = settings;
      DashboardActivity._dashboardActivity.InvokeEvent();

    }

    /// <summary>
    /// Register event handlers.
    /// </summary>
    private void RegisterEventHandlers()
    {
      // Aircraft type tab
      _typeTab.Click += delegate
      {
        // The tab screens replace one another. Each one starts the target activity and finishes
        // this one, so Back does not return here.
        StartActivity(typeof(AircraftTypeActivity));
        Finish();
      };

      // Multi-engine tab
      _multiTab.Click += delegate
      {
        StartActivity(typeof(MultiEngineActivity));
        Finish();
      };

      // Throttle names tab
      _namesTab.Click += delegate
      {
        StartActivity(typeof(ThrottleNamesActivity));
        Finish();
      };

      // 3 axis gyro
      _gyro3AxisSwitch.CheckedChange += (object sender, Android.Widget.CompoundButton.CheckedChangeEventArgs args) =>
      {
          //3 axis gyro is only supported by ACRO mode
          if (_modelType == ModelType.Acro)
          {
              // Setting another switch's Checked in code fires that switch's own CheckedChange
              // handler. So turning off Gyros 1 to 3 here also rebuilds SubTypeC and runs their
              // ResetGyro calls.
              if (args.IsChecked)
              {
                  //disable other gyro settings
                  if (_gyroFirstSwitch.Checked)
                      _gyroFirstSwitch.Checked = false;
                  if (_gyroSecondSwitch.Checked)
                      _gyroSecondSwitch.Checked = false;
                  if (_gyroThirdSwitch.Checked)
                      _gyroThirdSwitch.Checked = false;

                  //configure 1st gyro using aux pots
                  ConfigureThreeAxisGyro();

                  //reset 2nd and 3rd gyro controlling aux pot using defaults
                  ResetGyro(DEVID.TX3_GYRO_HOLD_CH123_SRCID, GYRO_2_FLAG);
                  // ResetGyro does nothing if the flag is still set in the cache. The CH123
                  // sources of Gyros 2 and 3 are released only when those flags are already clear.
                  ResetGyro(DEVID.TX3_GYRO_HEADING_CH123_SRCID, GYRO_3_FLAG);
              }
              else
              {
                //restore default setting for 1st gyro
                ConfigureNormalGyro();
              }
            BuildSubtypeC();
          }
      };

      // Free Gyro Channels
      _gyroFirstSwitch.CheckedChange += (object sender, Android.Widget.CompoundButton.CheckedChangeEventArgs args) =>
      {
          //disable 3 axis gyro
          if (_modelType == ModelType.Acro && IsSet(GYRO_3_AXIS_FLAG) && args.IsChecked)
          {
              _gyro3AxisSwitch.Checked = false;
              ConfigureNormalGyro();
          }
          // SubTypeC is rebuilt before ResetGyro so the cleared Gyro 1 flag is visible to IsSet.
          // It is rebuilt again afterwards so the final state reaches the dashboard.
          BuildSubtypeC();
          ResetGyro(DEVID.TX3_GYRO_RATE_CH123_SRCID, GYRO_1_FLAG);
          BuildSubtypeC();
      };

      // Gyro Heading Hold
      _gyroSecondSwitch.CheckedChange += (object sender, Android.Widget.CompoundButton.CheckedChangeEventArgs args) =>
      { 
          //disable 3 axis gyro
          if (_modelType == ModelType.Acro && IsSet(GYRO_3_AXIS_FLAG) && args.IsChecked)
          {
              _gyro3AxisSwitch.Checked = false;
              ConfigureNormalGyro();
          }
          // The heading-hold gyro and the gyro pitch curve cannot both be on. Checking heading
          // hold unchecks the pitch curve, which runs that switch's handler, and also frees servos
          // on the pitch-curve source.
          if (args.IsChecked)
          {
              _gyroPitchCurveSwitch.Checked = false;
              ResetGyro(DEVID.CH1_CURVE_CH123_SRCID, GYRO_PITCH_FLAG);
          }
          // The cache is rebuilt first, so on an uncheck IsSet sees the cleared flag and the
          // servos are reset.
          BuildSubtypeC();
          ResetGyro(DEVID.TX3_GYRO_HOLD_CH123_SRCID, GYRO_2_FLAG);
          BuildSubtypeC();
       };

      // Gyro Rate Gyro
      _gyroThirdSwitch.CheckedChange += (object sender, Android.Widget.CompoundButton.CheckedChangeEventArgs args) =>
      {
          //disable 3 axis gyro
          if (_modelType == ModelType.Acro && IsSet(GYRO_3_AXIS_FLAG) && args.IsChecked)
          {
              _gyro3AxisSwitch.Checked = false;
              ConfigureNormalGyro();
          }
          BuildSubtypeC();
          ResetGyro(DEVID.TX3_GYRO_HEADING_CH123_SRCID, GYRO_3_FLAG);
          BuildSubtypeC();
      };

      // Pitch Curve
      _gyroPitchCurveSwitch.CheckedChange += (object sender, Android.Widget.CompoundButton.CheckedChangeEventArgs args) =>
      {
          // This mirrors the heading-hold handler. Checking the pitch curve turns heading hold off
          // and frees servos that use its source.
          if (args.IsChecked)
          {
              _gyroSecondSwitch.Checked = false;
              ResetGyro(DEVID.TX3_GYRO_HOLD_CH123_SRCID, GYRO_2_FLAG);
          }
          BuildSubtypeC();
          ResetGyro(DEVID.CH1_CURVE_CH123_SRCID, GYRO_PITCH_FLAG);
          BuildSubtypeC();
      };

      _throttleModeSpinner.ItemSelected += 
        (object sender, KeyValuePair<string, int> args) =>
        {
          BuildSubtypeC();
        };

      // The engine count goes into the Acro multi-engine settings and does not pass through
      // SubTypeC. Visibility is refreshed so the Multi and Names tabs follow the new count.
      _multiEngineSpinner.ItemSelected +=
        (object sender, KeyValuePair<string, int> args) =>
        {
          IMultiEngine multiEngine = Globals.CPCache.Acro.GetMultiEngine();
          multiEngine.NumEngines = (uint)args.Value;
          Globals.CPCache.Acro.SetMultiEngine(multiEngine);
          SetMultiEngVisibility();
        };
    }

    protected override void OnResume()
    {
      base.OnResume();
    }

    protected override void OnPause()
    {
      base.OnPause();
    }
    #endregion

  }

}
