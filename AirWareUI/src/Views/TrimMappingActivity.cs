/*
 * Lets the user choose which trim source drives the throttle, aileron, elevator and rudder trims,
 * using four spinners that share one set of options. On startup the trim map is loaded from
 * Globals.CPCache. Any value outside the offered options is reset to 0, and the corrected map is
 * saved back. After that, every spinner selection writes the whole map again. The labels change
 * with the aircraft type.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;

using IXInterface;
using Constants = IXInterface.Constants;
using IXInterface.Model;

namespace AirWare.UI.Views
{
    [ Activity ( Exported = false, ScreenOrientation = ScreenOrientation.Landscape, Label = "TrimMappingActivity" ) ]
    public class TrimMappingActivity : AirWareActivity
    {
        #region Member Variables

        TextView            _thrTrimText;
        TextView            _ailTrimText;
        TextView            _eleTrimText;
        TextView            _rudTrimText;

        AirWareSpinner      _thrTrimSpinner;
        AirWareSpinner      _ailTrimSpinner;
        AirWareSpinner      _eleTrimSpinner;
        AirWareSpinner      _rudTrimSpinner;

        Dictionary<string, int>     _trimOptions;

        ITrimMap                    _trimMap;

        #endregion Member Variables

        #region Init Related Methods

        protected override void OnCreate (Bundle savedInstanceState)
        {
            base.OnCreate (savedInstanceState);

            // If some behavior of the base AirWareActivity determined that we shouldn't be
            // running the default Activity logic, don't run it.
            if (!Globals.IsSplashStarted) {
                // Stops without building the screen, so none of the fields below are set.
                return;
            }

            SetContentView (Resource.Layout.TrimMappingActivity);

            // The order matters. The options must exist before SetSpinners, and the spinners must
            // be found before anything else. InitializeSettings runs before RegisterEventHandlers,
            // so if setting the initial selections raises ItemSelected, DoTrims does not yet
            // receive it.
            BuildDictionaries ();
            FindControls ();
            SetSpinners ();
            SetNames ();
            InitializeSettings ();
            RegisterEventHandlers ();
        }

        /// <summary>
        /// Keys are the displayed labels and values are the trim codes. Dictionary.Add throws on a
        /// duplicate key, so these label strings must differ from one another.
        /// </summary>
        void BuildDictionaries ()
        {
            _trimOptions = new Dictionary<string, int> ();
            _trimOptions.Add (Resources.GetString (Resource.String.AirWare_254874_14758), 0);

            _trimOptions.Add (Resources.GetString (Resource.String.Label_LeftTrim),  4);
            _trimOptions.Add (Resources.GetString (Resource.String.Label_RightTrim), 5);

            // Codes 10 and 11 are offered only when the feature is present, which matches the
            // check in ValidateTrimValue.
            if (Globals.Features.HorizontalTrimsSupported) {
                _trimOptions.Add (Resources.GetString (Resource.String.Label_LeftTopTrim),     10);
                _trimOptions.Add (Resources.GetString (Resource.String.Label_RightBottomTrim), 11);
            }
        }

        void FindControls ()
        {
            _thrTrimSpinner = FindViewById<AirWareSpinner> (Resource.Id.thrTrimSpinner);
            _ailTrimSpinner = FindViewById<AirWareSpinner> (Resource.Id.ailTrimSpinner);
            _eleTrimSpinner = FindViewById<AirWareSpinner> (Resource.Id.eleTrimSpinner);
            _rudTrimSpinner = FindViewById<AirWareSpinner> (Resource.Id.rudTrimSpinner);

            _thrTrimText    = FindViewById<TextView>       (Resource.Id.Label_ThrTrim);
            _ailTrimText    = FindViewById<TextView>       (Resource.Id.Label_AilTrim);
            _eleTrimText    = FindViewById<TextView>       (Resource.Id.Label_EleTrim);
            _rudTrimText    = FindViewById<TextView>       (Resource.Id.Label_RudTrim);
        }

        void SetSpinners ()
        {
            _thrTrimSpinner.SetOptions (_trimOptions, true);
            _ailTrimSpinner.SetOptions (_trimOptions, true);
            _eleTrimSpinner.SetOptions (_trimOptions, true);
            _rudTrimSpinner.SetOptions (_trimOptions, true);
        }

        void SetNames ()
        {
            // Multi and Helicopter each have their own throttle label. Multi also has its own
            // labels for the other three axes. Helicopter reuses the default aileron, elevator and
            // rudder strings.
            var type = Globals.CPCache.AircraftType;

            if (type == Constants.ModelType.Multi) {
                _thrTrimText.Text = Resources.GetString (Resource.String.Throttle_TextMulti);
                _ailTrimText.Text = Resources.GetString (Resource.String.Aileron_TextMulti);
                _eleTrimText.Text = Resources.GetString (Resource.String.Elevator_TextMulti);
                _rudTrimText.Text = Resources.GetString (Resource.String.Rudder_TextMulti);
            } else if (type == Constants.ModelType.Helicopter) {
                _thrTrimText.Text = Resources.GetString (Resource.String.Throttle_TextHeli);
                _ailTrimText.Text = Resources.GetString (Resource.String.AirWare_20542_25588);
                _eleTrimText.Text = Resources.GetString (Resource.String.AirWare_20543_25593);
                _rudTrimText.Text = Resources.GetString (Resource.String.AirWare_20544_25598);
            } else {
                _thrTrimText.Text = Resources.GetString (Resource.String.AirWare_19392_22894);
                _ailTrimText.Text = Resources.GetString (Resource.String.AirWare_20542_25588);
                _eleTrimText.Text = Resources.GetString (Resource.String.AirWare_20543_25593);
                _rudTrimText.Text = Resources.GetString (Resource.String.AirWare_20544_25598);
            }
        }

        void InitializeSettings ()
        {
            _trimMap = Globals.CPCache.GetTrimMap ();
            // Validation runs before the spinners are selected, so each spinner receives a code
            // that is present in its options.
            ValidateTrimMap (_trimMap);

            _thrTrimSpinner.SetSelectedItem ((int) _trimMap.ThrTrim, true);
            _ailTrimSpinner.SetSelectedItem ((int) _trimMap.AilTrim, true);
            _eleTrimSpinner.SetSelectedItem ((int) _trimMap.EleTrim, true);
            _rudTrimSpinner.SetSelectedItem ((int) _trimMap.RudTrim, true);
        }

        void RegisterEventHandlers ()
        {
            _thrTrimSpinner.ItemSelected += DoTrims;
            _ailTrimSpinner.ItemSelected += DoTrims;
            _eleTrimSpinner.ItemSelected += DoTrims;
            _rudTrimSpinner.ItemSelected += DoTrims;
        }

        /// <summary>
        /// Runs each axis through ValidateTrimValue and overwrites any value that changes. If at
        /// least one changed, the map is saved once at the end. For example, a ThrTrim of 10 with
        /// horizontal trims unsupported becomes 0 and is saved.
        /// </summary>
        void ValidateTrimMap (ITrimMap map)
        {
            bool didValidateFail = false;

            uint val = ValidateTrimValue (map.ThrTrim);

            if (val != map.ThrTrim) {
                map.ThrTrim = val;
                didValidateFail = true;
            }

            val = ValidateTrimValue (map.AilTrim);

            if (val != map.AilTrim) {
                map.AilTrim = val;
                didValidateFail = true;
            }

            val = ValidateTrimValue (map.EleTrim);

            if (val != map.EleTrim) {
                map.EleTrim = val;
                didValidateFail = true;
            }

            val = ValidateTrimValue (map.RudTrim);

            if (val != map.RudTrim) {
                map.RudTrim = val;
                didValidateFail = true;
            }

            if (didValidateFail) {
                // Saves _trimMap, which is the same object that InitializeSettings passes in as
                // map.
                Globals.CPCache.SetTrimMap (_trimMap);
            }
        }

        /// <summary>
        /// Accepts 4 and 5 always, and 10 and 11 only with horizontal trims supported. Any other
        /// value, such as 7, becomes 0. This set must stay in step with the values in
        /// BuildDictionaries.
        /// </summary>
        uint ValidateTrimValue (uint val)
        {
            if ((val == 4) || (val == 5)) {
                return val;
            }

            if (Globals.Features.HorizontalTrimsSupported) {
                if ((val == 10) || (val == 11)) {
                    return val;
                }
            }

            return 0;
        }
        #endregion Init Related Methods

        #region Event Handlers

        /// <summary>
        /// Ignores the changed item and rebuilds all four fields from the current spinner
        /// selections, then saves the full map on every change.
        /// </summary>
        void DoTrims (object sender, KeyValuePair<string, int> args)
        {
            _trimMap.ThrTrim = (uint) _thrTrimSpinner.SelectedItem.Value;
            _trimMap.AilTrim = (uint) _ailTrimSpinner.SelectedItem.Value;
            _trimMap.EleTrim = (uint) _eleTrimSpinner.SelectedItem.Value;
            _trimMap.RudTrim = (uint) _rudTrimSpinner.SelectedItem.Value;

            Globals.CPCache.SetTrimMap (_trimMap);
        }
        #endregion Event Handlers

        // AirWareActivity methods

        protected override void OnDestroy ()
        {
            base.OnDestroy ();
            // Clears this global flag when the activity is destroyed, so it does not stay set
            // after leaving this screen.
            Globals.IsRFStateSelectionDisabled = false;
        }

        /// <summary>
        /// Builds a dialog from the TrimMapNoticeDialog layout and sizes it through
        /// Utils.SetWindowLayout. The OK button or a cancel closes it.
        /// </summary>
        public void ShowNoticeDialog ()
        {
            AirWareDialog CurrentDialog = new AirWareDialog (this);

            CurrentDialog.RequestWindowFeature (1);

            View dialogView = LayoutInflater.From (this).Inflate (Resource.Layout.TrimMapNoticeDialog, null);
            CurrentDialog.SetContentView (dialogView);

            Utils.SetWindowLayout (CurrentDialog.Window, 550, 325);

            Button            DialogOKButton      = CurrentDialog.FindViewById<Button> (Resource.Id.DialogButtonOK);

            DialogOKButton.Click += async delegate
            {
                CurrentDialog.Dismiss ();
            };

            CurrentDialog.SetCancelable (true);
            CurrentDialog.Show ();
        }
    }
}
