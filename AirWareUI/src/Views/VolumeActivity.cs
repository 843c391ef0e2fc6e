/*
 * Shows a dialog-style volume panel at the top right, with a slider, a mute button and one-step up
 * and down buttons. Each input sets Volume, which moves the slider and swaps the mute icon, and
 * then SetVolume applies the value. Unless the IS_UPDATE_SYSTEM_VOLUME extra is false, SetVolume
 * sends the level to the system, both players and the dashboard, and shows a toast. Each SetVolume
 * call stores the slider position as the VOLUME extra of the activity result. OnResume reloads the
 * level from Utils.GetVolume, and a VOLUME_VALUE extra then overrides it.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using Shared.Sounds;
using Android.OS;
using Android.Views;
using AirWare.UI.Util;
using AirWare.UI.BaseClass;
using Shared;
using Android.Graphics;
using Android.Graphics.Drawables;
using System.Threading;
using Xamarin.Essentials;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Unspecified, Theme = "@android:style/Theme.Dialog")]
    public class VolumeActivity : AirWareActivity
    {
        /// <summary>
        /// Starts true; only the intent extra can turn it off. When it is off, SetVolume just
        /// updates the activity result.
        /// </summary>
        bool IsUpateSystemVolume = true;
        string _volumeStr = string.Empty;
        public bool DidSucceed { get; set; }
        public Exception Error { get; set; }

        /// <summary>
        /// Kept from 0.0 to 1.0 and shown on the slider as a percentage, so 0.37 gives progress 37.
        /// </summary>
        private float _volume;
        private SeekBar _volumeSeekBar;
        private ImageButton _volumeMute;

        public float Volume
        {
            get => _volume;
            set
            {
                _volume = value;
                UpdateSeekBar();

                // The mute icon shows as selected only at exactly 0.0. The null checks cover
                // OnResume setting Volume after OnCreate returned early.
                if (Volume == 0.0f && _volumeMute != null)
                    _volumeMute.SetBackgroundResource(Resource.Drawable.volume_mute_selected_background);
                else if (_volumeMute != null)
                    _volumeMute.SetBackgroundResource(Resource.Drawable.volume_mute_background);
            }
        }

        private void UpdateSeekBar()
        {
            if (_volumeSeekBar != null)
                _volumeSeekBar.Progress = (int)(Volume * 100);
        }

        //Don't know why but this is how its needed to be done, making it the theme causes a blank dialog to open
        protected override int DesiredTheme()
        {
            if (Globals.Theme == AppTheme.Dark)
                return Resource.Style.AppTheme_Dialog_dark;
            else
                return Resource.Style.AppTheme_Dialog;
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // After this early return _volumeSeekBar stays null, so SetVolumeToIntentResult sets
            // no result.
            if (!Globals.IsSplashStarted)
                return;

            SetupDialogWindow();

            _volumeSeekBar = FindViewById<SeekBar>(Resource.Id.VolumeSeekBar);
            _volumeMute = FindViewById<ImageButton>(Resource.Id.muteButton);

            _volumeSeekBar.StopTrackingTouch += (s, e) =>
            {
                // The progress becomes the level, so 45 gives 0.45; the tone then plays at the new
                // level.
                Volume = _volumeSeekBar.Progress / 100.0f;

                SetVolume(Volume);
                PlaySound();
                if (!Utils.IsVolumeMuted())
                    _volumeMute.SetBackgroundResource(Resource.Drawable.volume_mute_background);
            };

            _volumeMute.Click += (sender, args) =>
            {
                // When muted, the previous level is restored, and -1 means none was stored, which
                // leaves the volume at 0. When not muted, the volume drops to 0.
                if (Utils.IsVolumeMuted())
                {
                    var previousVolume = Utils.GetPreviousVolume();
                    if (previousVolume != -1)
                        Volume = previousVolume;
                    else
                        Volume = 0;
                }
                else
                    Volume = 0;

                SetVolume(Volume);
                UpdateSeekBar();

                SollazaLogger.WriteLine($"Updating Volume Mute Icon ({Utils.IsVolumeMuted()})");

                // The icon follows Utils' muted state after SetVolume, not the Volume field.
                _volumeMute.SetBackgroundResource(Utils.IsVolumeMuted() ? Resource.Drawable.volume_mute_selected_background : Resource.Drawable.volume_mute_background);
            };

            // Gives the activity a result even when the user changes nothing.
            SetVolumeToIntentResult();

            _VolUpBtn = FindViewById<ImageView>(Resource.Id.maxVolumeImage);
            _VolUpBtn.Click += (sender, args) =>
            {
                // Steps of 0.01 capped at 1.0, so 0.995 becomes 1.0.
                float newValue = _volume + 0.01f;
                if (newValue > 1.0f)
                    newValue = 1.0f;

                Volume = newValue;
                SetVolume(Volume);
            };

            _VolDownBtn = FindViewById<ImageView>(Resource.Id.minVolumeImage);
            _VolDownBtn.Click += (sender, args) =>
            {
                // Capped at 0.0, so 0.005 becomes 0. Unlike the up button, this one resets the
                // mute icon when the volume is not muted.
                float newValue = _volume - 0.01f;
                if (newValue < 0.0f)
                    newValue = 0.0f;

                Volume = newValue;
                SetVolume(Volume);
                if (!Utils.IsVolumeMuted())
                    _volumeMute.SetBackgroundResource(Resource.Drawable.volume_mute_background);
            };
        }

        private void GetIntentData()
        {
            // The default is kept when the extra is absent.
            if (Intent.HasExtra("IS_UPDATE_SYSTEM_VOLUME"))
                IsUpateSystemVolume = Intent.GetBooleanExtra("IS_UPDATE_SYSTEM_VOLUME", true);

            if (Intent.HasExtra("VOLUME_VALUE"))
            {
                float volValue = 1.0f;
                try
                {
                    // Parsed with the current culture. A string that cannot be parsed, such as
                    // "abc", throws and falls back to full volume, 1.0.
                    volValue = (float)Convert.ToDouble(Intent.GetStringExtra("VOLUME_VALUE"));
                }
                catch (Exception)
                {
                    volValue = 1.0f;
                }
                this.Volume = _volume = volValue;
                SetVolume(Volume);
                UpdateSeekBar();
            }
        }

        private void SetupDialogWindow()
        {
            // Setting popup window for volume event
            RequestWindowFeature(WindowFeatures.NoTitle);
            // RequestWindowFeature must come before SetContentView, and the FindViewById calls in
            // OnCreate rely on the content set here.
            SetContentView(Resource.Layout.VolumeControl);
            Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            // A 150 dp wide strip at full height, pinned to the top right by the gravity below.
            Window.SetLayout(Utils.dpToPx(150), WindowManagerLayoutParams.MatchParent);
            Window.Attributes.Gravity = GravityFlags.Right | GravityFlags.Top;
        }

        private void SetVolume(float i)
        {
            if (IsUpateSystemVolume)
            {
                Utils.SetVolume(i);
                Globals.Player.SetVolume(i);
                Globals.VarioPlayer.SetVolume(i);
                DashboardActivity._dashboardActivity?.ReloadVolumeModel(true);
                // The toast is posted to the main thread. Cancelling the previous toast stops
                // rapid steps from queuing messages, and any exception is swallowed.
                Application.SynchronizationContext.Post(callback =>
                {
                    try
                    {
                        // Truncated to a whole percent, so 0.5 shows "50%".
                        var vol = i * 100;

                        _volumeToast?.Cancel();
                        _volumeToast = Toast.MakeText(this, $"{_volumeStr}: {(int)vol}%", ToastLength.Short);
                        _volumeToast.Show();
                    }
                    catch (Exception) { }
                }, null);
            }

            // Runs even when the system volume was not changed.
            SetVolumeToIntentResult();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Loaded before any SetVolume call, so the toast text has its label.
            _volumeStr = GetString(Resource.String.AirWare_30388_76560);
            Volume = AirWare.UI.Util.Utils.GetVolume();
            // Runs after the stored level is loaded, so an intent value takes precedence.
            GetIntentData();
        }

        private void PlaySound()
        {
            Globals.Player.PlayTone(AlertSound.SpeedCut, 1);
        }

        private ImageView _VolUpBtn;
        private ImageView _VolDownBtn;
        private Toast _volumeToast;


        private void SetVolumeToIntentResult()
        {
            // Setting value to intent, so the flow will comeback to call back of 
            // OnActivityResult of DashboardActivity
            if (_volumeSeekBar == null)
                return;
            Intent resultIntent = new Intent();
            // Reports the slider's truncated percentage rather than _volume. For example, _volume
            // 0.995 is reported as "0.99".
            resultIntent.PutExtra("VOLUME", ((_volumeSeekBar.Progress / 100.0f).ToString()));
            SetResult(Result.Ok, resultIntent);
        }
    }
}
