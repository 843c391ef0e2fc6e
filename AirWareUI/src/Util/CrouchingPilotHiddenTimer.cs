using System;
using System.Linq;
using System.Reactive.Linq;
using Android.Content;
using AirWare.UI.Views;
using ModelLib.Audio_Events;
using Shared.ViewModels;

namespace AirWare.UI.Util
{
    /// <summary>
    /// One of the model's two timers (index 0 the first, 1 the second), counting on the one-second
    /// tick while its start condition holds: the start switch in one of its active positions, or
    /// an analog source over or under its threshold. A one-time timer keeps running once started.
    /// The seconds counted are kept in the view model's Count, so they stay with the model. The
    /// alerts of the model's timer report are spoken as the time passes; the clear switch or
    /// ClearTimer starts the count again. It keeps counting while its view is hidden.
    /// </summary>
    public class CrouchingPilotHiddenTimer
    {
        /// <summary>
        /// Set when a change makes both timers start again from zero; the dashboard applies it as
        /// it makes timer 1 and then timer 2.
        /// </summary>
        public static bool shouldTimerReset;

        private readonly int _index;
        private bool _switchActive;
        private bool _started;
        private bool _running;

        public CrouchingPilotHiddenTimer(Context context, int index)
        {
            _index = index;
            var viewModel = ViewModel;
            if (shouldTimerReset || viewModel.ShouldTimerReset)
            {
                viewModel.Count = 0;
                viewModel.ShouldTimerReset = false;
            }
            if (_index == 1)
            {
                shouldTimerReset = false;
            }

            TickProvider.GetTickProviderSingleton().SecondElapsed += OnTick;
            TimerFragment.initializeTimer += TimerFragment_initializeTimer;
            SubscribeTriggers();
        }

        public TimerViewModel ViewModel
        {
            get
            {
                var model = Globals.GlobalModelCache.getSelectedModel();
                return _index == 0 ? model.timerFirstViewModel : model.timerSecondViewModel;
            }
        }

        /// <summary>
        /// Seconds left for a countdown (negative once it has run out), else seconds counted.
        /// </summary>
        public long TotalSeconds
        {
            get
            {
                var viewModel = ViewModel;
                if (viewModel.TimerMode == TimerViewModel.Mode.Countdown)
                {
                    return viewModel.DownMinutes * 60 + viewModel.DownSeconds - (long)viewModel.Count;
                }
                return viewModel.Count;
            }
        }

        /// <summary>
        /// "minutes:seconds", with a minus sign once a countdown has run out: "04:59", "-00:05".
        /// </summary>
        public string TimeDisplay
        {
            get
            {
                long total = TotalSeconds;
                long seconds = Math.Abs(total);
                return string.Format("{0}{1:D2}:{2:D2}", total < 0 ? "-" : "", seconds / 60, seconds % 60);
            }
        }

        /// <summary>
        /// Sets the count back to zero and stops the timer until its start condition holds again.
        /// </summary>
        public void ClearTimer()
        {
            ViewModel.Count = 0;
            _started = false;
            _running = false;
            Speak(r => r.TimerReset);
        }

        public void OnHidden()
        {
        }

        /// <summary>
        /// The settings may have changed while the view was hidden, so the triggers are set again.
        /// </summary>
        public void OnShown()
        {
            SubscribeTriggers();
        }

        public void DeRegisterEventsfromTimer()
        {
            TickProvider.GetTickProviderSingleton().SecondElapsed -= OnTick;
            TimerFragment.initializeTimer -= TimerFragment_initializeTimer;
            DisposeTriggers();
        }

        private void TimerFragment_initializeTimer(bool timerStart, int callingIndex)
        {
            if (callingIndex == _index)
            {
                SubscribeTriggers();
            }
        }

