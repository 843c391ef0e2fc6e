/*
 * Shows a switch selector and four position spinners, each offered the same two options, where a
 * selection only writes a log line. The switch selector's event subscription is released when the
 * activity is destroyed.
 */
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using System.Collections.Generic;

namespace AirWare.UI.Views
{
    [Android.App.Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class SwitchChangeReportActivity : AirWareActivity
    {
        private SwitchSelectorControl _switchSpinner;
        private AirWareSpinner _pos0Spinner;
        private AirWareSpinner _pos1Spinner;
        private AirWareSpinner _pos2Spinner;
        private AirWareSpinner _pos3Spinner;

        /// <summary>
        /// Override on create method.
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Returning here leaves every view field null, which OnDestroy allows for.
            if (!Globals.IsSplashStarted) return;
            SetContentView(Resource.Layout.SwitchChangeReportActivity);

            // FindControls must run first, because RegisterEventHandlers uses the four spinner
            // fields it sets.
            FindControls();
            RegisterEventHandlers();
        }

        /// <summary>
        /// Find Controls in the layout and map here to corresponding layour View objects
        /// </summary>
        private void FindControls()
        {
            _switchSpinner = FindViewById<SwitchSelectorControl>(Resource.Id.switchSelector);
            _pos0Spinner = FindViewById<AirWareSpinner>(Resource.Id.Pos0AirWareSpinner);
            _pos1Spinner = FindViewById<AirWareSpinner>(Resource.Id.Pos1AirWareSpinner);
            _pos2Spinner = FindViewById<AirWareSpinner>(Resource.Id.Pos2AirWareSpinner);
            _pos3Spinner = FindViewById<AirWareSpinner>(Resource.Id.Pos3AirWareSpinner);
        }

        /// <summary>
        /// Set the spinner options and register the item selection handlers
        /// </summary>
        private void RegisterEventHandlers()
        {
            // One dictionary supplies the options for all four spinners, so an entry added here
            // appears in each of them.
            var switchChangeHash = new Dictionary<string, int>() { { "< Silence >", 1 }, { "Time Remaining", 2}, };
            _pos0Spinner.SetOptions(switchChangeHash, true);
            // Each spinner gets its own handler, and each handler only logs; no position setting
            // is stored.
            _pos0Spinner.ItemSelected += (sender, args) =>
            {
                Shared.SollazaLogger.WriteLine("airwareSpinner needs itemhandler setup");
            };
            _pos1Spinner.SetOptions(switchChangeHash, true);
            _pos1Spinner.ItemSelected += (sender, args) =>
            {
                Shared.SollazaLogger.WriteLine("airwareSpinner needs itemhandler setup");
            };
            _pos2Spinner.SetOptions(switchChangeHash, true);
            _pos2Spinner.ItemSelected += (sender, args) =>
            {
                Shared.SollazaLogger.WriteLine("airwareSpinner needs itemhandler setup");
            };
            _pos3Spinner.SetOptions(switchChangeHash, true);
            _pos3Spinner.ItemSelected += (sender, args) =>
            {
                Shared.SollazaLogger.WriteLine("airwareSpinner needs itemhandler setup");
            };
        }


        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The null check covers an OnCreate that returned before FindControls, which leaves
            // _switchSpinner null.
            _switchSpinner?.UnsubscribeSwitchEvent();
        }
    }
}
