/*
 * Presents one channel as a switch, its short channel name and a text that follows the switch
 * state. The channel number is read from the tr_channel attribute in the constructor.
 * OnFinishInflate then finds the child views, registers this control as the switch's
 * checked-change listener and fills in the channel name. Every switch change, whether from the
 * user or from the Checked setter, refreshes the type text and raises StateChanged with this
 * view's Id and the new state.
 */
using System;

using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Android.Views;

using AirWare.UI.Util;

using Button = Android.Widget.Button;

namespace AirWare.UI.Controls
{
	public class TrainerSwitchControl : LinearLayout, CompoundButton.IOnCheckedChangeListener
	{
		//
		// Member Variables
		//

		// Controls
		protected Switch _channelSwitch;
		protected TextView _channelNameText;
		protected TextView _channelTypeText;

		protected int _channelNumber; 


		//
		// Events
		//

		public event EventHandler<StateEventArgs> StateChanged;

		public class StateEventArgs : EventArgs
		{
			public int ViewId { get; set; }
			public bool IsChecked { get; set; }
		}

		//
		// Constructor(s)
		//

		public TrainerSwitchControl(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			InitializeViews(context);
			var styledAttrs = context.ObtainStyledAttributes(attrs, Resource.Styleable.TrainerSwitchControl);
			// -1 when the attribute is absent, which makes BindToChannel leave the name text as it
			// is.
			_channelNumber = styledAttrs.GetInt(Resource.Styleable.TrainerSwitchControl_tr_channel, -1);
			styledAttrs.Recycle();
		}

		//
		// Properties
		//

		public bool Checked
		{
			get { return _channelSwitch.Checked;  }
			// UpdateTypeText is also called here because the checked-change listener only fires
			// when the state actually changes, so setting the current value again still refreshes
			// the text.
			set { _channelSwitch.Checked = value; UpdateTypeText(); }
		}

		//
		// Methods
		//

		protected void UpdateTypeText()
		{
			if (_channelSwitch.Checked == true)
				_channelTypeText.Text = Resources.GetString(Resource.String.AirWare_23636_36105);
			else
				_channelTypeText.Text = Resources.GetString(Resource.String.AirWare_23635_36345);
		}

		public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
		{
			UpdateTypeText();
			this.StateChanged?.Invoke(this, new StateEventArgs() { ViewId = Id, IsChecked = isChecked});
		}

		void InitializeViews(Context context)
		{
			var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			inflater.Inflate(Resource.Layout.TrainerSwitchControl, this);
		}

		protected override void OnFinishInflate()
		{
			base.OnFinishInflate();
			FindControls();
			RegisterEventHandlers();
			BindToChannel();
		}

		void FindControls()
		{
			_channelSwitch = FindViewById<Switch>(Resource.Id.channelSwitch);
			_channelNameText = FindViewById<TextView>(Resource.Id.channelNameText);
			_channelTypeText = FindViewById<TextView>(Resource.Id.channelTypeText);
		}

		void RegisterEventHandlers()
		{
			_channelSwitch.SetOnCheckedChangeListener(this);
		}

		/// <summary>
		/// Any non-negative number is cast to byte, so only 0 to 255 selects a channel unchanged;
		/// 256, for example, becomes 0.
		/// </summary>
		public void BindToChannel()
		{
			if (_channelNumber < 0)
				return;

			var servo = ChannelUtils.GetServo((byte)_channelNumber);
			_channelNameText.Text = ChannelNameUtils.GetShortName(Resources, servo);
		}
	}
}
