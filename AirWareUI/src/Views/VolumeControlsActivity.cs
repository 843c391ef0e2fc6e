/*
 * Binds a landscape settings screen to the analog id and invert fields of the volume storage
 * model, and saves each change as soon as the user makes it. OnCreate finds the controls, loads
 * the model into them, and only then registers the change handlers. Every save goes through
 * WriteVolumeModel, which updates storage and then has the dashboard reload its volume model. The
 * _updateInProgress flag mutes both handlers while the code itself is setting the controls.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using AirWare.UI.Controls;
using IXInterface;
using Constants = IXInterface.Constants;
using IXInterface.CPComms;
using Shared.StorageModels;
using AirWare.UI.Util;
using ModelLib.GenericModel;

namespace AirWare.UI.Views
{
    [Activity(Exported = false,
         ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class VolumeControlsActivity : AirWare.UI.BaseClass.AirWareActivity
    {
        private SwitchSelectorLightControl _analogIdSpinner;
        private LinearLayout _invertLayout;
        private Switch _invertSwitch;

        /// <summary>
        /// Set only while InitializeSettings pushes model values into the controls, so the change
        /// handlers ignore events caused by the code rather than by the user.
        /// </summary>
        private bool _updateInProgress;
        private VolumeStorageModel _volumeModel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted)
            {
                // App was killed and activity was restored but the splash was skipped;
                return;
            }

            SetContentView(Resource.Layout.VolumeControlsActivity);
            FindControls();

            // This has to run before RegisterEventHandlers, so loading the stored values can never
            // trigger a save on its own.
            InitializeSettings();
            RegisterEventHandlers();
        }


        private void FindControls()
        {
            _analogIdSpinner = FindViewById<SwitchSelectorLightControl>(Resource.Id.analogIdSelector);
            _invertLayout = FindViewById<LinearLayout>(Resource.Id.invertLinearLayout);
            _invertSwitch = FindViewById<Switch>(Resource.Id.invertSwitch);
        }

        private void RegisterEventHandlers()
        {
            _analogIdSpinner.SelectedSwitchChanged += (sender, pair) =>
            {
                if (_updateInProgress) return;

                // Saves only on a real change, so selecting the id that is already stored does not
                // write to storage or reload the dashboard.
                if ((int) _analogIdSpinner.SelectedSwitch != _volumeModel.AnalogId)
                {
                    _volumeModel.AnalogId = (int) _analogIdSpinner.SelectedSwitch;
                    WriteVolumeModel();
                }
            };

            _invertSwitch.CheckedChange += (sender, args) =>
            {
                if (_updateInProgress) return;
                if (_invertSwitch.Checked != _volumeModel.AnalogInvert)
                {
                    _volumeModel.AnalogInvert = _invertSwitch.Checked;
                    WriteVolumeModel();
                }
            };
        }

        private void InitializeSettings()
        {
            var needsWriteBack = false;
            _volumeModel = Util.Utils.GetVolumeModel();

            _updateInProgress = true;

            // The returned id can differ from the stored one. If it does, the model takes the
            // returned id, so the stored value matches what the control shows.
            var analogId =
                _analogIdSpinner.SetSelectedSwitch((Constants.DEVID) _volumeModel.AnalogId, true);
            if ((int) analogId != _volumeModel.AnalogId)
            {
                _volumeModel.AnalogId = (int) analogId;
                needsWriteBack = true;
            }

            _invertSwitch.Checked = _volumeModel.AnalogInvert;

            _updateInProgress = false;

            // The write happens after the flag is cleared and only when the id was corrected.
            // Simply opening the screen with a valid id saves nothing.
            if (needsWriteBack) WriteVolumeModel();
        }

        protected void WriteVolumeModel()
        {
            // Storage is updated before the dashboard reload, so the reload reads the new values.
            Globals.Storage.Update(_volumeModel);
            DashboardActivity._dashboardActivity.ReloadVolumeModel(true);

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
