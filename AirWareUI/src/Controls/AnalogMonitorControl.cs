/*
 * Shows a channel's minimum, current and maximum readings. The constructor inflates the layout,
 * finds two labels and a CustomProgressBar, and sets the bar's range to 0 to 16000. Update posts
 * the label and progress writes to the application's synchronization context. SetComplete switches
 * the bar's track between two colors.
 */
using System;
using Android.App;
using Android.Content;
using AirWare.UI.Controls;
using Application = Android.App.Application;
namespace AirWare.UI.Controls
{
    class AnalogMonitorControl : Android.Widget.LinearLayout
    {
        private Android.Widget.TextView _maxLabel;
        private Android.Widget.TextView _minLabel;
        private CustomProgressBar _slider;
        private bool _isComplete;

        public AnalogMonitorControl(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            InitializeViews(context);
            // Needs the bar that InitializeViews finds, so it has to run second.
            SetupChannel();
        }

        private void InitializeViews(Context context)
        {
            var inflater = (Android.Views.LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.AnalogMonitorControl, this);

            _maxLabel = FindViewById<Android.Widget.TextView>(Resource.Id.MaxValue);
            _minLabel = FindViewById<Android.Widget.TextView>(Resource.Id.MinValue);
            _slider = FindViewById<CustomProgressBar>(Resource.Id.ChannelMonitorSlider);
        }

        public void Update(int min, int current, int max)
        {
            // Posting lets callers off the UI thread update the views, and min, current and max
            // are captured for the later run.
            Application.SynchronizationContext.Post( _ =>
            {
                _maxLabel.Text = string.Format("{0}", max);
                _minLabel.Text = string.Format("{0}", min);
                _slider.Progress = current;
            }, null);
        }

        public void SetComplete(bool complete)
        {
            // Skips repainting when the state has not changed.
            if (complete == _isComplete) return;
            _slider.SetTrackColor(complete ? "#47CA06" : "#CDCDCD");
            _isComplete = complete;
        }

        private void SetupChannel()
        {
            _slider.MinPosition = 0;
            _slider.MaxPosition = 16000;
        }
    }
}
