/*
 * Shows a switch selector and an auto-cycle spinner with two options, where a selection only
 * writes a log line. The switch selector's event subscription is released when the activity is
 * destroyed.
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
    public class SteppingEventsActivity : AirWareActivity
    {
        private SwitchSelectorControl _switchSpinner;
        private AirWareSpinner _autoCycleSpinner;

        /// <summary>
        /// Override on create method.
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Returning here leaves every view field null.
            if (!Globals.IsSplashStarted) return;
            SetContentView(Resource.Layout.SteppingEventsActivity);

            FindControls();

            RegisterEventHandlers();
        }

        /// <summary>
        /// Find Controls in the layout and map here to corresponding layour View objects
        /// </summary>
        private void FindControls()
        {
            _switchSpinner = FindViewById<SwitchSelectorControl>(Resource.Id.switchSelector);
            _autoCycleSpinner = FindViewById<AirWareSpinner>(Resource.Id.AutoCycleAirWareSpinner);
        }

        /// <summary>
        /// Set the spinner options and register the item selection handler
        /// </summary>
        private void RegisterEventHandlers()
        {
            // Labels map to option values 1 and 2.
            var autoCycleHash = new Dictionary<string, int>() { { "Active", 1 }, { "Steps", 2 }, };
            _autoCycleSpinner.SetOptions(autoCycleHash, true);
            _autoCycleSpinner.ItemSelected += (sender, args) =>
            {
                // Every selection writes only this log line; no setting changes.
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
