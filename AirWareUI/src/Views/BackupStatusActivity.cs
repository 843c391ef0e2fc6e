using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using AirWare.UI.Views.Dialogs;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Shown by the dashboard while more than three models wait for their backup: starts the
    /// backup, shows its progress, and on completion shows the recovery warning and closes.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class BackupStatusActivity : AirWareActivity
    {
        private ProgressBar _progressBar;
        private TextView _statusLabel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted) return;

            SetContentView(Resource.Layout.BackupStatusActivity);
            _progressBar = FindViewById<ProgressBar>(Resource.Id.backupProgress);
            _statusLabel = FindViewById<TextView>(Resource.Id.backupStatusLabel);
            _progressBar.Max = 100;

            BackupManager.GetInstance().StatusCompleteChanged += HandleStatusCompleteChanged;
            BackupManager.GetInstance().LaunchIdSaveProcess();
        }

        /// <summary>
        /// Raised on the backup's pool thread, so the views are updated on the UI thread.
        /// </summary>
        private void HandleStatusCompleteChanged(object sender, int percent)
        {
            RunOnUiThread(() =>
            {
                _progressBar.Progress = percent;
                _statusLabel.Text = $"{percent} %";
                if (percent >= 100)
                {
                    BackupManager.GetInstance().StatusCompleteChanged -= HandleStatusCompleteChanged;
                    StartActivity(typeof(RecoveryWarningDialog));
                    Finish();
                }
            });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            BackupManager.GetInstance().StatusCompleteChanged -= HandleStatusCompleteChanged;
        }
    }
}
