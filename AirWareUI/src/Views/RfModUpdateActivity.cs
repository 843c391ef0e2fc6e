using System;
using System.Threading;
using Android.App;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Views.Dialogs;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Updates the RF module from the firmware bundled with the app (IRfUpdater), with RF
    /// already off: shows the installed and the bundled version, sends the image through the
    /// channel processor's update path and shows the success or failure dialog.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, Theme = "@style/Splash")]
    public class RfModUpdateActivity : AirWareActivity
    {
        private ProgressBar _progressBar;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted) return;

            SetContentView(Resource.Layout.UpdaterActivity);
            FindViewById<ImageView>(Resource.Id.archImage)?.SetImageResource(Globals.ArchImage != -1 ? Globals.ArchImage : Resource.Drawable.airwareSplash);
            _progressBar = FindViewById<ProgressBar>(Resource.Id.cpUpdateProgress);
            FindViewById<TextView>(Resource.Id.cpUpdateVersionLabel).Text =
                $"RF: {Globals.CmContainer.GetRfPID()} {Globals.CmContainer.GetRfModTypeStr()} -> {Globals.RfUpdater.EmbeddedRfVersionString()}";
            _progressBar.Progress = 0;

            // The transfer blocks, so it runs off the UI thread.
            ThreadPool.QueueUserWorkItem(_ => PerformUpdate());
        }

        private void PerformUpdate()
        {
            bool success;
            try
            {
                byte[] image = Globals.RfUpdater.ExtractStxFile();
                success = image.Length > 0 && Globals.ixCp.UpdateUsingSaxFile(image, (uint)image.Length) == 0;
            }
            catch (Exception)
            {
                success = false;
            }
            RunOnUiThread(() =>
            {
                _progressBar.Progress = 100;
                StartActivity(success ? typeof(UpdateSuccessDialogActivity) : typeof(UpdateFailedDialogActivity));
                Finish();
            });
        }
    }
}
