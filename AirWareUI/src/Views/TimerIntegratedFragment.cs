/*
 * Shows two counters in a landscape fragment, each with a reset button. The first is the selected
 * model's integrated seconds minus its total sleep seconds, redrawn on every SecondElapsed event
 * of the TickProvider singleton. The second is Globals.SystemTimer's total seconds, redrawn by a
 * TimeUtils timer under a fixed key. OnCreateView finds the controls and starts both sources
 * before wiring the buttons. OnDestroy unhooks the tick handler and stops the keyed timer.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;
using ModelLib.GenericModel;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    class TimerIntegratedFragment : AirWareFragment
    {
        /// <summary>
        /// The same key starts the timer in FindControls and stops it in OnDestroy, so both places
        /// must keep using this constant.
        /// </summary>
        private const string TIMER_ID = "SystemTimerId";
        private TextView _modelValue;
        private Button _modelResetButton;
        private TextView _systemValue;
        private Button _systemResetButton;
        /// <summary>
        /// Read once when the view is built, so the reset button acts on this slot even if the
        /// selection changes afterwards.
        /// </summary>
        private int slotNumber;
        /// <summary>
        /// Each flag stays set while an update for its counter is queued on the UI thread, so extra
        /// ticks during that time are dropped.
        /// </summary>
        private bool _tickUpdateActive;
        private bool _sysUpdateActive;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TimerIntegratedFragment, null);
            FindControls(view);
            // This call must come after FindControls, because it attaches handlers to the button
            // fields that FindControls assigns.
            RegisterEventHandlers(view);
            return view;
        }

        public override void OnDestroy()
        {
            TickProvider.GetTickProviderSingleton().SecondElapsed -= HandleTick;
            TimeUtils.StopTimer(TIMER_ID);
            base.OnDestroy();
        }

        private void FindControls(View view)
        {
            _modelValue = view.FindViewById<TextView>(Resource.Id.modelValue);
            Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
            slotNumber = selectedModel.ModelSlotNumber;
            TimeUtils.SetTimerDisplay(_modelValue, selectedModel.IntegratedTimerSeconds - selectedModel.ToatalSleepSeconds);
            _modelResetButton = view.FindViewById<Button>(Resource.Id.modelResetButton);

            _systemValue = view.FindViewById<TextView>(Resource.Id.systemValue);
            TimeUtils.StartModelTimer(SetSystemTimer, _systemValue, TIMER_ID);
            _systemResetButton = view.FindViewById<Button>(Resource.Id.systemResetButton);
            // Removing the handler before adding it leaves one subscription if the view is
            // inflated again for this fragment instance.
            TickProvider.GetTickProviderSingleton().SecondElapsed -= HandleTick;
            TickProvider.GetTickProviderSingleton().SecondElapsed += HandleTick;
        }

        private void HandleTick(object sender, EventArgs args)
        {
            if(_tickUpdateActive)
                return;

            _tickUpdateActive = true;

            RunOnUiThread(() =>
            {
                try
                {
                    Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
                    TimeUtils.SetTimerDisplay(_modelValue, selectedModel.IntegratedTimerSeconds - selectedModel.ToatalSleepSeconds);
                }
                catch (Exception)
                { }

                _tickUpdateActive = false;
            });
        }

        protected void SetSystemTimer(TextView textView)
        {
            if (_sysUpdateActive)
                return;

            _sysUpdateActive = true;

            RunOnUiThread(() =>
            {
                TimeUtils.SetTimerDisplay(textView, Globals.SystemTimer.TotalSeconds);
                _sysUpdateActive = false;
            });
        }

        private void RegisterEventHandlers(View view)
        {
            _systemResetButton.Click += (sender, args) =>
            {
                // The zeroed timer is written back through Globals.Storage.AddOrUpdate.
                Globals.SystemTimer.TotalSeconds = 0;
                Globals.Storage.AddOrUpdate(Globals.SystemTimer);
            };

            _modelResetButton.Click += (sender, args) =>
            {
                // The cache performs the model reset for the slot captured when the view was
                // created.
                Globals.GlobalModelCache.ManageIntegratedTimer(true, false, slotNumber);
            };
        }
    }
}
