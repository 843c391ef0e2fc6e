/*
 * Pop-up dialog that lists telemetry warning messages and colours itself by warning level.
 * SetMessageList and SetWarningLevel may be called before or after OnCreate: they store the
 * adapter and colour resource ids in fields, and UpdateBackground and UpdateTextColor apply them
 * once the views exist. Tapping a list item, the OK button or the root layout first awaits
 * Globals.DisableOnScreenTelemetryWarnings and then dismisses the dialog.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using Shared;
using System;
using System.Collections.Generic;

namespace AirWare.UI.Views.Dialogs
{
    public class TelemWarningsDialog : AirWareDialog
    {
        private Android.Content.Context _context = null;
        private ListView _listWarnings;
        private Button _Okbtn;
        private RelativeLayout _warningPopUpDialogLayout;
        private WarningPopUpsAdapter _adapter;
        private FlightLogWarnLevel _warnLevel;
        /// <summary>
        /// -1 means no level colour, so the theme background and text colour from the base class
        /// are used instead.
        /// </summary>
        private int _bkgColor = -1;
        private int _txtColor = -1;
        public TelemWarningsDialog(Android.Content.Context context) : base(context)
        {
            _context = context;
            this.RequestWindowFeature((int)WindowFeatures.NoTitle);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.WarningPopUpAlertDialog);

            _listWarnings = (ListView)FindViewById(Resource.Id.lstWarnings);
            // An adapter supplied by SetMessageList before the dialog was created is attached
            // here.
            if (_adapter != null)
            {
                _listWarnings.Adapter = _adapter;
            }
            _listWarnings.ItemClick += async (sender, args) =>
            {
                // Just to be safe.
                await Globals.DisableOnScreenTelemetryWarnings();
                this.Dismiss();
            };

            _Okbtn = (Button)FindViewById(Resource.Id.OKbtn);
            _Okbtn.Click += async (sender, args) =>
            {
                // Just to be safe.
                await Globals.DisableOnScreenTelemetryWarnings();
                this.Dismiss();
            };

            _warningPopUpDialogLayout = (RelativeLayout)FindViewById(Resource.Id.RootLayout);
            _warningPopUpDialogLayout.Click += async (sender, args) => {
                // Just to be safe.
                await Globals.DisableOnScreenTelemetryWarnings();
                this.Dismiss();
            };

            Window.AddFlags(WindowManagerFlags.BlurBehind);

            // On API level 23 and above the window is typed as an application panel; older levels
            // use the system alert window type.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
            {
                Window.SetType(WindowManagerTypes.ApplicationPanel);
            }
            else
            {
                Window.SetType(WindowManagerTypes.SystemAlert);
            }

            // Applies any colours set by SetWarningLevel before the layout existed.
            UpdateBackground();
            UpdateTextColor();
        }

        public void SetMessageList(List<string> msgList)
        {
            // Each call replaces the adapter with a new one built from the given list.
            _adapter = new WarningPopUpsAdapter(_context, msgList);
            // Before OnCreate the list view is null; the stored adapter is attached in OnCreate
            // instead.
            if (_listWarnings != null)
            {
                _listWarnings.Adapter = _adapter;

                UpdateTextColor();
            }
        }

        public void SetWarningLevel(FlightLogWarnLevel level)
        {
            // Reset first, so a level without a case below falls back to the theme colours instead
            // of keeping the previous level's colours.
            _bkgColor = -1;
            _txtColor = -1;

            switch (level)
            {
                case FlightLogWarnLevel.Green:
                    _bkgColor = Resource.Color.Green;
                    _txtColor = Resource.Color.TextDarkGrey;
                    break;

                case FlightLogWarnLevel.Yellow:
                    _bkgColor = Resource.Color.Yellow;
                    _txtColor = Resource.Color.TextDarkGrey;
                    break;

                // Red uses white text, while Green and Yellow use dark grey text.
                case FlightLogWarnLevel.Red:
                    _bkgColor = Resource.Color.Red;
                    _txtColor = Resource.Color.White;
                    break;
            }

            _warnLevel = level;

            UpdateBackground();
            UpdateTextColor();
        }

        private void UpdateBackground()
        {
            if (_warningPopUpDialogLayout != null)
            {
                if (_bkgColor != -1)
                {
                    // ContextCompat.GetColor turns the colour resource id into an ARGB value
                    // before it is set as the background.
                    _warningPopUpDialogLayout.SetBackgroundColor(new Android.Graphics.Color(ContextCompat.GetColor(Context, _bkgColor)));
                }
                else
                {
                    _warningPopUpDialogLayout.SetBackgroundResource(_themeBkgRes);
                }
            }
        }

        /// <summary>
        /// Does nothing until an adapter exists; SetMessageList calls it again once one is
        /// attached.
        /// </summary>
        private void UpdateTextColor()
        {
            if (_adapter != null)
            {
                if (_txtColor != -1)
                {
                    _adapter.TxtResId = _txtColor;
                }
                else
                {
                    _adapter.TxtResId = _themeTxtColor;
                }

                // Forces the list rows to be redrawn with the new text colour.
                _adapter.NotifyDataSetChanged();
            }
        }
    }
}
