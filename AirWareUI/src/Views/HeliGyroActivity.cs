/*
 * Hosts the helicopter gyro fragment and a servo monitor, applying the fragment's switch, channel
 * and per-position value changes to the helicopter gyro read from the cache and writing it
 * straight back. On start the fragment is loaded from the model, and the model is saved only if
 * the fragment reports that it changed it. Every model edit runs under _modelLock. Value changes
 * are also chained onto _valueTask, so they run on the thread pool one after another in arrival
 * order. GyroValueChangeEventArgs carries a short value and the Fpct position it belongs to.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using Android.OS;
using IXInterface.Constants;
using Shared;
using AndroidX.Fragment.App;
using System.Reactive.Linq;
using IXInterface.Model;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using Shared.Events;
using Shared.DataStructures;
using Newtonsoft.Json;
using AirWare.UI.Controls;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]

    public class HeliGyroActivity : AirWareActivity
    {
        private HeliGyroFragment _heliGyroFragment;
        private IGovGyro _viewModel;
        HeaderBarControl _header;        
        private readonly object _modelLock = new object();
        /// <summary>
        /// Tail of the chain of value-change tasks; because it starts completed, the first change
        /// runs at once.
        /// </summary>
        private Task _valueTask = Task.CompletedTask;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
                return;
            else
            SetContentView(Resource.Layout.HeliGyroActivity);

            FindControls();
            SetUpServoMonitorFragment();

            _viewModel = GetViewModel();
            InitializeFromCP();
            RegisterEvents();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        void SetUpServoMonitorFragment()
        {
            SupportFragmentManager.BeginTransaction()
                .Replace(Resource.Id.GyroServoMonitor, new ServoMonitorHorizontalFragment())
                .Commit();
        }
        void FindControls()
        {
            _header = FindViewById<HeaderBarControl>(Resource.Id.headerControl);
            _header.Title = this.Resources.GetString(Resource.String.GyroText);            
            _heliGyroFragment = (HeliGyroFragment)SupportFragmentManager.FindFragmentById(Resource.Id.HeliGyroFragment);

        }

        void RegisterEvents()
        {
            _heliGyroFragment.SelectedSwitchChanged += (object sender, DEVID args) => { HandleSwitchChanged(args); };
            _heliGyroFragment.ValueChanged += (object sender, GyroValueChangeEventArgs args) => { _valueTask = _valueTask.ContinueWith(t => HandlePosValueChanged(args), TaskScheduler.Default); };
            _heliGyroFragment.RefreshServoMonitor += (object sender, EventArgs args) => { RefreshServoMonitorFragment(); };
            _heliGyroFragment.SelectedChannelChanged += (object sender, int args) => {
                lock (_modelLock)
                {
                    // The channel number from the fragment is cast straight to the DEVID stored as
                    // the output channel.
                    _viewModel.OutChan = (DEVID)args;
                    SetGovernorParameters();
                }
            };

            var otfSupported = Globals.Features.OtfSupported;

        }

        private void RefreshServoMonitorFragment()
        {
            RunOnUiThread(() =>
            {
                // Rebuilds the servo monitor 500 ms later and skips it if the activity is gone by
                // then; state loss is allowed because the commit may come after the state was
                // saved.
                new Handler().PostDelayed(() =>
                {
                    if (IsDestroyed)
                        return;
                    SupportFragmentManager.BeginTransaction()
                        .Replace(Resource.Id.GyroServoMonitor, new ServoMonitorHorizontalFragment())
                        .CommitAllowingStateLoss();
                }, 500);

            });
        }
        void HandleSwitchChanged(DEVID switchId)
        {
            lock (_modelLock)
            {
                // A repeated switch is ignored, so the cache is not rewritten.
                if (_viewModel.ConditionId != switchId)
                {
                    _viewModel.ConditionId = switchId;
                    SetGovernorParameters();
                }
            }
        }

        void HandlePosValueChanged(GyroValueChangeEventArgs args)
        {
            lock (_modelLock)
            {
                // The position indexes Fpct directly, so it must lie within that array.
                _viewModel.Fpct[args.Position] = args.Value;
                SetGovernorParameters();
            }
        }

        IGovGyro GetViewModel()
        {
            IGovGyro viewModel = Globals.CPCache.Helicopter.GetGyro();
            return viewModel;
        }

        public void SetGovernorParameters()
        {
            Globals.CPCache.Helicopter.SetGyro(_viewModel);
        }
        void InitializeFromCP()
        {
            // The fragment aligns its controls with the model and may adjust the model, returning
            // true when it did.
            bool updated = _heliGyroFragment.ApplyViewModelForGovernor(_viewModel);

            if (updated) //onlu need to set CP if we made some changes for alignment with UI.
                SetGovernorParameters();
        }
    }

    public class GyroValueChangeEventArgs : EventArgs
    {   
        public GyroValueChangeEventArgs(short Value, int Position)
        {
            this.Value = Value;
            this.Position = Position;
        }
        public short Value { get; private set; }
        public int Position { get; private set; }
    }

}
