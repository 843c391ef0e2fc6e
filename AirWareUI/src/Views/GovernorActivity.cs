using System;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using IXInterface.Constants;
using IXInterface.Model;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Helicopter governor, edited like the helicopter gyro in the gyro fragment: the switch, the
    /// rate per switch position and the output channel, next to a servo monitor.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class GovernorActivity : AirWareActivity
    {
        private HeliGyroFragment _heliGyroFragment;
        private IGovGyro _viewModel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted) return;

            SetContentView(Resource.Layout.HeliGyroActivity);
            FindViewById<HeaderBarControl>(Resource.Id.headerControl).Title = Resources.GetString(Resource.String.Governor);
            _heliGyroFragment = (HeliGyroFragment)SupportFragmentManager.FindFragmentById(Resource.Id.HeliGyroFragment);
            ShowServoMonitor();

            _viewModel = Globals.CPCache.Helicopter.GetGovernor();
            if (_heliGyroFragment.ApplyViewModelForGovernor(_viewModel))
                SetGovernorParameters();

            _heliGyroFragment.SelectedSwitchChanged += (sender, switchId) =>
            {
                if (_viewModel.ConditionId != switchId)
                {
                    _viewModel.ConditionId = switchId;
                    SetGovernorParameters();
                }
            };
            // Values come in while a slider moves; they are written off the UI thread.
            _heliGyroFragment.ValueChanged += (sender, args) => Task.Run(() =>
            {
                _viewModel.Fpct[args.Position] = args.Value;
                SetGovernorParameters();
            });
            _heliGyroFragment.SelectedChannelChanged += (sender, channel) =>
            {
                _viewModel.OutChan = (DEVID)channel;
                SetGovernorParameters();
            };
            // The monitor is rebuilt a little later, once the transmitter applied the new output.
            _heliGyroFragment.RefreshServoMonitor += (sender, args) => new Handler().PostDelayed(ShowServoMonitor, 500);
        }

        private void ShowServoMonitor()
        {
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.GyroServoMonitor, new ServoMonitorHorizontalFragment())
                .Commit();
        }

        private void SetGovernorParameters()
        {
            Globals.CPCache.Helicopter.SetGovernor(_viewModel);
        }
    }
}
