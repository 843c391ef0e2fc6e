/*
 * Shows a rolling vario graph, the current altitude and an optional vario tone for the selected
 * model's vario sensor. OnCreateView reads the sensor's thresholds, triggering switch and active
 * positions. OnStart then reads graph width and delay, sets up the graph, picks the sampling
 * interval and, when a switch is configured, starts tracking it. Three System.Timers timers run on
 * thread-pool threads: the vario timer prepends samples to YPoints and hands them to the graph,
 * the sound timer compares the newest sample with the thresholds to play tones, and the UI timer
 * posts altitude updates to the main thread. OnCreate must create the timers before the lifecycle
 * methods that start or stop them.
 */
using Android.OS;
using Android.Widget;
using System;
using System.Collections.Generic;
using Android.Views;
using System.Threading;
using AirWare.UI.Util;
using AirWare.UI.Controls;
using System.Linq;
using Shared.Events;
using Shared;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;
using ModelLib.GenericModel;

namespace AirWare.UI.Views.Telemetry.Dashboard
{

	internal class TelemetryVarioGraphFragment : TelemetryBaseFragment
	{

		private TelemetryVarioGraph _telemetryVarioGraph;
		private TextView _altitudeValue;
		private TextView _graphDelayLabel;
		private TextView _graphWidthLabel;
		private TextView _soundSwitchLabel;
		private Button _resetButton;
		private Int32 _graphWidth = 1;
		private Int32 _graphDelay = 1;
		DateTime Last_Packet_Processed = DateTime.Now;
		/// <summary>
		/// Vario samples with the newest at index 0. The vario timer writes them, the sound timer
		/// reads them and OnResume clears them; MakePoints keeps the count near 500.
		/// </summary>
		private List<Single> YPoints = new List<Single>();
		/// <summary>
		/// Whether the tone may sound; set in OnStart from the switch state and then updated by
		/// switch events.
		/// </summary>
		private Boolean _playVario = false;
		private TelemetryAttributes oTelemetryAttributes = TelemetryAttributes.GetInstance();
		private TelemetryHandler oTelemetryHandler = TelemetryHandler.GetInstance();
		/// <summary>
		/// Index derived in OnStart from _graphDelay; 1 to 6 select a sampling interval and a
		/// Get_Vario slot, and anything else falls back to 250 ms and slot 0.
		/// </summary>
		private int _graphDelayAbsolute;
		private bool SinkValueNoData = true;
		private bool RiseValueNoData = true;
		/// <summary>
		/// Switch positions that enable the tone, copied from the vario configuration in
		/// OnCreateView.
		/// </summary>
		private int[] _switch;
		private IXInterface.Constants.DEVID Varioswitch;
		/// <summary>
		/// Thresholds in tenths of a metre (feet converted to metres, times 10, truncated),
		/// matching the units ConvertToProperUnits gives the samples.
		/// </summary>
		private float SinkValue = 0;
		private float RiseValue = 0;
		private System.Timers.Timer timerSound;
		private System.Timers.Timer timerVario;
		private System.Timers.Timer timerUI;
		private IDisposable _SwitchSubscription;

		#region Timer Stuff

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// All three timers start disabled at 250 ms; OnStart and OnResume set their real
			// intervals and enable them.
			timerSound = new System.Timers.Timer();
			timerSound.Interval = 250;
			timerSound.Enabled = false;
			timerSound.Elapsed += new System.Timers.ElapsedEventHandler(TimerSound_Elapsed);

			timerVario = new System.Timers.Timer();
			timerVario.Interval = 250;
			timerVario.Enabled = false;
			timerVario.Elapsed += new System.Timers.ElapsedEventHandler(TimerVario_Elapsed);

			timerUI = new System.Timers.Timer();
			timerUI.Interval = 250;
			timerUI.Enabled = false;
			timerUI.Elapsed += new System.Timers.ElapsedEventHandler(TimerUI_Elapsed);
		}

