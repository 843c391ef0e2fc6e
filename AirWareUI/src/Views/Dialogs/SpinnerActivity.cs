/*
 * Dialog-styled activity that lets the user pick one entry from a list passed in by the caller and
 * reports the outcome through local broadcasts. The caller supplies, as intent extras, a JSON
 * dictionary of option names to integer values, an optional preselected name, a title, helper text
 * and two broadcast action ids. A click sends the chosen name and its value as JSON on the
 * item-change action and finishes. Leaving the dialog without a click sends an empty broadcast on
 * the cancel action from OnPause, and the _itemWasSelected flag keeps a click from also producing
 * a cancel.
 */
using Android.App;
using System;
using Android.OS;
using System.Collections.Generic;
using System.Linq;
using Android.Widget;
using Android.Views;
using Android.Content;
using AirWare.UI.BaseClass;
using Android.Content.PM;
using Shared;
using AirWare.UI.Views.Adapters;
using Newtonsoft.Json;
using Android.Runtime;
using AndroidX.LocalBroadcastManager.Content;
using AirWare.UI.Util;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape, Theme = "@android:style/Theme.Dialog")]
    public class SpinnerActivity : AirWareActivity
    {
        public static readonly string LOAD_OPTIONS_KEY_EXTRA_INTENT_LABEL = "LoadOptions";
        public static readonly string SELECTED_OPTION_EXTRA_INTENT_LABEL = "SelectedOption";
        public static readonly string ITEM_CHANGE_BROADCAST_ID_EXTRA_INTENT_LABEL = "BroadcastId";
        public static readonly string CANCEL_BROADCAST_ID_EXTRA_INTENT_LABEL = "CancelBroadcastId";
        public static readonly string TITLE_EXTRA_INTENT_LABEL = "Title";
        public static readonly string HELPER_TEXT_EXTRA_INTENT_LABEL = "HelperText";
        public static readonly string SELECTED_ITEM_INTENT_LABEL = "SelectedItem";

        private TextView _helperTextView;
        private ListView _listView;
        private SpinnerListAdapter _listAdapter;
        private TextView _titleTextView;
        private Dictionary<string, int> _options;
        private string _preSelectedKey;
        private string _itemChangedBroadcastId;
        private string _cancelBroadcastId;
        private string _title;
        private string _helperText;
        private bool _itemWasSelected;
        
        protected override int DesiredTheme() => Globals.Theme == AppTheme.Dark ? Resource.Style.AppTheme_Dialog_dark : Resource.Style.AppTheme_Dialog;
        protected override int DesiredBkgColor() => Globals.Theme == AppTheme.Dark ? Resource.Color.themeDark : Resource.Color.White;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without the splash having started nothing below runs, so the fields stay unset and
            // no list is set up.
            if (!Globals.IsSplashStarted) return;

            string optionsJson = Intent.GetStringExtra(LOAD_OPTIONS_KEY_EXTRA_INTENT_LABEL);
            // The key order of this dictionary becomes the list order, and the same Keys sequence
            // is used later to map a clicked position back to a key.
            _options = JsonConvert.DeserializeObject<Dictionary<string, int>>(optionsJson);
            // A missing extra becomes an empty string, which normally matches no key, so nothing
            // is preselected.
            _preSelectedKey = Intent.GetStringExtra(SELECTED_OPTION_EXTRA_INTENT_LABEL) ?? "";
            _itemChangedBroadcastId = Intent.GetStringExtra(ITEM_CHANGE_BROADCAST_ID_EXTRA_INTENT_LABEL);
            _cancelBroadcastId = Intent.GetStringExtra(CANCEL_BROADCAST_ID_EXTRA_INTENT_LABEL);
            _title = Intent.GetStringExtra(TITLE_EXTRA_INTENT_LABEL);
            _helperText = Intent.GetStringExtra(HELPER_TEXT_EXTRA_INTENT_LABEL);

            SetupDialogWindow();
            FindControls();
            SetupControls();
            SetupListControl();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Cleared on each resume so a pause that follows without a click counts as a cancel.
            _itemWasSelected = false;
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Any pause without a click, such as pressing Back or the app going to the background,
            // sends the cancel broadcast.
            if (!_itemWasSelected)
            {
                BroadcastCancel();
            }
        }

        private void SetupDialogWindow()
        {
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.SpinnerActivity);
            Utils.SetWindowLayout(this.Window, 267, 300);
            Window.Attributes.Gravity = GravityFlags.Center;
        }

        private void FindControls()
        {
            _titleTextView = FindViewById<TextView>(Resource.Id.SpinnerTitle);
            _helperTextView = FindViewById<TextView>(Resource.Id.SpinnerHelpText);
            _listView = FindViewById<ListView>(Resource.Id.SpinnerOptions);
        }

        private void SetupControls()
        {
            _titleTextView.Text = _title;
            // Only an exact empty string hides the title; a missing extra leaves an empty but
            // visible view, and the helper text below follows the same rule.
            _titleTextView.Visibility = (_title == "") ? ViewStates.Gone : ViewStates.Visible;

            _helperTextView.Text = _helperText;
            _helperTextView.Visibility = (_helperText == "") ? ViewStates.Gone : ViewStates.Visible;
        }

        private void SetupListControl()
        {
            _listAdapter = new SpinnerListAdapter(this, _options.Keys.ToList());
            _listView.Adapter = _listAdapter;

            _listView.ItemClick += (_, args) =>
            {
                // The position indexes the same key sequence the adapter was built from, e.g.
                // position 2 picks the third key.
                _selectedKey = _options.Keys.ElementAt(args.Position);
                BroadcastItemClick();
                // Set before Finish so the OnPause that follows does not also send a cancel.
                _itemWasSelected = true;
                Finish();

            };

            var optionKeys = _options.Keys.ToArray();
            var selectedIndex = Array.IndexOf(optionKeys, _preSelectedKey, 0);
            if (selectedIndex < 0) return;

            {
                // Scrolls the list to the preselected row and tells the adapter which row to mark.
                _listView.SetSelection(selectedIndex);
                _listAdapter.SetSelection(selectedIndex);
            }
        }

        private string _selectedKey = "";

        private void BroadcastItemClick()
        {
            var intent = new Intent(_itemChangedBroadcastId);

            // Newtonsoft writes a KeyValuePair as an object with Key and Value properties, e.g.
            // {"Key":"Low","Value":1}.
            var payload = new KeyValuePair<string, int>(_selectedKey, _options[_selectedKey]);
            intent.PutExtra(SELECTED_ITEM_INTENT_LABEL, JsonConvert.SerializeObject(payload));

            LocalBroadcastManager.GetInstance(this).SendBroadcast(intent);
        }

        private void BroadcastCancel()
        {
            var intent = new Intent(_cancelBroadcastId);
            // Carries no extras, so receivers only learn that the dialog closed without a choice.
            LocalBroadcastManager.GetInstance(this).SendBroadcast(intent);
        }
    }
}
