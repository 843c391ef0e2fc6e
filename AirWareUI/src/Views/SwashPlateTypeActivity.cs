/*
 * Shows a landscape screen for choosing a helicopter swash plate type and a collective direction,
 * and writes each choice straight into the shared model cache in Globals. On start it reads
 * SubTypeA and SubTypeC from the cache, checks the matching radio button, shows the matching
 * drawable and selects the spinner item. Radio changes map the button's position to a SubTypeA
 * value, adjust channel assignments, store the value and notify the dashboard. Spinner changes
 * store SubTypeC and notify the dashboard in the same way. Closing the screen clears the RF state
 * selection flag.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using AirWare.UI.Controls;
using System.Collections.Generic;
using IXInterface.Model;
using IXInterface.Constants;

#nullable enable

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]

    public class SwashPlateTypeActivity : AirWareActivity
    {
        /// <summary>
        /// The buttons' child order is the on-screen order, which differs from the stored SubTypeA
        /// values, so both switches below translate between them.
        /// </summary>
        RadioGroup _rg;

        RadioButton _checkedRadioButton;

        AirWareSpinner _collectiveTypeSpinner;

        ImageView _swashTypeImage;

        int _subtypeAValue;

        int _subtypeCValue;

        /// <summary>
        /// The labels fill the collective spinner; the selected value (0 or 1) is written unchanged
        /// as SubTypeC.
        /// </summary>
        Dictionary<string, int> _CollectiveOptions = new Dictionary<string, int> { { "Normal", 0 }, { "Reversed", 1 } };

        /// <summary>
        /// Shared by loading and the radio handler: during loading it holds a radio index, and in
        /// the handler it holds a SubTypeA value.
        /// </summary>
        int _optionValue;

        RadioButton radioBtn;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (Globals.IsSplashStarted == false)
            {
                // Returning here sets no layout and leaves every control field null, so none of
                // the setup below may run.
                return;
            }

            this.SetContentView(Resource.Layout.SwashPlateTypeActivity);

            // Controls must be found first because both later steps use the fields. The handler is
            // attached before loading, so checking a button while loading also runs the
            // CheckedChange handler whenever the group's checked button changes.
            FindControls();
            SetupHandler();
            SetSubtypeValues();
        }

        /// <summary>
        /// Maps the cached SubTypeA to a radio index, the inverse of the handler's table. For
        /// example, SubTypeA 2 gives index 4, and the handler maps index 4 back to 2. Values
        /// outside 0–6 match no case, so no button is checked and the image is not set.
        /// </summary>
        void SetSubtypeValues()
        {
            _subtypeAValue = (int)Globals.CPCache.SubTypeA;
            _subtypeCValue = (int)Globals.CPCache.SubTypeC;

            switch (_subtypeAValue)
            {
                case 0:
                    _optionValue = 0;
                    SetupImage(_optionValue);
                    radioBtn = (RadioButton)_rg.GetChildAt(_optionValue);
                    radioBtn.Checked = true;
                    break;
                case 1:
                    _optionValue = 6;
                    SetupImage(_optionValue);
                    radioBtn = (RadioButton)_rg.GetChildAt(_optionValue);
                    radioBtn.Checked = true;
                    break;
                case 2:
                    _optionValue = 4;
                    SetupImage(_optionValue);
                    radioBtn = (RadioButton)_rg.GetChildAt(_optionValue);
                    radioBtn.Checked = true;
                    break;
                case 3:
                    _optionValue = 1;
                    SetupImage(_optionValue);
                    radioBtn = (RadioButton)_rg.GetChildAt(_optionValue);
                    radioBtn.Checked = true;
                    break;
                case 4:
                    _optionValue = 2;
                    SetupImage(_optionValue);
                    radioBtn = (RadioButton)_rg.GetChildAt(_optionValue);
                    radioBtn.Checked = true;
                    break;
                case 5:
                    _optionValue = 3;
                    SetupImage(_optionValue);
                    radioBtn = (RadioButton)_rg.GetChildAt(_optionValue);
                    radioBtn.Checked = true;
                    break;
                case 6:
                    _optionValue = 5;
                    SetupImage(_optionValue);
                    radioBtn = (RadioButton)_rg.GetChildAt(_optionValue);
                    radioBtn.Checked = true;
                    break;
            }

             _collectiveTypeSpinner.SetSelectedItem(_subtypeCValue, true);
        }

        void FindControls()
        {
            _rg = FindViewById<RadioGroup>(Resource.Id.SwashTypeRadioGroup);

            _swashTypeImage = FindViewById<ImageView>(Resource.Id.swashTypeImage);

            _collectiveTypeSpinner = FindViewById<AirWareSpinner>(Resource.Id.CollectiveTypeSpinner);
            // Options must be set before SetSubtypeValues selects an item by the cached SubTypeC.
            _collectiveTypeSpinner.SetOptions(_CollectiveOptions, true);
        }

        void SetupHandler()
        {
            // Maps the checked button's position to a SubTypeA value, for example index 1 gives 3
            // and index 6 gives 1, then shows that image and saves the value.
            _rg.CheckedChange += (sender, e) =>
            {
                _checkedRadioButton = FindViewById<RadioButton>(_rg.CheckedRadioButtonId);

                // An index with no case, such as -1 when no checked child is found, leaves the
                // image and the model unchanged.
                switch (_rg.IndexOfChild(_checkedRadioButton))
                {
                    case 0:
                        _optionValue = 0;
                        SetupImage(_optionValue);
                        UpdateModelSubTypeA(_optionValue);
                        break;
                    case 1:
                        _optionValue = 3;
                        SetupImage(_optionValue);
                        UpdateModelSubTypeA(_optionValue);
                        break;
                    case 2:
                        _optionValue = 4;
                        SetupImage(_optionValue);
                        UpdateModelSubTypeA(_optionValue);
                        break;
                    case 3:
                        _optionValue = 5;
                        SetupImage(_optionValue);
                        UpdateModelSubTypeA(_optionValue);
                        break;
                    case 4:
                        _optionValue = 2;
                        SetupImage(_optionValue);
                        UpdateModelSubTypeA(_optionValue);
                        break;
                    case 5:
                        _optionValue = 6;
                        SetupImage(_optionValue);
                        UpdateModelSubTypeA(_optionValue);
                        break;
                    case 6:
                        _optionValue = 1;
                        SetupImage(_optionValue);
                        UpdateModelSubTypeA(_optionValue);
                        break;
                }
            };

            _collectiveTypeSpinner.ItemSelected += (sender, args) =>
            {
                // The spinner value is 0 for Normal and 1 for Reversed, so the byte cast cannot
                // overflow.
                UpdateModelSubTypeC((byte)args.Value);
            };
        }

        /// <summary>
        /// Chooses the drawable by id 0–6; any other id leaves the current image in place.
        /// </summary>
        void SetupImage(int id)
        {
            switch (id)
            {
                case 0:
                    _swashTypeImage.SetImageResource(Resource.Drawable.swashplate_0);
                    break;
                case 1:
                    _swashTypeImage.SetImageResource(Resource.Drawable.swashplate_servos2_180);
                    break;
                case 2:
                    _swashTypeImage.SetImageResource(Resource.Drawable.swashplate_servos3_90);
                    break;
                case 3:
                    _swashTypeImage.SetImageResource(Resource.Drawable.swashplate_servos135);
                    break;
                case 4:
                    _swashTypeImage.SetImageResource(Resource.Drawable.swashplate_servos120);
                    break;
                case 5:
                    _swashTypeImage.SetImageResource(Resource.Drawable.swashplate_servos140);
                    break;
                case 6:
                    _swashTypeImage.SetImageResource(Resource.Drawable.swashplate_servos490);
                    break;
            }

        }
        
        void UpdateModelSubTypeC(byte value)
        {
            Globals.CPCache.SubTypeC = value;
            // Each model change is followed by this call on the static dashboard instance so the
            // dashboard is notified.
            DashboardActivity._dashboardActivity.InvokeEvent();
        }

        /// <summary>
        /// Channel assignments are adjusted before SubTypeA is stored. Type 6 renames the ELEVON1
        /// channel to SWITCH_OR_PROP, and every other type clears a SWITCH_OR_PROP assignment from
        /// channel 7.
        /// </summary>
        void UpdateModelSubTypeA(int id)
        {
            if (id == 6)
            {
                Globals.CmContainer.UpdateChannelProperty(ModelLib.Common.FieldName.ChName, ChName.ELEVON1, ChName.SWITCH_OR_PROP);
            }
            else
            {
                RemoveAssignedChannelForSwashPlate4Servo90();
            }

            Globals.CPCache.SubTypeA = (byte)id;
            DashboardActivity._dashboardActivity.InvokeEvent();
        }

        /// <summary>
        /// 4servo90 swash plate needs proportional, throttle hold, retract, and gyro gain channels.
        /// ApplyChannelConfiguration in FCUPage.cs will remove any assigned swtichOrProp channel 
        /// so we should clear any swtichOrProp assigned to channel 7 as this is the channel used 
        /// for gyro gain when using proportional.
        /// </summary>
        void RemoveAssignedChannelForSwashPlate4Servo90()
        {
            // Channel 7 is the gyro gain channel named in the summary above.
            byte defaultFiveAxisServo = 7;

            IServo? ch7 = Globals.CPCache.GetServo(defaultFiveAxisServo);

            // The channel is reset only when it exists and holds SWITCH_OR_PROP, so any other
            // assignment on channel 7 is kept.
            if (ch7 != null && ch7.Name == ChName.SWITCH_OR_PROP)
            {
                Globals.CmContainer.ResetChannelToDefault(ModelLib.Common.FieldName.ChName, defaultFiveAxisServo);
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // This flag is only cleared here; setting it is left to other code.
            Globals.IsRFStateSelectionDisabled = false;
        }
    }
}
