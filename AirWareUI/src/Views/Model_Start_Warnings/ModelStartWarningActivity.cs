/*
 * Menu screen whose three buttons each open their own warning editor: analog input, servo output
 * or switch. OnCreate loads the layout, FindControls binds the buttons and SetUpClickHandlers then
 * attaches the handlers, in that order because the handlers need the bound buttons.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Views.Model_Start_Warnings;
using System;

namespace AirWare.UI.Views.Model_Start_Warnings
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class ModelStartWarningActivity : AirWareActivity
    {
        private Button _analogInputBtn;
        private Button _servoOutputBtn;
        private Button _switchBtn;
        protected override void OnCreate(Bundle savedInstanceState)
        {

            base.OnCreate(savedInstanceState);
            // Returns before the layout is set, so no buttons are bound or wired.
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            SetContentView(Resource.Layout.ModelStartWarningActivity);
            FindControls();
            SetUpClickHandlers();

        }

        private void FindControls()
        {
            _analogInputBtn = FindViewById<Button>(Resource.Id.AnalogButton);
            _servoOutputBtn = FindViewById<Button>(Resource.Id.SurvoOutputButton);
            _switchBtn = FindViewById<Button>(Resource.Id.SwitchButton);

        }

        private void SetUpClickHandlers()
        {
            _analogInputBtn.Click += _analogInputBtn_Click;
            _servoOutputBtn.Click += _servoOutputBtn_Click;
            _switchBtn.Click += _switchBtn_Click;
        }
        /// <summary>
        /// Each handler only starts its editor; this screen keeps no state of its own and stays on
        /// the back stack below it.
        /// </summary>
        private void _switchBtn_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(SwitchWarningActivity));
            this.StartActivity(intent);
        }
        private void _servoOutputBtn_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(ServoOutputWarningActivity));
            this.StartActivity(intent);
        }
        private void _analogInputBtn_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(AnalogInputWarningActivity));
            this.StartActivity(intent);
        }
    }



}