		private void TimerUI_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			UpdateUI();
		}

		public override void OnDestroy()
		{
			base.OnDestroy();
			// Detaching each handler before disabling stops further ticks from calling into this
			// fragment.
			if (timerUI != null)
			{
				timerUI.Elapsed -= TimerUI_Elapsed;
				timerUI.Enabled = false;
				timerUI = null;
			}

			if (timerVario != null)
			{
				SollazaLogger.WriteLine("Stopping My Timer");
				timerVario.Elapsed -= TimerVario_Elapsed;
				timerVario.Enabled = false;
				timerVario = null;
			}

			if (timerSound != null)
			{
				timerSound.Elapsed -= TimerSound_Elapsed;
				timerSound.Enabled = false;
				timerSound = null;
			}

		}

		private void TimerVario_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Samples are taken only while telemetry is being received, so the graph stops
			// advancing when none arrives.
			var recieving = Globals.ixCp.IsRecievingTelemetryData();

			if (recieving == true)
			{
				try
				{
					MakePoints();
					_telemetryVarioGraph.CopyMyPoints(YPoints);
					// Redraw is requested only while the menu is visible; PostInvalidate is used
					// because this runs on a timer thread.
					if (IsMenuVisible)
					{
						_telemetryVarioGraph.PostInvalidate();
					}
				}
				catch (Exception) { }

			}
		}

		private void TimerSound_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			try
			{
				var recieving = Globals.ixCp.IsRecievingTelemetryData();
				if (((_playVario == true) && (YPoints.Count > 0)) && (recieving == true))
				{
					// Uses the newest sample. Example: with RiseValue 5 and pVal 25, (25 - 5) / 2
					// = 10 goes to PlayTone and the method returns, so the sink check is skipped.
					float pVal = ConvertToProperUnits(YPoints[0]);
					if (!RiseValueNoData)
					{
						if (Convert.ToDouble(pVal) > Convert.ToDouble(RiseValue))
						{
							var frequency2 = pVal - RiseValue;
							// Math.Round without a mode rounds halves to even, so a difference of
							// 5 gives 2.5 and then 2.
							var frequency3 = (int)Math.Round((double)(frequency2 / 2), 0);
							Globals.VarioPlayer.PlayTone(frequency3, 1);
							return;
						}
					}

					// The sink tone gets the raw difference, always negative here: with SinkValue
					// -10 and pVal -30, PlayTone receives -20.
					if (!SinkValueNoData && (Convert.ToDouble(pVal) < Convert.ToDouble(SinkValue)))
					{
						Globals.VarioPlayer.PlayTone((int)(pVal - SinkValue), 1);
					}
				}
			}
			catch (Exception) { }


		}

		///<summary>
		///Start MyTimers
		///Duration in milliseconds
		///</summary>

		private void StartMyTimer(int duration)
		{
			// Restarts only when stopped or when the interval changes, so repeated OnStart calls
			// with the same delay keep the running schedule.
			if ((timerVario.Enabled == false) || (timerVario.Interval != duration))
			{
				timerVario.Enabled = false;
				timerVario.Interval = duration;
				timerVario.Enabled = true;
			}

		}

		private void StartSoundTimer(int duration)
		{
			// If already running, the timer keeps its current interval and the argument is
			// ignored.
			if ((timerSound.Enabled == false))
			{
				timerSound.Interval = duration;
				timerSound.Enabled = true;
			}

		}

		private void StartMyTimerUI(int duration)
		{
			// Disabling first restarts the countdown with the new interval.
			timerUI.Enabled = false;
			timerUI.Interval = duration;
			timerUI.Enabled = true;
		}

		private void localresume()
		{
			// The graph restarts from an empty history on resume, and the altitude label is then
			// refreshed every 2 seconds.
			YPoints.Clear();
			StartMyTimerUI(2000);
		}

		private void localpause()
		{
			// Only the UI timer stops on pause; the vario and sound timers keep running until
			// OnStop.
			if (timerUI.Enabled == true)
			{
				timerUI.Stop();
			}

		}

		#endregion

		public override void OnResume()
		{
			base.OnResume();
			localresume();
		}

		public override void OnPause()
		{
			base.OnPause();
			localpause();
		}

		public override void OnStart()
		{
			base.OnStart();
			Boolean SubscribeToSwitch = false;
			// The reader resets both values to 0 first, so without a vario sensor or width key the
			// graph gets width 0 and delay 0.
			GetVarioConfigurationGraphWidthAndDelay(ref _graphWidth, ref _graphDelay);
			_telemetryVarioGraph.SetGraphWidth(_graphWidth, _graphDelay, oTelemetryHandler.Unit_System);
			_graphDelayAbsolute = _graphDelay;

			// Maps the configured delay code to an index into the interval table below: 16 (1/4)
			// to 1, 8 (1/2) to 2, 1 to 3, 32 (1.5) to 4, 2 to 5, 3 to 6, 4 to 7. Other codes, 0
			// included, pass through unchanged.
			if (_graphDelayAbsolute == 1)
			{
				_graphDelayAbsolute = 3;
			}
			else if (_graphDelayAbsolute == 2)
			{
				_graphDelayAbsolute = 5;
			}
			else if (_graphDelayAbsolute == 3)
			{
				_graphDelayAbsolute = 6;
			}
			else if (_graphDelayAbsolute == 4)
			{
				_graphDelayAbsolute = 7;
			}
			else if (_graphDelayAbsolute == 16)
			{
				_graphDelayAbsolute = 1;
			}
			else if (_graphDelayAbsolute == 8)
			{
				_graphDelayAbsolute = 2;
			}
			else if (_graphDelayAbsolute == 32)
			{
				_graphDelayAbsolute = 4;
			}

			String varioLabel = Resources.GetString(Resource.String.AirWare_14413_9555);
			String varioSwitchName = SwitchNameUtils.GetFullName(Resources, Varioswitch, Util.ScreenName.TelemetryVarioSensor);
			_soundSwitchLabel.Text = varioLabel + ": " + varioSwitchName;
			// Subscribe to switch button changes
			if (Varioswitch == IXInterface.Constants.DEVID.SM)
			{
				// For SM there is no event subscription: the tone is on whenever any active
				// position is configured, and only the sound timer is started.
				SubscribeToSwitch = true;
				_SwitchSubscription?.Dispose();
				_playVario = _switch.Length > 0 ? true : false;

			}
			else if (Varioswitch != IXInterface.Constants.DEVID.NONE)
			{
				SubscribeToSwitch = true;
				var eventSource = Globals.cpEvents.GetButonEventObservable();
				_SwitchSubscription?.Dispose();
				// Events for other switches are ignored; the subscription lasts until OnStop or
				// the next OnStart disposes it.
				_SwitchSubscription = eventSource.Subscribe(varioSwitch =>
				{
					if (varioSwitch.Button == Varioswitch)
					{
						if (_switch.Contains(varioSwitch.Position))
							_playVario = true;
						else
							_playVario = false;
					}
				});

				// Reads the switch's current position so the tone state is set before any event
				// arrives.
				ushort pos = Globals.ixCp.GetDevicePosition(Varioswitch);
				if (_switch.Contains(pos))
				{
					_playVario = true;
				}
				else
				{
					_playVario = false;
				}
			}

			// With DEVID.NONE no sound timer starts, so no tone plays.
			if (SubscribeToSwitch == true)
			{
				StartSoundTimer(250);
			}

			string text = Resources.GetString(Resource.String.AirWare_33046_105704);
			String delayValue = "";
			// Example: code 16 became index 1, giving a 250 ms sampling interval and the label
			// 1/4; indexes 0 and 7 land in the default, also 250 ms.
			switch (_graphDelayAbsolute)
			{
				case 1:
					StartMyTimer(250);
					delayValue = "1/4";
					break;
				case 2:
					StartMyTimer(500);
					delayValue = "1/2";
					break;
				case 3:
					StartMyTimer(1000);
					delayValue = "1";
					break;
				case 4:
					StartMyTimer(1500);
					delayValue = "1.5";
					break;
				case 5:
					StartMyTimer(2000);
					delayValue = "2";
					break;
				case 6:
					StartMyTimer(3000);
					delayValue = "3";
					break;
				default:
					StartMyTimer(250);
					delayValue = "1/4";
					break;
			}
			_graphDelayLabel.Text = delayValue + " " + text;
			_graphWidthLabel.Text = String.Format("{0} {1}", _graphWidth, text);
		}

		///<summary>
		///Make Points
		///</summary>

		private void MakePoints()
		{
			if (_graphDelayAbsolute >= 1 && _graphDelayAbsolute <= 6)
			{
				// Index 1 to 6 reads Get_Vario slot 0 to 5, so the slot follows the selected
				// interval.
				YPoints.Insert(0, (float)oTelemetryHandler.Get_Vario(_graphDelayAbsolute - 1));
			}
			else
			{
				YPoints.Insert(0, (float)oTelemetryHandler.Get_Vario(0));
			}

			// Past 500 entries the five oldest are dropped at once, so the count cycles between
			// 496 and 501.
			if (YPoints.Count > 500)
			{
				YPoints.RemoveAt(YPoints.Count - 1);
				YPoints.RemoveAt(YPoints.Count - 1);
				YPoints.RemoveAt(YPoints.Count - 1);
				YPoints.RemoveAt(YPoints.Count - 1);
				YPoints.RemoveAt(YPoints.Count - 1);
			}

		}

		private float ConvertToProperUnits(Single val)
		{
			// Unit systems below 2 treat the sample as feet and convert it to metres; others use
			// it as is. Both scale by 10 to match the thresholds.
			if (oTelemetryHandler.Unit_System < 2)
			{
				return (float)UnitConversion.FeetsToMeter((Double)val) * 10;
			}
			return val * 10;
		}


		// Update UI

		private void UpdateUI()
		{
			// Skipped entirely while hidden; otherwise the label update is posted to the
			// application's main synchronization context, since this runs on a timer thread.
			if (!IsMenuVisible)
			{
				return;
			}

			Android.App.Application.SynchronizationContext.Post(_ =>
			{
				try
				{
					Object altitude = oTelemetryAttributes.GetValueByEnum(TeleAttributes.ALT).Value;
					string label = ConfigureFragmentHelper.GetUnitLabel(UnitType.ALTITUDE);
					// A null altitude shows dashes; a value prints with one decimal, e.g. 123.456
					// as 123.5, followed by the unit label.
					if (altitude != null)
					{
						var value = Convert.ToDouble(altitude);
						_altitudeValue.Text = String.Format("{0:F1} ", value) + label;
					}
					else
					{
						_altitudeValue.Text = "--- " + label;
					}
				}
				catch (Exception) { }
			}, null);

		}
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.TelemetryVarioSensor, (ViewGroup)null);
			InitializeViews(view);
			// Must run before OnStart, which reads _switch and Varioswitch set here.
			GetVarioSwitchActivePosition();

			UpdateBkgColorForTheme(view, Resource.Id.VarioRootLayout);

			_resetButton.Click += OnResetButtonClickEvent;

			return view;

		}

		private void InitializeViews(View view)
		{
			_telemetryVarioGraph = view.FindViewById<TelemetryVarioGraph>(Resource.Id.telemetryVarioSensorGraph);
			_altitudeValue = view.FindViewById<TextView>(Resource.Id.Label1);
			_graphDelayLabel = view.FindViewById<TextView>(Resource.Id.graphDelayLabel);
			_graphWidthLabel = view.FindViewById<TextView>(Resource.Id.graphWidthLabel);
			_telemetryVarioGraph.SetGraphWidth(_graphWidth, _graphDelay, oTelemetryHandler.Unit_System);
			_resetButton = view.FindViewById<Button>(Resource.Id.resetButton);
			_soundSwitchLabel = view.FindViewById<TextView>(Resource.Id.soundSwitchLabel);
		}

		private void OnResetButtonClickEvent(object sender, EventArgs e)
		{
			TelemetryHandler.GetInstance().CaptureBaseAltitude();
		}

		/// <summary>
		/// Reads the graph width and delay from configuration.
		/// </summary>
		private void GetVarioConfigurationGraphWidthAndDelay(ref Int32 pGraphWidth, ref Int32 pGraphDelay)
		{
			pGraphWidth = 0;
			pGraphDelay = 0;

			Model model = Globals.GlobalModelCache.getSelectedModel();
			int telemetryConfigCount = model.telemetryConfiguration.SensorConfigurations.Length;

			for (int i = 0; i < telemetryConfigCount; i++)
			{
				if (model.telemetryConfiguration.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.VARIO)
				{
					object obj = model.telemetryConfiguration.SensorConfigurations[i].Configuration;
					VarioSensorConfiguration vso = (VarioSensorConfiguration)obj;
					// Sink and lift thresholds are read again here with the same conversion as in
					// GetVarioSwitchActivePosition.
					SinkValue = (int)(UnitConversion.FeetsToMeter(vso.SinkReport) * 10);
					RiseValue = (int)(UnitConversion.FeetsToMeter(vso.LiftReport) * 10);
					SinkValueNoData = Utils.IsNoData(vso.SinkReport);
					RiseValueNoData = Utils.IsNoData(vso.LiftReport);
					// Width and delay are parsed only when the width key exists; otherwise both
					// stay 0.
					if (vso.GraphWidth.Key != null)
					{

						// Only the first space-separated token is used; Inhibit becomes 0, and a
						// token that does not parse also yields 0.
						String[] split1 = vso.GraphWidth.Key.Split(' ');
						if (split1[0] == "Inhibit")
						{
							split1[0] = "0";
						}
						try
						{
							pGraphWidth = Convert.ToInt16(split1[0]);
						}
						catch (System.Exception)
						{
							pGraphWidth = 0;
						}

						// Fractional delays become integer codes that OnStart maps back to
						// indexes: 1/4 to 16, 1/2 to 8, 1.5 to 32, Inhibit to 0.
						String[] units = vso.ReportDelay.Key.Split(' ');
						if (units[0] == "1/4")
						{
							units[0] = "16";
						}
						else if (units[0] == "1/2")
						{
							units[0] = "8";
						}
						else if (units[0] == "Inhibit")
						{
							units[0] = "0";
						}
						else if (units[0] == "1.5")
						{
							units[0] = "32";
						}
						try
						{
							pGraphDelay = Convert.ToInt16(units[0]);
						}
						catch (System.Exception)
						{
							pGraphDelay = 0;
						}
					}

					// Stops at the first vario sensor.
					return;
				}
			}
		}

		private void GetVarioSwitchActivePosition()
		{
			Model model = Globals.GlobalModelCache.getSelectedModel();

			TelemetrySensorConfiguration[] configurations = model.telemetryConfiguration.SensorConfigurations;
			// This loop does not stop early, so with several vario sensors the last one's settings
			// remain.
			foreach (TelemetrySensorConfiguration config in configurations)
			{
				if (config.SensorType == TelemetrySensor.SensorType.VARIO)
				{
					var configuration = (VarioSensorConfiguration)config.Configuration;
					SinkValue = (int)(UnitConversion.FeetsToMeter(configuration.SinkReport) * 10);
					RiseValue = (int)(UnitConversion.FeetsToMeter(configuration.LiftReport) * 10);
					SinkValueNoData = Utils.IsNoData(configuration.SinkReport);
					RiseValueNoData = Utils.IsNoData(configuration.LiftReport);
					_switch = configuration.SwitchActivePositions;
					Varioswitch = configuration.TriggeringSwitch;
				}
			}
		}

		public override void OnStop()
		{
			base.OnStop();
			_SwitchSubscription?.Dispose();
			// Disposing the subscription stops switch events from changing _playVario. All three
			// timers stop here; OnResume restarts only the UI timer, and OnStart restarts the
			// others.
			if (timerUI.Enabled == true)
			{
				timerUI.Stop();
			}
			timerVario.Stop();
			timerSound.Stop();
		}
	}

}
