using System;
using System.Collections.Generic;

using Android.App;
using Android.Widget;
using Android.OS;

using AirWare.UI.Util;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;

namespace AirWare.UI.Views
{

  /// <summary>
  /// Handles graphic presentation of multi-motor rotor type and synced camera
  /// options and assignment of settings in the control program.
  /// </summary>  
  /// 
  [Activity (
    Exported = false, 
    ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)] 

  public class AircraftTypeMultiMotorActivity : AirWareActivity, CompoundButton.IOnCheckedChangeListener
  {
    #region Members

    // Controls
    AirWareSpinner _RotorTypeSpinner;
    AirWareSpinner _CameraSpinner;
    ImageView _RotorImageView;
    Switch _FPVRacerSwitch;

    // Sub-types from control program. See control program documentation for 
    // details on subtype flags.
    byte subTypeA; // Sub-type A (rotor/motor type)
    byte subTypeB; // Sub-type B (synced camera)
    byte subTypeC; // Sub-type C

    bool isRacer;
    #endregion

    #region Activity methods/events

    /// <summary>
    /// Calls the base class OnCreate method passing the saved instance.
    /// Set contents to the layout for this Activity class.
    /// Finds controls and initializes spinners.
    /// Gets aircraft type parameters (sub-Types A and B) from the control program.
    /// Subscribes to event handlers.
    /// </summary>
    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);

      // Check if app was resumed
      if (!Globals.IsSplashStarted)
        return;
        

      SetContentView(Resource.Layout.AircraftTypeMultiMotorActivity);

      FindControls();
      InitializeSpinners();
      GetAirCraftTypeParametersFromCP();
      RegisterEventHandlers();
    }

    /// <summary>
    /// Find controls from Layout.
    /// Set the visibility of the header bar's right side control.
    /// </summary>
    private void FindControls()
    {
      // Find Controls
      _RotorTypeSpinner = FindViewById<AirWareSpinner>(Resource.Id.RotorTypeSpinner);
      _CameraSpinner = FindViewById<AirWareSpinner>(Resource.Id.CameraSpinner);
      _FPVRacerSwitch = FindViewById<Switch>(Resource.Id.FPVRacerSwitch);
      _RotorImageView = FindViewById<ImageView>(Resource.Id.RotorImage);

      // Hide right side control(s) of header
      HeaderBarControl closeControl = FindViewById<HeaderBarControl>(Resource.Id.HeaderBarControl);
      closeControl.HideRightSideControls();
    }

    /// <summary>
    /// Register event handlers.
    /// </summary>
    private void RegisterEventHandlers()
    {
      _RotorTypeSpinner.ItemSelected += (object sender, KeyValuePair<string, int> args) =>
      {
        subTypeA = (byte)args.Value;
        SetRotorImage();
        SetAirCraftTypeParameters();
      };

      _CameraSpinner.ItemSelected += (object sender, KeyValuePair<string, int> args) =>
         {
           subTypeB = (byte)args.Value;
           SetAirCraftTypeParameters();
         };

      _FPVRacerSwitch.SetOnCheckedChangeListener(this);
    }

    /// <summary>
    /// Sets rotor image graphic resource.
    /// </summary>
    private void SetRotorImage()
    {
      _RotorImageView.SetImageResource(Resource.Drawable.Quadcopter);
    }

    public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
    {
      // This activity is the listener, so the event is acted on only when it comes from the racer
      // switch.
      if (buttonView.Id == Resource.Id.FPVRacerSwitch)
      {
        this.isRacer = isChecked;
        this.SetAirCraftTypeParameters();
      }
    }

    /// <summary>
    /// Sets the aircraft sub-type flags in the control program cache.
    /// Lets the dashboard activity update the control program.
    /// </summary>
    public void SetAirCraftTypeParameters()
    {
      // All three sub-types are written back together. Sub-type C is not edited on this screen, so
      // the value read at start is passed through unchanged.
      Globals.CPCache.SubTypeA = subTypeA;

      byte red = subTypeB;
      if (isRacer)
      {
        // The racer flag is added to the camera value, so 3-axis plus racer gives 0x03 | 0x80 =
        // 0x83.
        red = (byte)(red | (byte)0x80); 
      }
 
      Globals.CPCache.SubTypeB = red;
      Globals.CPCache.SubTypeC = subTypeC;
      DashboardActivity._dashboardActivity.InvokeEvent();
    }

    /// <summary>
    /// Gets the sub-type flags from the control program.
    /// </summary>
    private void GetAirCraftTypeParametersFromCP()
    {
      subTypeA = (byte)Globals.CPCache.SubTypeA;
      subTypeB = (byte)Globals.CPCache.SubTypeB;
      // Bit 7 (128) of sub-type B is the racer flag. For example, 0x83 sets racer on.
      if (((int)subTypeB & 128) == 128)
      {
        isRacer = true;
      }
      subTypeC = (byte)Globals.CPCache.SubTypeC;

      // Set UI controls.
      _RotorTypeSpinner.SetSelectedItem(subTypeA, true);
      SetRotorImage();
      // Masking with 7 keeps only the camera bits, so 0x83 selects camera option 3. The racer bit
      // is added back only in SetAirCraftTypeParameters.
      subTypeB = (byte)(subTypeB & 7);
      _CameraSpinner.SetSelectedItem(subTypeB, true);
      _FPVRacerSwitch.Checked = isRacer;
    }

    /// <summary>
    /// Initialize spinner content. Value = sub-type flag.
    /// </summary>
    private void InitializeSpinners()
    {
      Dictionary<string, int> RotorOptions = new Dictionary<string, int>(){
        {Resources.GetString(Resource.String.tri_rotors), 0},
        {Resources.GetString(Resource.String.Quad_rotors), 1},
        {Resources.GetString(Resource.String.Hex_rotors), 2},
        {Resources.GetString(Resource.String.Octo_rotors), 3},
      };
      _RotorTypeSpinner.SetOptions(RotorOptions, true);

      Dictionary<string, int> CameraOptions = new Dictionary<string, int>(){
        {Resources.GetString(Resource.String.None), 0},
        {Resources.GetString(Resource.String.One_Axis), 1},
        {Resources.GetString(Resource.String.Two_Axis), 2},
        {Resources.GetString(Resource.String.Three_Axis), 3},
      };
      _CameraSpinner.SetOptions(CameraOptions, true);

    }

    #endregion
  }
}
