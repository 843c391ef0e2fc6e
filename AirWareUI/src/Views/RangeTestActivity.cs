/*
 * Runs a range test screen that shows link quality values and lets a hardware button switch
 * reduced-power mode. Button B events from Globals.cpEvents call ReducePower when the position is
 * 1 and RaisePower otherwise. Reduced power sends SetRangeTest(1) and repeats it every four
 * seconds from a timer. RaisePower stops the timer and sends SetRangeTest(0). Telemetry handlers
 * are attached in OnStart and detached in OnStop, and OnStop also calls RaisePower, ending any
 * reduced-power timer.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.ChannelProcessor.Telemetry;
using AirWare.UI.Util;
using AirWare.UI.BaseClass;
using System.ComponentModel;
using AirWare.ChannelProcessor.Protocol.RawTelemetry;
using Shared.Events;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Timer = System.Timers.Timer;

namespace AirWare.UI.Views
{
	[Activity(Exported = false,
		ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape,
		Label = "RangeTestActivity")]
	public partial class RangeTestActivity : AirWareActivity
	{
		private TextView _currentPowerTextView;
		/// <summary>
		/// Button positions reported in button events: ButtonDown (1) reduces power, and any other
		/// position raises it.
		/// </summary>
		private const int ButtonUp = 0;
		private const int ButtonDown = 1;
		private TextView _Avalue;
		private TextView _BValue;
		private TextView _LValue;
		private TextView _Rvalue;
		private TextView _FValue;
		private TextView _F1Value;
		private TextView _HValue;
		private LinearLayout _flightLogData;
		/// <summary>
		/// Sampled once in InitializeControls from OnCreate. OnStart attaches the QoS handler only
		/// when it was true.
		/// </summary>
		private bool _isRecievingTelemetryData;
		/// <summary>
		/// True while a UI update is queued and not yet run.
		/// </summary>
		private bool isInEvent = false;
		private static double _fourSecondTimeout = 4000;
		private IDisposable _buttonSubscription;  // Reactive subscription

		/// <summary>
		/// Static, so one timer is shared by every instance of this activity; null means reduced
		/// power is not active.
		/// </summary>
		private static Timer _timer = null;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			if (!Globals.IsSplashStarted) return;
			SetContentView(Resource.Layout.RangeTest);
			FindControls();
			InitializeControls();
			_currentPowerTextView = FindViewById<TextView>(Resource.Id.CurrentPowerLevel);
		}

		private void FindControls()
		{
			_Avalue = FindViewById<TextView>(Resource.Id.AValue);
			_BValue = FindViewById<TextView>(Resource.Id.BValue);
			_LValue = FindViewById<TextView>(Resource.Id.LValue);
			_Rvalue = FindViewById<TextView>( Resource.Id.RValue);
			_FValue = FindViewById<TextView>( Resource.Id.FValue);
			_F1Value = FindViewById<TextView>( Resource.Id.F1Value);
			_HValue = FindViewById<TextView>( Resource.Id.HValue);
			_flightLogData = FindViewById<LinearLayout>(Resource.Id.flightLogData);
			_flightLogData.Visibility = ViewStates.Gone;
		}

		private void ListenForBindButton()
		{
			// Disposes any earlier subscription first, so repeated OnStart calls do not stack
			// button handlers.
			_buttonSubscription?.Dispose();
			_buttonSubscription = Globals.cpEvents.GetButonEventObservable()
				.Where(args => (args.Button == IXInterface.Constants.DEVID.DEV_BTN_B)).Subscribe(buttonClickEvent =>
			{
				if (buttonClickEvent.Position == ButtonDown) ReducePower();
				else RaisePower();
			});
		}

		/// <summary>
		/// One update at a time is posted to the UI thread; packets that come while it waits are
		/// dropped.
		/// </summary>
		private void RangeTestActivity_QosPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (isInEvent)
				return;
			isInEvent = true;
			// The QoS packet arrives as the event sender. The flag is cleared on the UI thread
			// just before the update runs, which lets the next packet queue another update.
			var packet = (QosPacket)sender;
			RunOnUiThread(() =>
			{
				isInEvent = false;
				UpdateUiValues(packet);
			});
		}

		private void UpdateUiValues(QosPacket packet)
		{
			if (packet.IsValidA) _Avalue.Text = packet.A.ToString();
			else _Avalue.Text = "---";
			if (packet.IsValidB) _BValue.Text = packet.B.ToString();
			else _BValue.Text = "---";
			if (packet.IsValidL) _LValue.Text = packet.L.ToString();
			else _LValue.Text = "---";
			if (packet.IsValidR) _Rvalue.Text = packet.R.ToString();
			else _Rvalue.Text = "---";
			if (packet.IsValidFrame) _F1Value.Text = packet.F.ToString();
			else _F1Value.Text = "---";
			if (packet.IsValidHold) _HValue.Text = packet.H.ToString();
			else _HValue.Text = "---";
			// The F field shows the handler's signal strength percentage rather than packet data,
			// e.g. 87 becomes "87 %".
			_FValue.Text = TelemetryHandler.GetInstance().Get_Signal_Strength_Percentage().ToString() + " %";
		}

		private void ReducePower()
		{
			StartTimer();
			// Sends the reduced-power command at once, and the timer repeats it. A second press
			// while already reduced resends the command, but StartTimer returns early, keeping a
			// single timer.
			Globals.ixCp.SetRangeTest((byte)1);
			UpdateCurrentPowerText(Resources.GetString(Resource.String.AirWare_15714_11338));
		}

		private void RaisePower()
		{
			// StopTimer sends SetRangeTest(0) only when a timer was running, so raising power when
			// not reduced changes just the text.
			StopTimer();
			UpdateCurrentPowerText(Resources.GetString(Resource.String.AirWare_15715_11340));
		}

		private void UpdateCurrentPowerText(string val)
		{
			RunOnUiThread(() => _currentPowerTextView.Text = val);
		}

		private void InitializeControls()
		{
			_isRecievingTelemetryData = Globals.ixCp.IsRecievingTelemetryData();
			if (!_isRecievingTelemetryData)
			{
				_flightLogData.Visibility = ViewStates.Visible;
				// With no telemetry coming in, the fields start as "---" with a no-telemetry
				// message; the layout is made visible in both branches.
				RunOnUiThread(() =>
				{
					_Avalue.Text = "---";
					_BValue.Text = "---";
					_LValue.Text = "---";
					_Rvalue.Text = "---";
					_FValue.Text = Resources.GetString(Resource.String.No_Telemetry);
					_HValue.Text = "---";
					_F1Value.Text = "---";
				});
			}
			else
			{
				_flightLogData.Visibility = ViewStates.Visible;
			}
		}

		protected override void OnStop()
		{
			base.OnStop();
			TelemetryPacketCollection.GetInstance().PropertyNotChanged -= RangeTestActivity_PropertyNotChanged;
			TelemetryHandler.GetInstance().QosPropertyChanged -= RangeTestActivity_QosPropertyChanged;
			_buttonSubscription?.Dispose();
			RaisePower();
		}

		protected override void OnStart()
		{
			base.OnStart();
			TelemetryPacketCollection.GetInstance().PropertyNotChanged -= RangeTestActivity_PropertyNotChanged; // Clear any previous event subscription to avoid duplicate entries.
			TelemetryPacketCollection.GetInstance().PropertyNotChanged += RangeTestActivity_PropertyNotChanged;
			if (_isRecievingTelemetryData)
			{
				TelemetryHandler.GetInstance().QosPropertyChanged -= RangeTestActivity_QosPropertyChanged;
				TelemetryHandler.GetInstance().QosPropertyChanged += RangeTestActivity_QosPropertyChanged;
			}
			ListenForBindButton();
		}

		/// <summary>
		/// Handles PropertyNotChanged from the packet collection by resetting every field to the
		/// same no-telemetry display used at startup.
		/// </summary>
		private void RangeTestActivity_PropertyNotChanged(object sender, PropertyChangedEventArgs e)
		{
			RunOnUiThread(() =>
			{
				_flightLogData.Visibility = ViewStates.Visible;
				_Avalue.Text = "---";
				_BValue.Text = "---";
				_LValue.Text = "---";
				_Rvalue.Text = "---";
				_FValue.Text = Resources.GetString(Resource.String.No_Telemetry);
				_HValue.Text = "---";
				_F1Value.Text = "---";
			});
		}

		private void StartTimer()
		{
			if (_timer != null) return;
			// AutoReset makes Elapsed fire every 4000 ms on a thread-pool thread, resending
			// SetRangeTest(1) until StopTimer runs.
			_timer = new Timer(_fourSecondTimeout) { AutoReset = true };
			_timer.Elapsed += (s, e) =>
			{
				Globals.ixCp.SetRangeTest((byte)1);
			};
			_timer.Start();
		}

		private void StopTimer()
		{
			if (_timer == null) return;
			_timer.Stop();
			// Clearing the field lets the next StartTimer create a new timer.
			_timer = null;
			Globals.ixCp.SetRangeTest((byte)0);
		}
	}
}
