/*
 * Lets the user edit the long and short names of throttles 2 to 4 in the acrobatic model's
 * multi-engine settings held in Globals.CPCache. Throttle 1 shows fixed names from string
 * resources and is disabled. The fields for throttles 2, 3 and 4 map to Engine[1], Engine[2] and
 * Engine[3]. Each text change reads the multi-engine structure, changes one name and writes the
 * structure back. Rows for throttles 3 and 4 are hidden according to NumEngines.
 */
using Android.App;
using Android.Content.PM;
using Android.Widget;

using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;

namespace AirWare.UI.Views
{

    /// <summary>
    /// Represents a screen where the user can edit the throttle names of a multi-engine aircraft.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class ThrottleNamesActivity : AirWareActivity
    {

        private TextView _typeTab;
        private TextView _optionsTab;
        private TextView _multiTab;

        private EditTextWithIcon _throttle1Long;
        private EditTextWithIcon _throttle1Short;
        private EditTextWithIcon _throttle2Long;
        private EditTextWithIcon _throttle2Short;
        private LinearLayout _throttle3Row;
        private EditTextWithIcon _throttle3Long;
        private EditTextWithIcon _throttle3Short;
        private LinearLayout _throttle4Row;
        private EditTextWithIcon _throttle4Long;
        private EditTextWithIcon _throttle4Short;

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Returns right after base.OnCreate when the splash has not started, leaving no
            // content view, controls or handlers.
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            // FindControls must run before the other setup steps, since they all use the fields it
            // fills; handlers are attached before SetValues fills the text fields.
            this.SetContentView(Resource.Layout.ThrottleNamesActivity);
            FindControls();
            SetupEventHandlers();
            InitializeNavBar();
            SetValues();
            SetVisibility();
        }

        private void FindControls()
        {
            _typeTab = FindViewById<TextView>(Resource.Id.AircraftTypeText);
            _optionsTab = FindViewById<TextView>(Resource.Id.AircraftOptionsText);
            _multiTab = FindViewById<TextView>(Resource.Id.MultiEngineText);
            _throttle1Long = FindViewById<EditTextWithIcon>(Resource.Id.Throttle1Long);
            _throttle1Short = FindViewById<EditTextWithIcon>(Resource.Id.Throttle1Short);
            _throttle2Long = FindViewById<EditTextWithIcon>(Resource.Id.Throttle2Long);
            _throttle2Short = FindViewById<EditTextWithIcon>(Resource.Id.Throttle2Short);
            _throttle3Row = FindViewById<LinearLayout>(Resource.Id.Throttle3Row);
            _throttle3Long = FindViewById<EditTextWithIcon>(Resource.Id.Throttle3Long);
            _throttle3Short = FindViewById<EditTextWithIcon>(Resource.Id.Throttle3Short);
            _throttle4Row = FindViewById<LinearLayout>(Resource.Id.Throttle4Row);
            _throttle4Long = FindViewById<EditTextWithIcon>(Resource.Id.Throttle4Long);
            _throttle4Short = FindViewById<EditTextWithIcon>(Resource.Id.Throttle4Short);
        }

        private void SetupEventHandlers()
        {
            // Throttle numbers are one higher than engine indices; throttle 1 has no handlers
            // because its fields are disabled.
            _throttle2Short.TextChanged += (s, e) => { SetName(1, true, _throttle2Short.EditText.Text); };
            _throttle2Long.TextChanged += (s, e) => { SetName(1, false, _throttle2Long.EditText.Text); };
            _throttle3Short.TextChanged += (s, e) => { SetName(2, true, _throttle3Short.EditText.Text); };
            _throttle3Long.TextChanged += (s, e) => { SetName(2, false, _throttle3Long.EditText.Text); };
            _throttle4Short.TextChanged += (s, e) => { SetName(3, true, _throttle4Short.EditText.Text); };
            _throttle4Long.TextChanged += (s, e) => { SetName(3, false, _throttle4Long.EditText.Text); };
        }

        private void SetName(int engine, bool isShort, string text)
        {
            // Reads the current structure, changes one name and writes the whole structure back
            // through SetMultiEngine, so every text change updates the cache.
            var multiEngine = Globals.CPCache.Acro.GetMultiEngine();
            if (isShort)
                multiEngine.Engine[engine].NameShort = text;
            else
                multiEngine.Engine[engine].NameLong = text;
            Globals.CPCache.Acro.SetMultiEngine(multiEngine);
        }

        private void InitializeNavBar()
        {
            // Each tab opens its screen and finishes this one, so this screen does not stay on the
            // back stack.
            _typeTab.Click += (s, e) => { StartActivity(typeof(AircraftTypeActivity)); this.Finish(); };
            _optionsTab.Click += (s, e) => { StartActivity(typeof(AircraftOption)); this.Finish(); };
            _multiTab.Click += (s, e) => { StartActivity(typeof(MultiEngineActivity)); this.Finish(); };
        }

        private void SetValues()
        {
            var multiEngine = Globals.CPCache.Acro.GetMultiEngine();
            var engines = multiEngine.Engine;
            // Throttle 1's names come from string resources rather than Engine[0] and cannot be
            // edited.
            _throttle1Long.EditText.Text = this.Resources.GetString(Resource.String.AirWare_7203_10303);
            _throttle1Short.EditText.Text = this.Resources.GetString(Resource.String.AirWare_19754_23619);
            _throttle2Long.EditText.Text = engines[1].NameLong;
            _throttle2Short.EditText.Text = engines[1].NameShort;
            _throttle3Long.EditText.Text = engines[2].NameLong;
            _throttle3Short.EditText.Text = engines[2].NameShort;
            _throttle4Long.EditText.Text = engines[3].NameLong;
            _throttle4Short.EditText.Text = engines[3].NameShort;
            _throttle1Long.Enabled = false;
            _throttle1Short.Enabled = false;
        }
        
        private void SetVisibility()
        {
            var multiEngine = Globals.CPCache.Acro.GetMultiEngine();
            // With NumEngines 2, rows 3 and 4 are hidden; with 3, only row 4 is hidden; with 4 or
            // more, neither is hidden. Rows 1 and 2 are always shown.
            if (multiEngine.NumEngines < 4)
            {
                _throttle4Row.Visibility = Android.Views.ViewStates.Gone;
                if (multiEngine.NumEngines < 3)
                {
                    _throttle3Row.Visibility = Android.Views.ViewStates.Gone;
                }
            }
        }
    }
}
