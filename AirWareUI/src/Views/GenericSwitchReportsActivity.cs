/*
 * Sets up the generic switch reports screen by looking up its check boxes by resource id: a
 * flight-mode box, boxes lettered A to I, and a report box. No handlers are attached, and nothing
 * here reads or sets their checked state, so each box shows only what the layout defines.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AirWare.UI.Views
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Unspecified,
        Exported = false
    )]
    public class GenericSwitchReportsActivity : BaseClass.AirWareActivity
    {
        private CheckBox _flightModeCheckBox;
        private CheckBox _aCheckBox;
        private CheckBox _bCheckBox;
        private CheckBox _cCheckBox;
        private CheckBox _dCheckBox;
        private CheckBox _eCheckBox;
        private CheckBox _fCheckBox;
        private CheckBox _gCheckBox;
        private CheckBox _hCheckBox;
        private CheckBox _iCheckBox;
        private CheckBox _reportCheckBox;

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // If the splash has not started, the method returns before the layout is set, and
            // every check box field stays null.
            if (!Globals.IsSplashStarted) return;
            SetContentView(Resource.Layout.GenericSwitchReportsActivity);

            FindControls();
            RegisterEventHandlers();
        }

        private void FindControls()
        {
            _flightModeCheckBox = FindViewById<CheckBox>(Resource.Id.flightModeCheckBox);
            _aCheckBox = FindViewById<CheckBox>(Resource.Id.ACheckBox);
            _bCheckBox = FindViewById<CheckBox>(Resource.Id.BCheckBox);
            _cCheckBox = FindViewById<CheckBox>(Resource.Id.CCheckBox);
            _dCheckBox = FindViewById<CheckBox>(Resource.Id.DCheckBox);
            _eCheckBox = FindViewById<CheckBox>(Resource.Id.ECheckBox);
            _fCheckBox = FindViewById<CheckBox>(Resource.Id.FCheckBox);
            _gCheckBox = FindViewById<CheckBox>(Resource.Id.GCheckBox);
            _hCheckBox = FindViewById<CheckBox>(Resource.Id.HCheckBox);
            _iCheckBox = FindViewById<CheckBox>(Resource.Id.ICheckBox);
            _reportCheckBox = FindViewById<CheckBox>(Resource.Id.ReportCheckBox);
        }

        /// <summary>
        /// Empty, though OnCreate still calls it after FindControls.
        /// </summary>
        private void RegisterEventHandlers()
        {
        }
    }
}
