/*
 * Shows and edits a sailplane's wing type, tail type and motor switch, which are held in
 * Globals.CPCache as SubTypeA, SubTypeB and SubTypeC. OnCreate finds the views, reads SubTypeC and
 * syncs it with the switch selector, builds the label tables, then wires handlers. OnResume
 * reloads the wing and tail types, so changes made in SailPlaneTypeSelectActivity show on return.
 * Choosing a different switch writes SubTypeC back to the cache and calls SetSailMotorParameter,
 * which links a motor channel and the throttle curve to that switch.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using System;
using Shared;
using System.Collections.Generic;
using Android.Widget;
using IXInterface.Constants;
using ModelLib.Common;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using System.Linq;
using static IXInterface.Constants.DualTailCh;
using Android.Util;
using IXInterface.Model;

namespace AirWare.UI.Views
{
  [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
  public class SailPlaneTypeActivity : AirWareActivity
  {
    LinearLayout _wingLayout;
    ImageView _wingImage;
    TextView _wingTypeLabel;

    LinearLayout _tailLayout;
    ImageView _tailImage;
    TextView _tailTypeLabel;

    Dictionary<SailPlaneWingType, string> _wingTypeLabels;
    Dictionary<SailPlaneTailType, string> _tailTypeLabels;

    SwitchSelectorControl _switchSelector;
    /// <summary>
    /// Selected motor switch, kept in step with subTypeC, which holds the same value as a ushort.
    /// </summary>
    DEVID ConditionID;

    public bool DidSucceed { get; set; }
    public Exception Error { get; set; }
    public WingType WingType { get; set; }
    public TailType TailType { get; set; }
    public SailPlaneWingType SailWingType { get; set; }
    public SailPlaneTailType SailTailType { get; set; }
    /// <summary>
    /// Cached SubTypeC value, compared against ConditionTypes.Off to decide whether a motor channel
    /// is in use.
    /// </summary>
    public ushort subTypeC;

    /// <summary>
    /// Index and servo of the motor channel, set by SetSailMotorParameter and read by
    /// UpdateChannel.
    /// </summary>
    int _servoIdx;
    IServo _channel;

    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);

      if (!Globals.IsSplashStarted)
        return;

      SetContentView(Resource.Layout.SailPlaneTypeActivity);

      FindControls();
      // Must follow FindControls, because it uses the switch selector.
      InitializeFromModelCache();
      InitializeLabelDictionaries();
      SetupEventHandlers();
    }

    void FindControls()
    {
      _wingLayout = FindViewById<LinearLayout>(Resource.Id.WingLayout);
      _wingImage = FindViewById<ImageView>(Resource.Id.WingImage);
      _wingTypeLabel = FindViewById<TextView>(Resource.Id.WingTypeLabel);
      _tailLayout = FindViewById<LinearLayout>(Resource.Id.TailLayout);
      _tailImage = FindViewById<ImageView>(Resource.Id.TailImage);
      _tailTypeLabel = FindViewById<TextView>(Resource.Id.TailTypeLabel);
      _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.SwitchSelector);
    }

    void InitializeLabelDictionaries()
    {
      _wingTypeLabels = new Dictionary<SailPlaneWingType, string>()
      {
        { SailPlaneWingType.Unset, Resources.GetString(Resource.String.AirWare_30550_78990) },
        { SailPlaneWingType.Standard, Resources.GetString(Resource.String.AirWare_3699_12255) },
        { SailPlaneWingType.HStabWing, Resources.GetString(Resource.String.AirWare_3703_12259) },
        { SailPlaneWingType.TwoAileron, Resources.GetString(Resource.String.AirWare_17438_15479) },
        { SailPlaneWingType.FourAileron, Resources.GetString(Resource.String.AirWare_17439_15484) }
      };

      _tailTypeLabels = new Dictionary<SailPlaneTailType, string>()
      {
        { SailPlaneTailType.Normal, Resources.GetString(Resource.String.AirWare_3698_12254) },
        { SailPlaneTailType.VTail, Resources.GetString(Resource.String.AirWare_31003_85785) },
        { SailPlaneTailType.VTailB, Resources.GetString(Resource.String.AirWare_31004_85800) },
        { SailPlaneTailType.DualEle, Resources.GetString(Resource.String.AirWare_3706_12262) }
      };
    }

    void InitializeFromModelCache()
    {
      GetSailMotorParameter();
      ConditionID = (DEVID)Globals.CPCache.SubTypeC;
      // The selector returns the switch it actually selected. If that differs from the cached one,
      // the cache is overwritten with the selector's value so the two agree.
      DEVID tempCondition = _switchSelector.SetSelectedSwitch(ConditionID);
      if (tempCondition != ConditionID)
      {
        ConditionID = tempCondition;
        subTypeC = (ushort)ConditionID;
        Globals.CPCache.SubTypeC = subTypeC;
      }
    }

    protected override void OnResume()
    {
      base.OnResume();

      WingType = (WingType)Globals.CPCache.SubTypeA;
      TailType = (TailType)Globals.CPCache.SubTypeB;

      // The cached subtypes are carried over to the sailplane enums by numeric value, so each enum
      // pair must share the same numbering.
      int convertWing = (int)this.WingType;
      int convertTail = (int)this.TailType;

      SailWingType = (SailPlaneWingType)convertWing;
      SailTailType = (SailPlaneTailType)convertTail;

      UpdateWingAndTailTypeControls();

      // When a motor switch is set, a motor channel is created only if none exists yet, so an
      // existing assignment is not moved on every resume.
      if (this.subTypeC != (ushort)ConditionTypes.Off)
      {
        bool exists = Globals.CPCache.ServoExists(ChName.SailPlaneMotor);

        if (!exists)
          SetSailMotorParameter();
      }

    }

    void UpdateWingAndTailTypeControls()
    {
      // Types without a label show "-". The image lookup uses First, which throws
      // InvalidOperationException when no menu item has the type's value.
      _wingTypeLabel.Text = _wingTypeLabels.ContainsKey(SailWingType) ? _wingTypeLabels[SailWingType] : "-";
      _wingImage.SetImageResource(WingAndTailTypeMenuItemFactory.GetSailWingTypes(this.Resources).First(x => x.Value == (int)this.SailWingType).ImageResourceId);

      _tailTypeLabel.Text = _tailTypeLabels.ContainsKey(SailTailType) ? _tailTypeLabels[SailTailType] : "-";
      _tailImage.SetImageResource(WingAndTailTypeMenuItemFactory.GetSailTailTypes(this.Resources).First(x => x.Value == (int)this.SailTailType).ImageResourceId);
    }

    void SetupEventHandlers()
    {
      _wingLayout.Click += (sender, args) => StartSelectActivity(SailPlaneTypeSelectActivity.WING_CONFIGURATION_VALUE);
      _tailLayout.Click += (sender, args) => StartSelectActivity(SailPlaneTypeSelectActivity.TAIL_CONFIGURATION_VALUE);

      _switchSelector.ActivePositionsChanged += (sender, args) => { };

      _switchSelector.SelectedSwitchChanged += (sender, args) =>
      {
        // The comparison is made against the cache rather than the field, so reselecting the
        // current switch changes nothing and only clears the hidden timer reset flag.
        DEVID currentSubTypeC = (DEVID)Globals.CPCache.SubTypeC;

        if (_switchSelector.SelectedSwitch != currentSubTypeC)
        {
          CrouchingPilotHiddenTimer.shouldTimerReset = true;
          ConditionID = _switchSelector.SelectedSwitch;
          this.subTypeC = (ushort)this.ConditionID;
          Globals.CPCache.SubTypeC = (uint)this.subTypeC;

          // Runs after the cache and field updates, since SetSailMotorParameter reads subTypeC.
          SetSailMotorParameter();

          DashboardActivity._dashboardActivity.InvokeEvent();
        }
        else
          CrouchingPilotHiddenTimer.shouldTimerReset = false;
      };
    }

    /// <summary>
    /// Finds the servo already named as the sailplane motor. If there is none, it picks servo 0, or
    /// servo 6 for the Two_Aileron_Flaps, Four_Aileron and FourAileron_Flaps wings; for example,
    /// Four_Aileron with no motor servo gives index 6. It then sets that channel's monitor switch
    /// and the throttle curve's analog source to subTypeC, and renames or resets the channel
    /// through UpdateChannel. WingType is the value read in the last OnResume.
    /// </summary>
    public void SetSailMotorParameter()
    {
      _channel = Globals.CPCache.FindServo(ChName.SailPlaneMotor, out _servoIdx);
      if (_channel == null)
      {
        _servoIdx = 0;

        // If the wing is a "4 Aileron" or "2 Aileron + Flaps" configuration
        // then we want to properly set servo 6 to be the Motor Channel
        switch (WingType)
        {
          case Shared.WingType.Two_Aileron_Flaps:
          case Shared.WingType.Four_Aileron:
          case Shared.WingType.FourAileron_Flaps:
            _servoIdx = 6;
            break;
          default:
            break;
        }

        _channel = Globals.CPCache.GetServo((uint)_servoIdx);
      }

      // When a motor servo was found, the index used here comes from FindServo's out parameter.
      Globals.CmContainer.SetChannelProperty(FieldName.MonitorSwitch, (byte)_servoIdx, (uint)this.subTypeC);

      var thrCurve = Globals.CPCache.GetThrCurve();
      thrCurve.AnalogId = (DEVID)subTypeC;
      Globals.CPCache.SetThrCurve(thrCurve);

      UpdateChannel();
    }

    /// <summary>
    /// When a switch is set, the channel takes the motor name; when the switch is Off, the name at
    /// the stored index returns to its default.
    /// </summary>
    private void UpdateChannel()
    {
      if (this.subTypeC != (ushort)ConditionTypes.Off)
      {
        Globals.CmContainer.UpdateChannelProperty(FieldName.ChannelName, _channel.Name, ChName.SailPlaneMotor);
      }
      else
      {
        Globals.CmContainer.ResetChannelToDefault(FieldName.ChannelName, (byte)_servoIdx);
      }
    }

    public void GetSailMotorParameter()
    {
      subTypeC = (ushort)Globals.CPCache.SubTypeC;
    }

    /// <summary>
    /// Passes which list to show ("Wing" or "Tail") and both current sailplane types as ints, which
    /// the select screen uses to mark the current item.
    /// </summary>
    void StartSelectActivity(string type)
    {
      Intent intent = new Intent(this, typeof(SailPlaneTypeSelectActivity));
      intent.PutExtra(SailPlaneTypeSelectActivity.TYPE_CONFIGURATION_EXTRA_INTENT_LABEL, type);

      intent.PutExtra(SailPlaneTypeSelectActivity.WING_TYPE_EXTRA_INTENT_LABEL, (int)SailWingType);
      intent.PutExtra(SailPlaneTypeSelectActivity.TAIL_TYPE_EXTRA_INTENT_LABEL, (int)SailTailType);

      StartActivity(intent);

      (DashboardActivity._dashboardActivity).InvokeEvent();
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();

      // Null-conditional, since the selector is never found when OnCreate returned early.
      _switchSelector?.UnsubscribeSwitchEvent();
      Globals.IsRFStateSelectionDisabled = false;
    }

  }
}
