/*
 * Abstract linear layout base for controls that show a horizontal channel monitor tied to their
 * channel number. The monitor is bound on initialize and resume and unbound on pause.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace AirWare.UI.Controls
{
    public abstract class ControlWithChannelMonitor : LinearLayout
    {

        private int _defId = Resource.Id.ChannelMonitorControl;
        private ChannelMonitorHorizontalControl _channelMonitor;

        /// <summary>
        /// Neither constructor initializes the view. A subclass calls InitializeView or
        /// InitializeChannelMonitorControl after inflating a layout that contains the monitor.
        /// </summary>
        protected ControlWithChannelMonitor(Context context, int channelNumber) : base(context)
        {
            ChannelNumber = channelNumber;
        }

        protected virtual void InitializeView(Context context)
        {
            InitializeChannelMonitorControl();
        }
        protected ControlWithChannelMonitor(Context context, IAttributeSet attrs, int channelNumber) : base(context, attrs)
        {
            ChannelNumber = channelNumber;
        }

        protected int ChannelNumber { get; set; }

        /// <summary>
        /// A resourceId of -1 selects the default monitor ID. If no view is found, the bind call
        /// throws.
        /// </summary>
        protected void InitializeChannelMonitorControl(int resourceId = -1)
        {
            if (resourceId == -1)
                resourceId = _defId;
            _channelMonitor = FindViewById<ChannelMonitorHorizontalControl>(resourceId);
            _channelMonitor.BindToChannel(ChannelNumber);
        }

        public virtual void Destroy()
        {
        }

        public virtual void Pause()
        {
            // The null-conditional calls make Pause and Resume do nothing before the monitor has
            // been found.
            _channelMonitor?.UnbindFromChannel();
        }

        public virtual void Resume()
        {
            _channelMonitor?.BindToChannel(ChannelNumber);
        }
    }
}
