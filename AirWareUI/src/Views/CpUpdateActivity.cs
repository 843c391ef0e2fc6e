/*
 * Runs the channel processor update on a thread pool thread and shows its progress while it runs.
 * OnCreate subscribes to CPUpdateProgress events from Globals.cpEvents, and OnProgressEvent posts
 * each value to the progress bar on the UI thread. OnResume starts the update, guarded by a static
 * lock shared by every instance. PerformCPUpdateTask passes the result to the UI thread, where the
 * success or failure handler releases the lock, opens the matching result screen and finishes this
 * activity.
 */
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Shared.Events;
using AirWare.UI.Views.Dialogs;
using AirWare.UI.BaseClass;
using System;
using System.Reactive.Linq;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Activity that runs the channel processor update and shows its progress.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Label = "CPUpdateActivity", Theme = "@style/Splash", Exported = false)]
    class CpUpdateActivity : AirWareActivity
    {
        /// <summary>
        /// Static, so it survives activity recreation: a new instance resuming while an update runs
        /// does not start a second one. Only the success and failure handlers clear it.
        /// </summary>
        private static bool UpdateIsLocked { get; set; }

        private ProgressBar _progressBar;
        private TextView _versionLabel;

        private IDisposable _progressSubscription;

        private void OnProgressEvent(UpdateProgressEvent progressEvent)
        {
            // Progress arrives as a fraction: 0.42 becomes 42, truncated by the int cast below.
            var progressPercent = 100.0f * progressEvent.Progress;
            // The bar is set through the application's synchronization context, not on the thread
            // that delivered the event.
            Application.SynchronizationContext.Post(_ =>
            {
                _progressBar.Progress = (int) progressPercent;
            }, null);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (Globals.IsSplashStarted == false)
            {
                return;
            }

            SetContentView(Resource.Layout.CpUpdateActivity);

            var archImage = FindViewById<ImageView>(Resource.Id.archImage);
            if (archImage != null)
            {
                archImage.SetImageResource(Globals.ArchImage != -1 ? Globals.ArchImage : Resource.Drawable.airwareSplash);
            }

            _versionLabel = FindViewById<TextView>(Resource.Id.cpUpdateVersionLabel);
            _progressBar = FindViewById<ProgressBar>(Resource.Id.cpUpdateProgress);

            _progressSubscription = GetProgressObservable()
                .Subscribe(OnProgressEvent);
        }

        private static IObservable<UpdateProgressEvent> GetProgressObservable()
        {
            // Keeps only CPUpdateProgress events and casts their payload, so no other event type
            // reaches OnProgressEvent.
            var typedObservable = from eventInfo in Globals.cpEvents.GetEventObservable()
                                  where eventInfo.Type == EventType.CPUpdateProgress
                                  select (UpdateProgressEvent)eventInfo.Payload;

            return typedObservable;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            _progressSubscription?.Dispose();
        }

        protected override void OnResume()
        {
            base.OnResume();

            if (!UpdateIsLocked)
            {
                // Set before the work is queued, so another OnResume during the update skips this
                // block.
                UpdateIsLocked = true;
                var embeddedString = Resources.GetText(Resource.String.Untranslated_35);
                _versionLabel.Text = string.Format("{0} {1}.", embeddedString, Globals.CpUpdater.EmbeddedVersion().Text);
                _progressBar.Progress = 0;

                //Implicit casting the Lambda to a WaitCallback cast for the delegate.
                ThreadPool.QueueUserWorkItem((o => PerformCPUpdateTask()));
            }
        }

        private void DoCpUpdateSuccess()
        {
            _progressBar.Progress = 100;
            Thread.Sleep(1000);
            UpdateIsLocked = false;
            StartActivity(typeof(UpdateSuccessDialogActivity));
            Finish();
        }

        private void DoCpUpdateFail()
        {
            _progressBar.Progress = 100;
            UpdateIsLocked = false;
            StartActivity(typeof(UpdateFailedDialogActivity));
            Finish();
        }

        private void PerformCPUpdateTask()
        {

            // Blocks this worker thread for the whole update, leaving the UI thread free to show
            // progress.
            var updateSuccess = Globals.CpUpdater.UpdateCP();
            if (updateSuccess)
            {
                Thread.Sleep(1000);
                // The handlers touch views and start activities, so they run on the UI thread.
                RunOnUiThread(DoCpUpdateSuccess);
            }
            else
            {
                RunOnUiThread(DoCpUpdateFail);
            }

        }

    }
}
