using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// One row of the telemetry priority monitor: the device, its sensor name, how many packets
    /// it sent, its share of the rows shown and the time between its last two packets.
    /// </summary>
    public class PriorityMonitorLine : LinearLayout
    {
        private TextView _device;
        private TextView _sensor;
        private TextView _count;
        private TextView _percent;
        private TextView _timeDelta;

        public PriorityMonitorLine(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.PriorityMonitorLine, this);
            _device = FindViewById<TextView>(Resource.Id.PriorityMonitorDevice);
            _sensor = FindViewById<TextView>(Resource.Id.PriorityMonitorSensor);
            _count = FindViewById<TextView>(Resource.Id.PriorityMonitorCount);
            _percent = FindViewById<TextView>(Resource.Id.PriorityMonitorPercent);
            _timeDelta = FindViewById<TextView>(Resource.Id.PriorityMonitorTimeDelta);
        }

        public void UpdateUI(PriorityMonitorData data)
        {
            _device.Text = $"0x{data.Device:X2}";
            _sensor.Text = data.Sensor;
            _count.Text = data.Count.ToString();
            _percent.Text = $"{data.Percent} %";
            _timeDelta.Text = $"{data.TimeDelta} ms";
        }
    }
}
