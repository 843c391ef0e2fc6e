using System;
using System.Reactive.Linq;
using System.Timers;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Timer = System.Timers.Timer;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// Button that supports long-tapping.
    /// </summary>
    class LongPressableButton : ImageButton
    {
        /// <summary>
        /// Event that is triggered while the button is held
        /// </summary>
        public event EventHandler LongPressTick;

        /// <summary>
        /// Event that is triggered when the button is released
        /// </summary>
        public event EventHandler LongPressCancel;

        /// <summary>
        /// Wraps LongPressTick as an observable; each subscription adds its own handler.
        /// </summary>
        public IObservable<object> LongPressTickObservable =>
            Observable.FromEventPattern(handler => LongPressTick += handler, handler => LongPressTick -= handler);

        /// <summary>
        /// Repeating starts 1000 ms after touch down, then fires every 250 ms.
        /// </summary>
        private readonly Timer _initialDelayTimer = new Timer(1000);
        private readonly Timer _repeatDelayTimer = new Timer(250);


        public LongPressableButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public LongPressableButton(Context context) : base(context)
        {
        }

        public LongPressableButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LongPressableButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs,
            defStyleAttr)
        {
        }

        public LongPressableButton(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(
            context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();
            // One-shot, so it only starts the repeat timer once per press.
            _initialDelayTimer.AutoReset = false;
            SetupTimerHandler();
        }

        /// <summary>
        /// Wait to start repeating the long-press until the delay timer has elapsed
        /// </summary>
        private void SetupTimerHandler()
        {
            // Wait for the initial timer to elapse before starting the repeat timer
            _initialDelayTimer.Elapsed += (sender, args) =>
            {
                // Avoids restarting the repeat timer if it is already running.
                if (!_repeatDelayTimer.Enabled)
                {
                    _repeatDelayTimer.Start();
                }
            };

            // Ticks are raised on a timer thread, not the UI thread.
            _repeatDelayTimer.Elapsed += (sender, args) => { InvokeLongPressTickEvent(); };
        }

        /// <summary>
        /// Performed when the touch action occurs
        /// </summary>
        /// <param name="e">The motion event for the touch</param>
        public override bool OnTouchEvent(MotionEvent e)
        {
            // Stops parents such as scroll views from taking the gesture while the button is held.
            Parent.RequestDisallowInterceptTouchEvent(true);
            switch (e.Action)
            {
                case MotionEventActions.Down:
                    OnTouchDown();
                    break;
                case MotionEventActions.Move:
                    OnTouchMove();
                    break;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    // Up and Cancel both stop the timers, so a repeat never continues after
                    // release.
                    OnTouchCancel();
                    Parent.RequestDisallowInterceptTouchEvent(false);
                    break;
            }

            // Always consumes the touch, so the base click handling never runs.
            return true;
        }


        /// <summary>
        /// Cancel the long-press action when the touch action is cancelled
        /// </summary>
        private void OnTouchCancel()
        {
            _initialDelayTimer.Stop();
            _repeatDelayTimer.Stop();
            LongPressCancel?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Do the long-press increment one time, then wait for the initial timeout to elapse before triggering
        /// a recurrent long-press action 
        /// </summary>
        private void OnTouchDown()
        {
            // The first tick fires immediately; repeats only begin if the finger is still down
            // after the delay.
            InvokeLongPressTickEvent();
            _initialDelayTimer.Start();
        }

        private void OnTouchMove()
        {
        }

        private void InvokeLongPressTickEvent()
        {
            LongPressTick?.Invoke(this, EventArgs.Empty);
        }
    }
}
