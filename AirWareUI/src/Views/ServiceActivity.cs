/*
 * Service screen that shows the RF module type and region read from the container. The changes are
 * written back only when Save is tapped, and Cancel closes the screen without writing. The RF deck
 * is turned off each time the screen comes to the foreground, and a button opens the ADC
 * configuration screen.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AirWare.UI.BaseClass;
using ModelLib.Audio_Events;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using Widget = Android.Widget;
using IXInterface.Constants;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class ServiceActivity : AirWareActivity
    {
        Widget.Button _adcConfigBtn;
        Widget.Button _cancelBtn;
        Widget.Button _saveBtn;
        AirWareSpinner _regionSpinner;
        AirWareSpinner _moduleSpinner;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
            {
                return;
            }
            
            SetContentView(Resource.Layout.ServiceActivity);
            FindControls();
            GetSettingsFromCP();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Turn RF Deck to OFF
            Utils.TurnOffRfDeck();
        }

        private void FindControls()
        {
            // Cancel
            _cancelBtn = FindViewById<Widget.Button>(Resource.Id.CancelButton);
            _cancelBtn.Click += (sender, args) =>
            {
                Finish();
            };

            // Save
            _saveBtn = FindViewById<Widget.Button>(Resource.Id.SaveButton);
            _saveBtn.Click += (sender, args) =>
            {
                ApplySettings();
                Finish();
            };

            // ADC Config Btn
            _adcConfigBtn = FindViewById<Widget.Button>(Resource.Id.adcConfigButton);
            _adcConfigBtn.Click += (sender, args) =>
            {
                StartActivity(typeof(ServiceAdcConfigActivity));
            };

            // Region 
            _regionSpinner = FindViewById<AirWareSpinner>(Resource.Id.regionSpinner);
            // Region choices map to the values 0 and 1, which are the values passed to SetRegion.
            var regionDictionary = new Dictionary<string, int>() { { Resources.GetString(Resource.String.AirWare_3578_10035), 0 }, { Resources.GetString(Resource.String.AirWare_3579_0), 1 } };
            _regionSpinner.SetOptions(regionDictionary, true);
            
            // Module 
            _moduleSpinner = FindViewById<AirWareSpinner>(Resource.Id.moduleSpinner);
            var typeDictionary = new Dictionary<string, int>() { { "P-Module", (int)RfModType.P_Module }, { "Ti-Module", (int)RfModType.Ti_Module } };
            _moduleSpinner.SetOptions(typeDictionary, true);
        }

        private void GetSettingsFromCP()
        {
            // Get Model module type
            var moduleType = Globals.CmContainer.GetRfModType();
            // Any type other than Ti is shown as P, so the spinner always has a matching option.
            if (moduleType != RfModType.Ti_Module)
                moduleType = RfModType.P_Module;
            _moduleSpinner.SetSelectedItem((int)moduleType, true);

            // Get Model Region
            var regionId = Globals.CmContainer.GetRegion();
            _regionSpinner.SetSelectedItem(regionId, true);
        }

        private void ApplySettings()
        {
            var moduleType = (RfModType)_moduleSpinner.SelectedItem.Value;
            // The region value is narrowed to a byte for SetRegion; only 0 and 1 are offered.
            var regionId = (byte)_regionSpinner.SelectedItem.Value;

            Globals.CmContainer.SetRfModType(moduleType);
            Globals.CmContainer.SetRegion(regionId);
        }
    }
}
