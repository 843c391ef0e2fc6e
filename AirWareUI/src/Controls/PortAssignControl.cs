using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using AirWare.UI.Util;
using IXInterface.Model;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// Assigns a receiver port (a servo output) the channel it puts out. The spinner lists the
    /// channels by name with their v-source as value; picking one swaps v-source and name with the
    /// port that put it out so far, so every channel stays on exactly one port; every port on the
    /// screen then shows its channel anew.
    /// </summary>
    internal class PortAssignControl : LinearLayout
    {
        private static event Action PortsSwapped;

        private readonly int _port;
        private readonly int _portCount;
        private AirWareSpinner _spinner;
        private bool _updateInProgress;

        public PortAssignControl(Context context, string label, int channel) : base(context)
        {
            _port = channel;
            var model = Globals.GlobalModelCache.getSelectedModel();
            _portCount = Math.Min(Convert.ToInt32(model.MonitorChannelCount), Globals.CPCache.NumServos);

            var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.PortAssignControl, this);
            FindViewById<TextView>(Resource.Id.portName).Text = label;
            _spinner = FindViewById<AirWareSpinner>(Resource.Id.portSpinner);
            _spinner.Title = label;
            LoadOptions();
            _spinner.ItemSelected += (sender, args) => HandleSelectionChanged(args.Value);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            PortsSwapped += LoadOptions;
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            PortsSwapped -= LoadOptions;
        }

        private void LoadOptions()
        {
            _updateInProgress = true;
            var options = new Dictionary<string, int>();
            for (int i = 0; i < _portCount; i++)
            {
                IServo servo = ChannelUtils.GetServo((byte)i);
                var name = ChannelNameUtils.GetFullName(Resources, servo);
                // Two channels with one name are told apart by their port number.
                options[options.ContainsKey(name) ? $"{name} ({i + 1})" : name] = (int)servo.VSource;
            }
            _spinner.SetOptions(options, false);
            _spinner.SetSelectedItem((int)ChannelUtils.GetServo((byte)_port).VSource, false);
            _updateInProgress = false;
        }

        private void HandleSelectionChanged(int vSource)
        {
            if (_updateInProgress)
                return;

            IServo servo = ChannelUtils.GetServo((byte)_port);
            for (int i = 0; i < _portCount; i++)
            {
                IServo other = ChannelUtils.GetServo((byte)i);
                if (i != _port && (int)other.VSource == vSource)
                {
                    (other.VSource, servo.VSource) = (servo.VSource, other.VSource);
                    (other.Name, servo.Name) = (servo.Name, other.Name);
                    ChannelUtils.SaveServo(other, i);
                    ChannelUtils.SaveServo(servo, _port);
                    PortsSwapped?.Invoke();
                    break;
                }
            }
        }
    }
}
