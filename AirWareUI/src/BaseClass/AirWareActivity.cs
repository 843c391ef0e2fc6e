/*
 * Base activity for the app's screens. It applies the chosen theme once, before the base OnCreate,
 * and closes the task if the splash has not started. On every resume it forces immersive
 * full-screen, keeps the screen on and records itself in AirWareActivityManager. Static flags
 * shared by all instances track whether any of these activities is visible, so
 * Globals.InactivityTimer stops when the app leaves the foreground and restarts when it returns.
 * Activity results drive device-admin sleep and folder browsing, and a header bar's help icon can
 * be wired to a manual-page dialog or a QR-code dialog.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AirWare.UI.Util;
using AirWare.UI.Views;
using Java.Lang;
using Java.Util;
using Shared;
using Shared.DataStructures;
using Shared.ViewModels;
using System;
using System.IO;
using System.Threading;
using Xamarin.Essentials;
using Menu = Android.Views.Menu;
using Resource = AirWare.UI.Resource;

namespace AirWare.UI.BaseClass
{
    public class AirWareActivity : FragmentActivity, Android.Views.View.IOnSystemUiVisibilityChangeListener
    {
        /// <summary>
        /// Request code that links the launch in BrowseForFolder to its result in OnActivityResult.
        /// </summary>
        const int BROWSE_REQUEST_CODE = 100;
        /// <summary>
        /// Makes PreOnCreate set the theme at most once per instance.
        /// </summary>
        bool _themeInitialized = false;
        /// <summary>
        /// Help state is set by SetupSimpleHelp or SetupDetailedHelp and reset by CloseHelpSetup.
        /// _helpMenuId is used only for simple help and _qrCodeURL only for detailed help.
        /// </summary>
        Controls.HeaderBarControl _headerBar = null;
        MenuActivityID _helpMenuId;
        string _qrCodeURL;

        /// <summary>
        /// Empty hook for subclasses.
        /// </summary>
        public virtual void MenuItemClicked(int menuItemId)
        {
        }

        /// <summary>
        /// Returns the dark style only for AppTheme.Dark and the default style otherwise. It is
        /// applied once, in PreOnCreate.
        /// </summary>
        protected virtual int DesiredTheme()
        {
            return Globals.Theme == AppTheme.Dark ? Resource.Style.AppTheme_dark : Resource.Style.AppTheme;
        }

        /// <summary>
        /// Applied to RootLayout on every OnResume, so unlike the theme it follows a later change
        /// of Globals.Theme.
        /// </summary>
        protected virtual int DesiredBkgColor()
        {
            return Globals.Theme == AppTheme.Dark ? Resource.Color.themeDark : Resource.Color.BackgroundGrey;
        }

        /// <summary>
        /// SetTheme has to run before base.OnCreate inflates views. OnCreate calls this just before
        /// base.OnCreate, and the flag makes an earlier call from a subclass harmless.
        /// </summary>
        protected void PreOnCreate()
        {
            if (!_themeInitialized)
            {
                SetTheme(DesiredTheme());
                _themeInitialized = true;
            }
        }

        /// <summary>
        /// Subclasses return false to skip the OnCreate and OnDestroy log lines.
        /// </summary>
        protected virtual bool logActivityCycle => true;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // Registers this activity with Xamarin.Essentials before its Browser and permission
            // APIs are used here.
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            AnalyticUtils.ActivityOpened(this);
            if (logActivityCycle)
            {
                SollazaLogger.WriteLine($"{Class.SimpleName}.OnCreate({Globals.IsSplashStarted})");
            }

            PreOnCreate();
            base.OnCreate(savedInstanceState);
            // If the splash has not started, FinishAffinity closes this activity and the ones
            // below it in the task. The check comes after base.OnCreate, which Android requires to
            // be called.
            if (!Globals.IsSplashStarted)
            {
                SollazaLogger.WriteLine("*** " + Class.SimpleName + ": Splash has not Started, Bailing");
                FinishAffinity();
                return;
            }
        }

        protected override void OnDestroy()
        {
            if (logActivityCycle)
            {
                SollazaLogger.WriteLine($"{Class.SimpleName}.OnDestroy({Globals.IsSplashStarted})");
            }

            // Unhooks the help handler from the header bar before the activity goes away.
            CloseHelpSetup();
            System.GC.Collect();
            base.OnDestroy();
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        /// <summary>
        /// OnActivityResult handles request code 47 only while DeviceAdminRequestActive is true,
        /// and it clears the flag afterwards.
        /// </summary>
        public static int DEVICE_ADMIN_ACTIVATION_REQUEST = 47;
        public static bool DeviceAdminRequestActive = false;

        protected override void OnResume()
        {
            base.OnResume();
            // RootLayout is optional; a layout without it keeps its own background.
            var rootLayout = FindViewById<LinearLayout>(Resource.Id.RootLayout);
            if (rootLayout != null)
                rootLayout.SetBackgroundResource(DesiredBkgColor());

            /*<---- full screen --------------
             * 
             * The Android Studio forum has a fix for the full screen toggle issue that I followed here
             * https://developer.android.com/training/system-ui/immersive.html#advanced
             */
            var decorView = Window.DecorView;
            // Sticky immersive mode: status and navigation bars are hidden, and the layout is
            // drawn as if they were absent, so content does not shift when a swipe briefly reveals
            // them.
            var uiOptions = (StatusBarVisibility)(
                (int)SystemUiFlags.LayoutStable
                                 | (int)SystemUiFlags.LayoutHideNavigation
                                 | (int)SystemUiFlags.LayoutFullscreen
                                 | (int)SystemUiFlags.HideNavigation
                                 | (int)SystemUiFlags.Fullscreen
                                 | (int)SystemUiFlags.ImmersiveSticky);
            decorView.SystemUiVisibility = uiOptions;
            // Lets this activity hide the bars again after the system shows them.
            decorView.SetOnSystemUiVisibilityChangeListener(this);

            // Read by the static UpdateDecorSettings.
            AirWareActivityManager.CurrentActivity = this;
            Window.AddFlags(WindowManagerFlags.KeepScreenOn);
            // The foreground flags are statics shared by every instance. Trace: A resumes while
            // isAppInForeGround is false, so the timer starts and isChangeInActivityForeGround is
            // false. A then starts B. Android runs B.OnResume before A.OnStop, so B sets the
            // change flag, A.OnStop skips the background step, and A clears
            // isCurrentActivityInForeGround. Pressing home next stops B with the current flag
            // false, so OnEnterBackGround runs. With only A open, its OnStop sees the change flag
            // false and goes to background.
            if (!isAppInForeGround)
            {
                isAppInForeGround = true;
                isChangeInActivityForeGround = false;
                OnEnterForeGround();
            }
            else
            {
                isChangeInActivityForeGround = true;
            }
            isCurrentActivityInForeGround = true;
        }

        public void OnSystemUiVisibilityChange(StatusBarVisibility visibility)
        {
            try
            {
                int sVisibility = (int)visibility;
                // Acts only when the navigation-bar hide bit is clear, meaning the bar is showing.
                // Full-screen is reapplied 500 ms later through _Handler.
                if ((sVisibility & (int)SystemUiFlags.HideNavigation) == 0)
                {
                    _Handler.PostDelayed(new Action(UpdateDecorSettings), 500);
                }
            }
            catch (System.Exception e)
            {
                SollazaLogger.WriteLine("On System Visibility Change" + e.Message);
            }
        }

        /// <summary>
        /// Static, so it acts on whichever activity is AirWareActivityManager.CurrentActivity when
        /// it runs, not necessarily the one that posted it. It skips a finishing activity or a
        /// missing window, and it only logs exceptions.
        /// </summary>
        private static void UpdateDecorSettings()
        {
            try
            {
                if (AirWareActivityManager.CurrentActivity != null && !AirWareActivityManager.CurrentActivity.IsFinishing && AirWareActivityManager.CurrentActivity.Window != null)
                {
                    View decorView = AirWareActivityManager.CurrentActivity.Window.DecorView;

                    if (decorView != null)
                    {
                        // Same flag set as OnResume.
                        const StatusBarVisibility uiOptions = (StatusBarVisibility)(
                             (int)SystemUiFlags.LayoutStable
                    | (int)SystemUiFlags.LayoutHideNavigation
                    | (int)SystemUiFlags.LayoutFullscreen
                    | (int)SystemUiFlags.HideNavigation
                    | (int)SystemUiFlags.Fullscreen
                   | (int)SystemUiFlags.ImmersiveSticky);
                        decorView.SystemUiVisibility = uiOptions;
                    }
                }
            }
            catch (System.Exception e)
            {
                SollazaLogger.WriteLine("UpdateDecorSettings: " + e.Message);
            }
        }

        public override bool DispatchTouchEvent(MotionEvent ev)
        {
            if (ev.Action == MotionEventActions.Down)
            {
                // Reports only Down events, not Move or Up. The event is always passed on to the
                // base class.
                Utils.RegisterActivity(true);
            }
            return base.DispatchTouchEvent(ev);
        }

        #region Inactivity Timer
        public static bool isAppInForeGround = false;
        private static bool isCurrentActivityInForeGround = false;
        private static bool isChangeInActivityForeGround = false;


        private void OnEnterBackGround()
        {
            isAppInForeGround = false;
            // Stops the inactivity timer until OnEnterForeGround resets its interval and starts it
            // again.
            Globals.InactivityTimer.Enabled = false;
            Globals.InactivityTimer.Stop();
        }

        private void OnEnterForeGround()
        {
            Utils.RegisterActivity(false);
            Globals.InactivityTimer.Interval = Globals.InactivityTimerAlarmInterval;
            Globals.InactivityTimer.Start();
            Globals.InactivityTimer.Enabled = true;
        }
        #endregion

        protected override void OnStop()
        {
            base.OnStop();

            //In Case of multiple activities overlapping each another
            if (!isCurrentActivityInForeGround || !isChangeInActivityForeGround)
            {
                OnEnterBackGround();
            }
            // Cleared after the check, so the next OnStop without a resume in between always goes
            // to background.
            isCurrentActivityInForeGround = false;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // The screen-sleep call is skipped unless the result is OK. A SecurityException from
            // it is ignored and leaves Globals.IsScreenOn unchanged. The flag is cleared whatever
            // the result.
            if (DeviceAdminRequestActive && requestCode == DEVICE_ADMIN_ACTIVATION_REQUEST)
            {
                if (resultCode == Result.Ok)
                {
                    try
                    {
                        SollazaLogger.WriteLine("Putting screen to sleep, again");
                        Utils.PutScreenToSleep(this);
                        Globals.IsScreenOn = false;
                    }
                    catch (SecurityException)
                    {
                    }
                }

                DeviceAdminRequestActive = false;
            }

            // Every result reaches HandleBrowseForFolder. treeUri stays null unless the result is
            // OK, in which case it is parsed from the SelectedFolderKey extra.
            if (BROWSE_REQUEST_CODE == requestCode)
            {
                Android.Net.Uri treeUri = null;
                if (resultCode == Result.Ok)
                {
                    var folderKey = data.GetStringExtra("SelectedFolderKey");
                    treeUri = Android.Net.Uri.Parse(folderKey);
                }
                HandleBrowseForFolder(resultCode, treeUri);
            }
        }

        /// <summary>
        /// Default header-bar back action: logs, then finishes. Subclasses may override it.
        /// </summary>
        public virtual void HeaderBackAction()
        {
            SollazaLogger.WriteLine(Class.SimpleName + ".Back()");
            Finish();
        }

        /// <summary>
        /// A button action that closes this screen, for the dialog screens' cancel buttons.
        /// </summary>
        protected Action CloseAction()
        {
            return () => Finish();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            // Forwards the result to Xamarin.Essentials so its pending permission requests
            // complete.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        public void BrowseForFolder()
        {
            var intent = new Intent(this, typeof(AirWare.UI.Views.SAFFolderSelectActivity));
            StartActivityForResult(intent, BROWSE_REQUEST_CODE);
        }

        /// <summary>
        /// Empty hook. treeUri is null when the pick did not end with OK.
        /// </summary>
        protected virtual void HandleBrowseForFolder(Android.App.Result resultCode, Android.Net.Uri treeUri)
        {
        }

        /// <summary>
        /// Created along with the activity, on its thread, so the UpdateDecorSettings calls posted
        /// through it run on that thread.
        /// </summary>
        private Android.OS.Handler _Handler = new Android.OS.Handler(); //used to restore fullscreen settings
        #region Help Functions

        /// <summary>
        /// Untitled QRCodeDialog at 450 by 350 through Utils.SetWindowLayout. The URL is shown as
        /// text and encoded in the QR image. Visit waits for the browser to open the URL, then
        /// dismisses. The dialog is cancelable, so the back key also closes it.
        /// </summary>
        public void ShowQRCodeDialog(string title, string qrCodeURL)
        {
            var CurrentDialog = new AirWareDialog(this);

            CurrentDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            View dialogView = LayoutInflater.From(this).Inflate(Resource.Layout.QRCodeDialog, null);
            CurrentDialog.SetContentView(dialogView);
            AirWare.UI.Util.Utils.SetWindowLayout(CurrentDialog.Window, 450, 350);
            TextView dlgTitle = CurrentDialog.FindViewById<TextView>(Resource.Id.DialogTitle);
            TextView urlLabel = CurrentDialog.FindViewById<TextView>(Resource.Id.URLLabel);
            Button cancelButton = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonCancel);
            Button visitButton = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonVisit);
            var qrCodeView = CurrentDialog.FindViewById<AirWare.UI.Controls.QRCodeImageView>(Resource.Id.QRCodeImage);

            dlgTitle.Text = title;
            urlLabel.Text = qrCodeURL;
            qrCodeView.EncodedText = qrCodeURL;

            cancelButton.Click += delegate
            {
                CurrentDialog.Dismiss();
                return;
            };

            visitButton.Click += async delegate
            {
                await Xamarin.Essentials.Browser.OpenAsync(qrCodeURL);
                CurrentDialog.Dismiss();
                return;
            };

            CurrentDialog.SetCancelable(true);

            CurrentDialog.Show();
        }

        public void ShowHelpDialog(string title, int pageNum)
        {
            var CurrentDialog = new AirWareDialog(this);

            CurrentDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            View dialogView = LayoutInflater.From(this).Inflate(Resource.Layout.HelpManualDialog, null);
            CurrentDialog.SetContentView(dialogView);
            AirWare.UI.Util.Utils.SetWindowLayout(CurrentDialog.Window, 450, 300);
            TextView dlgTitle = CurrentDialog.FindViewById<TextView>(Resource.Id.DialogTitle);
            TextView helpLabel = CurrentDialog.FindViewById<TextView>(Resource.Id.HelpLabel);
            Button cancelButton = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonCancel);
            Button visitButton = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonVisit);

            dlgTitle.Text = title;

            // A page of 0 or more fills the HelpPageInfoLabel format; for example, 12 is placed at
            // its placeholder. A negative page shows the unknown-page text instead.
            if (pageNum >= 0)
            {
                string textFormat = Resources.GetText(Resource.String.HelpPageInfoLabel);
                helpLabel.Text = string.Format(textFormat, pageNum);
            }
            else
            {
                helpLabel.Text = Resources.GetText(Resource.String.UnknownHelpPageInfoLabel);
            }

            cancelButton.Click += delegate
            {
                CurrentDialog.Dismiss();
                return;
            };

            visitButton.Click += async delegate
            {
                // Looks for manual_<key>.pdf in Globals.ManualPath, where the key comes from
                // Manual.CurrentManualInfo for the device language. If the file is missing, a
                // toast says so. The dialog is dismissed either way.
                string language = Locale.Default.Language;
                var mInfo = Manual.CurrentManualInfo(language);
                string manualPath = AirWare.UI.Globals.ManualPath();
                string fileName = "manual_" + mInfo.Key + ".pdf";
                // Construct the full file path
                string filePath = System.IO.Path.Combine(manualPath, fileName);

                if (File.Exists(filePath))
                {
                    Manual.openFile(this, filePath);
                }
                else
                {
                    Toast.MakeText(this, "Manual is not downloaded", ToastLength.Long).Show();
                }


                CurrentDialog.Dismiss();
                return;
            };

            CurrentDialog.SetCancelable(true);

            CurrentDialog.Show();
        }

        /// <summary>
        /// Resets help state to Invalid and an empty URL. Each Setup method calls this first, so at
        /// most one header bar is hooked at a time.
        /// </summary>
        public void CloseHelpSetup()
        {
            if (_headerBar != null)
            {
                _headerBar.HelpIconClick -= Handle_HelpIconClick;
            }
            _headerBar = null;
            _helpMenuId = MenuActivityID.Invalid;
            _qrCodeURL = string.Empty;
        }

        public void SetupSimpleHelp(int headerBarResid, MenuActivityID menuId)
        {
            var headerBar = FindViewById<Controls.HeaderBarControl>(headerBarResid);
            SetupSimpleHelp(headerBar, menuId);
        }

        public void SetupSimpleHelp(Controls.HeaderBarControl headerBar, MenuActivityID menuId)
        {
            CloseHelpSetup();
            // If help is unsupported or headerBar is null, help stays cleared and the icon is not
            // wired.
            if (!Globals.Features.HelpFeatureSupported)
                return;

            if (headerBar != null)
            {
                _headerBar = headerBar;
                _headerBar.HelpIconType = UI.Controls.HeaderBarControl.HelpType.Simple;
                // Removing before adding keeps a single subscription when the same bar is set up
                // twice.
                _headerBar.HelpIconClick -= Handle_HelpIconClick;
                _headerBar.HelpIconClick += Handle_HelpIconClick;
                _helpMenuId = menuId;
            }
        }

        public void SetupDetailedHelp(int headerBarResid, string qrCodeURL)
        {
            var headerBar = FindViewById<Controls.HeaderBarControl>(headerBarResid);
            SetupDetailedHelp(headerBar, qrCodeURL);
        }

        public void SetupDetailedHelp(Controls.HeaderBarControl headerBar, string qrCodeURL)
        {
            CloseHelpSetup();
            if (!Globals.Features.HelpFeatureSupported)
                return;

            if (headerBar != null)
            {
                _headerBar = headerBar;
                _headerBar.HelpIconType = UI.Controls.HeaderBarControl.HelpType.Detailed;
                _headerBar.HelpIconClick -= Handle_HelpIconClick;
                _headerBar.HelpIconClick += Handle_HelpIconClick;
                // _helpMenuId stays Invalid for detailed help.
                _qrCodeURL = qrCodeURL;
            }
        }

        /// <summary>
        /// Picks the dialog from the header bar's current HelpIconType, not from the event
        /// argument. Simple help asks Globals.Features for the manual page of _helpMenuId.
        /// </summary>
        void Handle_HelpIconClick(object sender, Controls.HeaderBarControl.HelpType e)
        {
            if (_headerBar == null)
                return;

            if (_headerBar.HelpIconType == UI.Controls.HeaderBarControl.HelpType.Simple)
            {
                var page = Globals.Features.ManualPageForFeature(_helpMenuId);
                ShowHelpDialog(_headerBar.Title, page);
            }
            else if (_headerBar.HelpIconType == UI.Controls.HeaderBarControl.HelpType.Detailed)
            {
                ShowQRCodeDialog(_headerBar.Title, _qrCodeURL);
            }
        }

        #endregion
    }

    /// <summary>
    /// Holds the last activity to resume. It is set in OnResume and never cleared on stop or
    /// destroy.
    /// </summary>
    public static class AirWareActivityManager
    {
        public static AirWareActivity CurrentActivity { get; set; }
    }
}
