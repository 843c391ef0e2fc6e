/*
 * Two landscape menu screens. TrainerListView lists a wired trainer, a wireless trainer and
 * trainer alerts. Both trainer entries open TrainerActivity with a "wireless" extra of 0 or 1.
 * Unless the cached trainer type counts as unsupported, it first switches processing to RfSafe,
 * asking through a dialog when RF is on. SequencerListView rebuilds its list from the cached
 * sequencers on every resume, and a tap opens SequencerActivity for that sequencer. Both screens
 * skip setup when Globals.IsSplashStarted is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class TrainerListView : AirWareActivity
    {
        ListView _menuList;
        private Dialog CurrentDialog;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without a started splash nothing is built, so the list, its adapter and its click
            // handler never exist.
            if (!Globals.IsSplashStarted)
                return;

            SetContentView(Resource.Layout.TrainerListView);

            _menuList = FindViewById<ListView>(Resource.Id.TrainerListView);

            SetupEventHandlers();

            // Entries are later told apart by comparing titles with these same resource strings,
            // so the titles must stay distinct.
            var menuItems = new List<MenuItem>
            {
                new MenuItemWithTitlesAndDrawables
                {
                    RightDrawable = Resource.Drawable.icon_chevron,
                    Title = Resources.GetString(Resource.String.WiredTrainer),
                    TargetActivity = typeof (TrainerActivity),
                }, new MenuItemWithTitlesAndDrawables
                {
                    RightDrawable = Resource.Drawable.icon_chevron,
                    Title = Resources.GetString(Resource.String.WirelessTrainer),
                    TargetActivity = typeof (TrainerActivity),
                }, new MenuItemWithTitlesAndDrawables
                {
                    RightDrawable = Resource.Drawable.icon_chevron,
                    Title = Resources.GetString(Resource.String.TrainerAlerts),
                    TargetActivity = typeof (Views.Audio_Events.AudioEventsTrainerStateReportsActivity),
                }
            };

            _menuList.Adapter = new MenuItemAdapter(this, menuItems);
        }

        void SetupEventHandlers()
        {
            _menuList.ItemClick += (sender, args) =>
            {
                var menuItemAdapter = (MenuItemAdapter) _menuList.Adapter;
                // The cast needs every entry in the adapter to be a
                // MenuItemWithTitlesAndDrawables.
                var menuItem = (MenuItemWithTitlesAndDrawables) menuItemAdapter.GetMenuItemAt(args.Position);
                if (menuItem.TargetActivity == null)
                    return;

                bool isSupported = false;
                var trainer = Globals.CPCache.GetTrainer();
                // Defaults to supported, so a missing cached trainer takes the RF path.
                isSupported = true;
                if (trainer != null) {
                    // These three trainer types open their screen directly, without any change to
                    // RF or processing state.
                    if (trainer.Type == (uint)IXInterface.Constants.TrainerType.None ||
                        trainer.Type == (uint)IXInterface.Constants.TrainerType.SimpleProcessor ||
                        trainer.Type == (uint)IXInterface.Constants.TrainerType.SimpleProcessorBtOnly) {
                        isSupported = false;
                    }
                }
                var intent = new Intent(this, menuItem.TargetActivity);
                // The alerts entry matches neither title, gets no extra and is marked unsupported,
                // so it also opens directly.
                if (menuItem.Title == Resources.GetString(Resource.String.WiredTrainer)) {
                    intent.PutExtra("wireless", 0);
                }
                else if(menuItem.Title == Resources.GetString(Resource.String.WirelessTrainer)) {
                    intent.PutExtra("wireless", 1);
                }
                else {
                    isSupported = false;
                }

                if (isSupported)
                {
                    // If RF is on, the user must confirm in the dialog; otherwise the processing
                    // state is set at once and the screen opens.
                    if (Utils.IsRFEnabled())
                    {
                        ShowRFOffDialog(intent);
                    }
                    else
                    {
                        // Stays set while this activity lives; OnDestroy clears it.
                        Globals.IsRFStateSelectionDisabled = true;
                        Globals.ixCp.SetProcessingState(IXInterface.Constants.ProcessingState.RfSafe);
                        StartActivity(intent);
                    }
                }
                else
                {
                    StartActivity(intent);
                }
            };
        }

        /// <summary>
        /// Left button only dismisses. Right button needs a long press, then turns RF off, sets the
        /// flags, enters RfSafe and starts the given screen if one was passed.
        /// </summary>
        public void ShowRFOffDialog(Intent intent)
        {
            CurrentDialog = new AirWareDialog(this);
            CurrentDialog.RequestWindowFeature((int)Android.Views.WindowFeatures.NoTitle);
            var inflate = Android.Views.LayoutInflater.From(this).Inflate(Resource.Layout.RFOffOnDialog, null);

            CurrentDialog.SetContentView(inflate);
            Utils.SetWindowLayout(CurrentDialog.Window, 367, 200);

            var btnLeft = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonLeft);
            var btnRight = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonRight);

            btnLeft.Click += (a, b) => { CurrentDialog.Dismiss(); };
            btnRight.LongClick += (a, b) =>
            {
                Globals.IsRFStateSelectionDisabled = true;
                Utils.TurnOffRfDeck();
                Globals.IsAutoRFOn = true;
                Globals.ixCp.SetProcessingState(IXInterface.Constants.ProcessingState.RfSafe);
                if (intent != null)
                {
                    StartActivity(intent);
                }
                CurrentDialog.Dismiss();
            };
            CurrentDialog.SetCanceledOnTouchOutside(false);
            // Back cancels the dialog but a touch outside does not; cancelling starts nothing.
            CurrentDialog.SetCancelable(true);
            CurrentDialog.Show();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Clears the flag set on the trainer path, whichever screen was opened.
            Globals.IsRFStateSelectionDisabled = false;
        }
    }

    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class SequencerListView : AirWareActivity
    {
        ListView _menuList;

        /// <summary>
        /// One entry per displayed sequencer, reloaded from the cache on each resume.
        /// </summary>
        IXInterface.Model.ISequencer[] _sequencerViewModels;

        /// <summary>
        /// OnResume runs many times, and a second ItemClick subscription would start the screen
        /// twice per tap, so setup runs once.
        /// </summary>
        bool _initialSetupComplete;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
                return;

            SetContentView(Resource.Layout.SequencerListView);
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (!Globals.IsSplashStarted)
                return;

            if (!_initialSetupComplete)
            {
                FindControls();
                SetupEventHandlers();

                _initialSetupComplete = true;
            }

            // Reloaded every time the activity returns to the foreground, so the list matches the
            // current cache.
            InitializeFromCp();

            SetupListView();
        }

        private void InitializeFromCp()
        {
            // Length comes from Features.NumSequencersDisplayed, and sequencers 0 to n-1 are
            // fetched by index.
            _sequencerViewModels = new IXInterface.Model.ISequencer[Globals.Features.NumSequencersDisplayed];
            for (var i = 0; i < _sequencerViewModels.Length; i++)
            {
                _sequencerViewModels[i] = Globals.CPCache.GetSequencer((uint) i);
            }
        }

        void FindControls()
        {
            _menuList = FindViewById<ListView>(Resource.Id.SequencerListView);
        }

        void SetupEventHandlers()
        {
            _menuList.ItemClick += (sender, args) =>
            {
                var menuItemAdapter = (MenuItemAdapter) _menuList.Adapter;
                var menuItem = (MenuItemForSequencer) menuItemAdapter.GetMenuItemAt(args.Position);
                var intent = new Intent(ApplicationContext, typeof (SequencerActivity));
                // Rows are numbered from 1, so subtracting 1 gives the index back: row 3 opens
                // sequencer 2.
                intent.PutExtra(SequencerActivity.SELECTED_SEQUENCER_INDEX, menuItem.Number - 1);
                StartActivity(intent);
            };
        }

        void SetupListView()
        {
            // Switch text falls back to empty when no input device name is found; the name shows
            // TextA and TextB as "A / B" in the device's default language.
            var menuItems = _sequencerViewModels
                .Select((t, i) => new MenuItemForSequencer
                {
                    RightDrawable = Resource.Drawable.icon_chevron,
                    Number = i + 1,
                    SwitchText = Util.Utils.GetInputDeviceName(t.ConditionId) ?? "",
                    NameText = Util.Utils.GetFlightModeLangValue(t.TextA, Java.Util.Locale.Default.Language) + " / " + Util.Utils.GetFlightModeLangValue(t.TextB, Java.Util.Locale.Default.Language)
                })
                .Cast<MenuItem>()
                .ToList();
            _menuList.Adapter = new MenuItemAdapter(this, menuItems);
        }
    }
}
