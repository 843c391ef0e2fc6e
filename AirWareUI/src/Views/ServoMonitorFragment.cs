/*
 * Shows up to fourteen channel monitor bars fed with live servo values. OnCreateView finds the
 * controls and subscribes to runtime events. OnResume binds the controls, sizes the visible set
 * from the selected model and unpauses. OnPause only sets the pause flag, so events keep arriving
 * but are ignored. OnDestroy unbinds the controls and ends the subscription.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Views;
using AirWare.UI.Controls;
using AirWare.UI.BaseClass;
using ModelLib.GenericModel;
using Shared.Events;

namespace AirWare.UI.Views
{
	class ServoMonitorFragment : AirWareFragment
	{
		private ChannelMonitorControl[] _channelMonitors;
		private Model _selectedModel;
		private int channelMonitorCount;
		private IDisposable _servoMonitorSubscription;
		/// <summary>
		/// Starts true, so events that arrive between OnCreateView and the first OnResume are
		/// ignored.
		/// </summary>
		private bool _isPaused = true;
		private bool _updateActive = false;

		public override void OnResume()
		{
			base.OnResume();
			BindChannelMonitors();
			updateChannelMonitors();
			ResetMonitors(channelMonitorCount);
			_isPaused = false;
		}

		private void updateChannelMonitors()
		{
			_selectedModel = GetModel();
			// The model's count is capped at the number of controls, e.g. 20 gives 14 and 6 gives
			// 6.
			channelMonitorCount = Convert.ToInt16(_selectedModel.MonitorChannelCount);
			channelMonitorCount = Math.Min(channelMonitorCount, _channelMonitors.Length);
		}

		private void ResetMonitors(int channelMonitorCount)
		{
			for (int i = 0; i < _channelMonitors.Length; i++)
			{
				// Controls whose index is below the count are shown and the rest are removed from
				// layout; the update loop skips hidden ones.
				_channelMonitors[i].Visibility = i < channelMonitorCount ? ViewStates.Visible : ViewStates.Gone;
			}
		}


		public override void OnDestroy()
		{
			base.OnDestroy();
			UnbindChannelMonitors();
			_servoMonitorSubscription?.Dispose();
		}

		public override void OnPause()
		{
			base.OnPause();
			_isPaused = true;
		}
		private void BindChannelMonitors()
		{
			foreach (var control in _channelMonitors)
			{
				control.BindToChannel();
			}
		}
		private void UnbindChannelMonitors()
		{
			if (_channelMonitors != null)
			{
				foreach (var control in _channelMonitors)
				{
					control.UnbindFromChannel();
				}
			}
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.ServoMonitorFragment, null);
			_channelMonitors = FindServoMonitorControls(view);
			SubscribeToServoValueObservable();
			UpdateBkgColorForTheme(view, Resource.Id.ServoMonFragmentLayout);

			return view;
		}

		private ChannelMonitorControl[] FindServoMonitorControls(View view)
		{
			return new int[]
				{
				   Resource.Id.Servo1,
				   Resource.Id.Servo2,
				   Resource.Id.Servo3,
				   Resource.Id.Servo4,
				   Resource.Id.Servo5,
				   Resource.Id.Servo6,
				   Resource.Id.Servo7,
				   Resource.Id.Servo8,
				   Resource.Id.Servo9,
				   Resource.Id.Servo10,
				   Resource.Id.Servo11,
				   Resource.Id.Servo12,
				   Resource.Id.Servo13,
				   Resource.Id.Servo14
				}.Select(view.FindViewById<ChannelMonitorControl>).ToArray();
		}

		private Model GetModel()
		{
			return Globals.GlobalModelCache.getSelectedModel();
		}

		private void SubscribeToServoValueObservable()
		{
			var events = Globals.cpEvents;
			if (events is null) return;
			var observable = events.GetRuntimeEventObservable();

			_servoMonitorSubscription?.Dispose();
			_servoMonitorSubscription = observable.Subscribe(evt =>
			{
				if (_isPaused) return;
				// Copies the servo values, so the posted UI callback reads a snapshot of this
				// event.
				var chData = new ushort[evt.ServoData.Length];
				for (int i = 0; i < evt.ServoData.Length; i++)
				{
					chData[i] = evt.ServoData[i];
				}

				// While a post is pending, later events are dropped; the flag is cleared on the UI
				// thread once the queued update has run.
				if (_updateActive) return;
				_updateActive = true;
				Android.App.Application.SynchronizationContext.Post(_ =>
				{
					foreach (var chart in _channelMonitors)
					{
						if (chart != null && (chart.Visibility == ViewStates.Visible))
						{
							// chData is indexed by each control's ChannelNumber, not by its
							// position in the array.
							chart.SetValue(chData[chart.ChannelNumber]);
						}
					}
					_updateActive = false;
				}, null);
			});
		}

	}
}