        private void SubscribeTriggers()
        {
            DisposeTriggers();
            var viewModel = ViewModel;
            var buttons = Globals.cpEvents?.GetButonEventObservable();
            if (buttons == null)
            {
                return;
            }

            _switchActive = false;
            IDisposable switchTrigger = buttons
                .Where(b => b.Button == ViewModel.SwitchSource)
                .Subscribe(b => _switchActive = ViewModel.SwitchActivePosition.Contains(b.Position));
            IDisposable resetTrigger = buttons
                .Where(b => b.Button == ViewModel.ClearSwitchSource && (ViewModel.ClearActivePosition & (1 << b.Position)) != 0)
                .Subscribe(b => ClearTimer());

            if (_index == 0)
            {
                Globals.Timer1SwitchPositionTrigger = switchTrigger;
                Globals.Timer1ResetTrigger = resetTrigger;
            }
            else
            {
                Globals.Timer2SwitchPositionTrigger = switchTrigger;
                Globals.Timer2ResetTrigger = resetTrigger;
            }
        }

        private void DisposeTriggers()
        {
            if (_index == 0)
            {
                Globals.Timer1SwitchPositionTrigger?.Dispose();
                Globals.Timer1ResetTrigger?.Dispose();
                Globals.Timer1SwitchPositionTrigger = null;
                Globals.Timer1ResetTrigger = null;
            }
            else
            {
                Globals.Timer2SwitchPositionTrigger?.Dispose();
                Globals.Timer2ResetTrigger?.Dispose();
                Globals.Timer2SwitchPositionTrigger = null;
                Globals.Timer2ResetTrigger = null;
            }
        }

        /// <summary>
        /// An analog source is read each second and compared with the threshold, over or under as
        /// the start event says; a switch source runs the timer in its active positions.
        /// </summary>
        private bool StartConditionHolds(TimerViewModel viewModel)
        {
            if (SwitchSelectorData.IsStickKnobSlider(viewModel.SwitchSource) || SwitchSelectorData.IsThrottleOut(viewModel.SwitchSource))
            {
                short position = (short)Globals.ixCp.GetDevicePosition(viewModel.SwitchSource);
                return viewModel.StartEvent == TimerViewModel.TimerStartRunWhenBelow
                    ? position < viewModel.StartThreshold
                    : position > viewModel.StartThreshold;
            }
            return _switchActive;
        }

        private void OnTick(object sender, EventArgs e)
        {
            try
            {
                var viewModel = ViewModel;
                if (viewModel.TimerMode == TimerViewModel.Mode.Disabled)
                {
                    return;
                }

                bool holds = StartConditionHolds(viewModel);
                _started = holds || (_started && viewModel.IsOneTime);
                if (_started != _running)
                {
                    _running = _started;
                    Speak(r => _running ? r.TimerStart : r.TimerStop);
                }
                if (!_running)
                {
                    return;
                }

                viewModel.Count++;
                SpeakTimeAlerts(viewModel);
            }
            catch (Exception ex)
            {
                Shared.SollazaLogger.WriteLine("Timer " + (_index + 1) + ": " + ex.Message);
            }
        }

        /// <summary>
        /// A countdown speaks every whole minute left, one minute, 30, 20 and each of the last ten
        /// seconds, then its expiry; a count-up speaks every whole minute.
        /// </summary>
        private void SpeakTimeAlerts(TimerViewModel viewModel)
        {
            if (viewModel.TimerMode == TimerViewModel.Mode.Countdown)
            {
                long left = TotalSeconds;
                if (left > 60 && left % 60 == 0)
                    Speak(r => r.EveryMinuteDown);
                else if (left == 60)
                    Speak(r => r.oneMinute);
                else if (left == 30)
                    Speak(r => r.ThirtySeconds);
                else if (left == 20)
                    Speak(r => r.TwentySeconds);
                else if (left > 0 && left <= 10)
                    Speak(r => r.TenSectoOneSec);
                else if (left == 0)
                    Speak(r => r.Expiration);
            }
            else if (viewModel.Count % 60 == 0)
            {
                Speak(r => r.EveryMinute);
            }
        }

        private void Speak(Func<TimerReport, UnifiedContent> alert)
        {
            var alertType = _index == 0 ? TimerAlertsType.Timer1 : TimerAlertsType.Timer2;
            var report = Globals.GlobalModelCache.getSelectedModel().AudioEvent.TimerReportList.Find(p => p.TimertAlertType == alertType);
            var content = report == null ? null : alert(report);
            if (content != null)
            {
                AudioEventHandler.QueueInAudioEvent(content._IContent);
            }
        }
    }
}
