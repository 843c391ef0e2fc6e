/*
 * Image button that auto-repeats while held. A press raises LongPressTick once straight away.
 * After a 750 ms one-shot delay, a repeating timer raises it every 25 ms, or at the SetInterval
 * period, until Up or Cancel. A three-state field stops repeated Down events from restarting the
 * cycle. Both timers are System.Timers.Timer, so every tick after the first is raised on a
 * thread-pool thread, not the UI thread.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

using System;
using System.Timers;

namespace AirWare.UI.Controls
{
    internal class LongPressableButtonScrollable : ImageButton
    {
        /// <summary>
        /// The repeat timer stops itself after 201 ticks. The count runs from 0 to 201, and the
        /// tick that finds it above 200 stops the timer instead of firing.
        /// </summary>
        private const int MAX_CLICKS_BEFORE_STOPPING = 200;
        public event EventHandler LongPressTick;

        private readonly Timer initialDelayTimer = new Timer(750);
        private readonly Timer longPressTimer = new Timer(25);
        private int _expirationCount = 0;

        private enum States
        {
            Inactive,
            Waiting,
            Repeating
        }

        private States state;

        public LongPressableButtonScrollable(Context context, IAttributeSet attrs)
          : base(context, attrs)
        {
        }

        /// <summary>
        /// Changes only the repeat period, in milliseconds; the 750 ms initial delay stays fixed.
        /// </summary>
        public void SetInterval(double interval_ms)
        {
            longPressTimer.Interval = interval_ms;
        }

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();
            // The initial delay fires once, while the repeat timer keeps its default auto-reset
            // and repeats.
            initialDelayTimer.AutoReset = false;
            state = States.Inactive;
            SetupTimerHandler();
            SetupTouchHandler();
        }

        private void SetupTimerHandler()
        {
            initialDelayTimer.Elapsed += (sender, args) =>
            {
                // The count is cleared after the timer starts; the first repeat tick comes one
                // interval later.
                state = States.Repeating;
                longPressTimer.Start();
                _expirationCount = 0;
            };

            longPressTimer.Elapsed += (sender, args) =>
            {
                if (_expirationCount > MAX_CLICKS_BEFORE_STOPPING)
                {
                    longPressTimer.Stop();
                }
                else
                {
                    _expirationCount++;
                    InvokeLongPressTickEvent();
                }
            };
        }

        private void SetupTouchHandler()
        {
            Touch += (sender, args) =>
            {
                var action = args.Event.Action;
                switch (action)
                {
                    case MotionEventActions.Down:
                        // A Down while Waiting or Repeating is ignored, so one press cannot start
                        // a second timer cycle.
                        if (state == States.Inactive)
                        {
                            state = States.Waiting;
                            initialDelayTimer.Start();
                            InvokeLongPressTickEvent();
                        }
                        break;
                    case MotionEventActions.Up:
                    case MotionEventActions.Cancel:
                        // Only Up or Cancel resets the state; any other action leaves the
                        // timers running.
                        state = States.Inactive;
                        initialDelayTimer.Stop();
                        longPressTimer.Stop();
                        break;
                    default:
                        break;
                }
            };
        }

        private void InvokeLongPressTickEvent()
        {
            // Raised with null event args.
            LongPressTick?.Invoke(this, null);
        }
    }
}
