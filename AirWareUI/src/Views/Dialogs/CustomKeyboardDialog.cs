/*
 * Builds a two-level picker of telemetry macros for the hosting activity. GetJsonData reads the
 * JSON asset into group names mapped to (label → value) pairs, using localized names and dropping
 * entries the current hardware features do not support. OnCreateView lists the group names in a
 * four-column grid. Tapping a group opens a second dialog listing that group's labels, and tapping
 * a label sends its value to the activity through ICustomKeyboardDataPass. Closing or cancelling
 * sends an empty string instead, so the host is notified either way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using IXInterface;
using Constants = IXInterface.Constants;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UseCase.Boundary.Requests;

namespace AirWare.UI.Views.Dialogs
{
    public class CustomKeyboardDialog : DialogFragment
    {
        /// <summary>
        /// Set in OnAttach by casting the host activity, so every callback that calls OnDataPass
        /// depends on OnAttach having run first.
        /// </summary>
        private ICustomKeyboardDataPass dataPasser;
        List<string> dict;
        Dictionary<string, Dictionary<string, string>> _dictionaryData;
        private static Dictionary<string, Dictionary<string, string>> dictionary = new Dictionary<string, Dictionary<string, string>>();
        public static CustomKeyboardDialog NewInstance(Bundle bundle)
        {
            CustomKeyboardDialog fragment = new CustomKeyboardDialog();
            fragment.Arguments = bundle;
            return fragment;
        }

        public static CustomKeyboardDialog _CustomKeyboardDialog;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
        }

        Dialog _dialog;

        GridView _gridview;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.CustomKeyboardDialog, container, false);
            // Exposes the instance that most recently created its view through a static field.
            _CustomKeyboardDialog = this;
            // The data is re-read from the asset each time the view is created, so feature flags
            // are re-checked every time the dialog opens.
            _dictionaryData = GetJsonData();
            ImageView _dialogClose = (ImageView)view.FindViewById(Resource.Id.closeDialog);
            LinearLayout llMainlayout = (LinearLayout)view.FindViewById(Resource.Id.llMainlayout);
            _dialogClose.Click += _dialogClose_Click;

            dict = new List<string>();
            foreach (KeyValuePair<string, Dictionary<string, string>> item in _dictionaryData)
            {

                String _mainOptions = item.Key;
                if (!dict.Contains(_mainOptions))
                {
                    dict.Add(_mainOptions);
                }
            }
            _gridview = view.FindViewById<GridView>(Resource.Id.gridView);       
            // Group names are shown in four fixed columns, filled in the order GetJsonData
            // inserted them.
            _gridview.NumColumns = 4;         
            _gridview.Adapter = new GridViewAdapter(Activity, dict, dictionary);
            _gridview.ItemClick += _gridview_ItemClick;
            return view;
        }

        private void _dialogClose_Click(object sender, EventArgs e)
        {
            CustomKeyboardActivity._customKeyboardDialog.Dismiss();
            // The empty string is how the host learns that nothing was chosen; OnCancel sends the
            // same value.
            dataPasser.OnDataPass("");
        }

        public override void OnCancel(IDialogInterface dialog)
        {
            base.OnCancel(dialog);

            dataPasser.OnDataPass("");
        }
        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dialog = base.OnCreateDialog(savedInstanceState);

            dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            int opacity = 130;
            ColorDrawable colorDrawable = new ColorDrawable(Android.Graphics.Color.Black);
            // Alpha 130 out of 255 gives a black backdrop at about 51% opacity.
            colorDrawable.SetAlpha(opacity);
            dialog.Window.SetBackgroundDrawable(colorDrawable);
            return dialog;
        }

        public override void OnAttach(Android.App.Activity activity)
        {
            base.OnAttach(activity);

            // Throws InvalidCastException if the host activity does not implement
            // ICustomKeyboardDataPass.
            dataPasser = (ICustomKeyboardDataPass)activity;

        }

        private void _gridview_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            int opacity = 130;
            // Each tap builds a new Dialog and overwrites _dialog; _gridview1_ItemClick hides
            // whichever one was created last.
            _dialog = new Dialog(Activity);
            _dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            _dialog.SetContentView(Resource.Layout.CustomKeyboardSubGroupDailog);
            ColorDrawable colorDrawable = new ColorDrawable(Android.Graphics.Color.Black);
            colorDrawable.SetAlpha(opacity);
            _dialog.Window.SetBackgroundDrawable(colorDrawable);
            List<string> _subOptionsDictionaryFeature = new List<string>();

            string _mainSensorName = "";
            foreach (KeyValuePair<string, Dictionary<string, string>> item in _dictionaryData)
            {
                _mainSensorName = item.Key;
                // The tapped cell's Tag must be the group name as a string; only the matching
                // group contributes entries.
                if ((string)e.View.Tag == _mainSensorName)
                {
                    Dictionary<string, string> _subOptions = item.Value;
                    foreach (string _subOptionsKeys in _subOptions.Keys)
                    {
                        // Each entry is "label:group", for example "A:B" for label A in group B;
                        // the second-level click handler matches tags in this same form.
                        _subOptionsDictionaryFeature.Add(_subOptionsKeys + ":" + _mainSensorName);
                    }
                }
            }
            var _mGridView = _dialog.FindViewById<GridView>(Resource.Id.gridView);



            // With only one entry, the popup shrinks to a centred 300×200 window with one fixed
            // 250-wide column instead of the layout's default size.
            if (_subOptionsDictionaryFeature.Count == 1)
            {
                WindowManagerLayoutParams windowParam = new WindowManagerLayoutParams();
                windowParam.CopyFrom(_dialog.Window.Attributes);

                windowParam.Width = 300;
                windowParam.Height = 200;
                windowParam.Gravity = GravityFlags.Center;

                _dialog.Window.Attributes = windowParam;
                _mGridView.SetColumnWidth(250);
                _mGridView.StretchMode = StretchMode.NoStretch;

            }
            var _listData = _subOptionsDictionaryFeature;
            try
            {
                _mGridView.Adapter = new GridViewSubOptionAdapter(Activity, _subOptionsDictionaryFeature);
            }
            catch (Exception) { throw; }
            // A fresh handler is attached to each new grid, so no handler is shared between
            // popups.
            _mGridView.ItemClick += _gridview1_ItemClick;

            _dialog.Show();
        }
        private void _gridview1_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            foreach (KeyValuePair<string, Dictionary<string, string>> item in _dictionaryData)
            {
                String _mainSensorName = item.Key;

                Dictionary<string, string> _subOptions = item.Value;
                foreach (string _subOptions1 in _subOptions.Keys)
                {
                    // Rebuilds the "label:group" string for every pair and compares it with the
                    // tapped cell's Tag. Only an exact match sends that label's value to the host.
                    if ((string)e.View.Tag == _subOptions1 + ":" + _mainSensorName)
                    {
                        // Equivalent to indexing _subOptions by _subOptions1; the key is known to
                        // exist because it came from the same Keys collection.
                        string key = _subOptions.FirstOrDefault(x => x.Key == _subOptions1).Value;
                        dataPasser.OnDataPass(key);
                    }
                }
            }
            // Hide keeps the popup object alive rather than dismissing it, and this runs even when
            // no tag matched.
            _dialog.Hide();
        }


        public Dictionary<string, Dictionary<string, string>> GetJsonData()
        {
            Dictionary<string, Dictionary<string, string>> js = new Dictionary<string, Dictionary<string, string>>();
            string lan = Java.Util.Locale.Default.Language;
            // Reads the whole macrojson.json asset as text; the top level must be an object whose
            // values are objects of name/value string pairs.
            var testData = new System.IO.StreamReader(Application.Context.Assets.Open("macrojson.json")).ReadToEnd();

            Dictionary<string, dynamic> values = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(testData);


            JObject objects = JObject.Parse(testData);

            // Runs before the GetSensorLangValue calls below.
            TelemetryUtils.InitializeSensorDictionary();

            var smartrxBatteryStringKey = Resources.GetString(Resource.String.SmartRXBattery);

            foreach (KeyValuePair<string, dynamic> item in values)
            {
                // The group whose key equals the SmartRXBattery string resource is left out
                // entirely when that battery feature is unsupported.
                if(item.Key == smartrxBatteryStringKey && !Globals.Features.SmartRxBatterySupported)
                    continue;

                Dictionary<string, string> _subOptions = new Dictionary<string, string>();

                // Groups are keyed by their localized name, not by the raw JSON key.
                var sensorkey = TelemetryUtils.GetSensorLangValue(item.Key);

                dynamic item_value = item.Value;

                // Iterating a dynamic JObject yields its properties, which is why each subitem has
                // Name and Value.
                foreach (var subitem in item_value)
                {
                    // Trim tokens are dropped without horizontal trims, and each position token is
                    // dropped when its input device is missing from AvailableInputs.
                    if ((subitem.Value == "$LEFTTOPTRIM" && !Globals.Features.HorizontalTrimsSupported) ||
                        (subitem.Value == "$RIGHTTOPTRIM" && !Globals.Features.HorizontalTrimsSupported) ||
                        (subitem.Value == "$POS_D2" && !Globals.Features.AvailableInputs.Contains(Constants.DEVID.POS_CTRL)) ||
                        (subitem.Value == "$POS_E2" && !Globals.Features.AvailableInputs.Contains(Constants.DEVID.POS2_CTRL)))
                        continue;

                    var subkey = TelemetryUtils.GetSensorLangValue(subitem.Name);
                    var subvalue = subitem.Value;
                    // If two labels localize to the same text, the first one wins and later
                    // duplicates are ignored.
                    if (!_subOptions.ContainsKey((string)subkey))
                    {
                        _subOptions.Add((string)subkey, (string)subvalue);
                    }
                }
                // The same first-wins rule applies to groups whose localized names collide.
                if (!js.ContainsKey(sensorkey))
                {
                    js.Add(sensorkey, _subOptions);
                }

            }
            return js;
        }
    }
}
