/*
 * Lets the user edit four binding-related voice alerts of the selected model. Each alert is a
 * fixed slot in model.AudioEvent.BindingAlerts: 0 binding, 1 bind type, 2 telemetry, 3 binding
 * failed. Each slot has a switch and a ReportVoiceAlertControl. Switch handlers write the enable
 * flags straight into the model, while report type and text are copied back only in SaveReportData
 * on each OnResume. The shared volume comes back from VolumeActivity through OnActivityResult,
 * which Android runs before OnResume, so a picked volume is written to all four alerts by the
 * following SaveReportData.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using ModelLib.Audio_Events;
using System;

namespace AirWare.UI.Views.Audio_Events
{
	[Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
	public class AudioEventBindingAlertsActivity : AirWareActivity
	{
		/// <summary>
		/// -1 means no volume is known yet. The first SaveReportData fills it from alert 0; after
		/// that it holds the latest value returned by VolumeActivity.
		/// </summary>
		private double volume = -1;

		private Switch _tsrSwitchBinding;
		private Switch _tsrSwitchBindType;
		private Switch _tsrSwitchTelemetry;
		private Switch _tsrSwitchBindingFailed;

		private ReportVoiceAlertControl _rvaAlertControlBinding;
		private ReportVoiceAlertControl _rvaAlertControlBindType;
		private ReportVoiceAlertControl _rvaAlertControlTelemetry;
		private ReportVoiceAlertControl _rvaAlertControlBindingFailed;

		private ImageButton SoundButton;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Returns before the layout or any control is set up.
			if (!Globals.IsSplashStarted)
			{
				return;
			}

			SetContentView(Resource.Layout.AudioEventBindingAlertsActivity);
			var model = Globals.GlobalModelCache.getSelectedModel();
			// Runs before FindControl and LoadReportData, so the model's events are initialized
			// before the controls read them.
			model.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);
			FindControl();
			// Handlers are attached before LoadReportData sets each switch's Checked. A load that
			// changes a switch's state re-runs its handler, which writes the same flags back to
			// the model and the control.
			ToggleHandler();
			LoadReportData();
			HandleClickEvent();

			// On first use the list is empty, so the LoadReportData call above did nothing. Four
			// default alerts, one per slot, are added, loaded into the controls, and then all four
			// controls are disabled.
			if (model.AudioEvent.BindingAlerts.Count == 0)
			{
				model.AudioEvent.BindingAlerts.Add(new BindingAlert());
				model.AudioEvent.BindingAlerts.Add(new BindingAlert());
				model.AudioEvent.BindingAlerts.Add(new BindingAlert());
				model.AudioEvent.BindingAlerts.Add(new BindingAlert());
				LoadReportData();

				_rvaAlertControlBinding.IsEnabled = false;
				_rvaAlertControlBindType.IsEnabled = false;
				_rvaAlertControlTelemetry.IsEnabled = false;
				_rvaAlertControlBindingFailed.IsEnabled = false;

			}
		}

		protected override void OnResume()
		{
			base.OnResume();
			// Also runs right after OnCreate. Control values are copied into the model on every
			// resume, including the return from VolumeActivity.
			SaveReportData();
			
			Shared.StorageModels.VolumeStorageModel obj = Utils.GetVolumeModel();
			if (obj != null && SoundButton!=null)
			{
				// The sound button is shown only when the volume model's AnalogId is 0. If no
				// volume model exists, its visibility is left unchanged.
				SoundButton.Visibility = obj.AnalogId == 0 ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
			}
		}

		private void FindControl()
		{
			_rvaAlertControlBinding = (ReportVoiceAlertControl)this.FindViewById(Resource.Id.rvaAlertControlBinding);
			_rvaAlertControlBindType = (ReportVoiceAlertControl)this.FindViewById(Resource.Id.rvaAlertControlBindType);
			_rvaAlertControlTelemetry = (ReportVoiceAlertControl)this.FindViewById(Resource.Id.rvaAlertControlTelemetry);
			_rvaAlertControlBindingFailed = (ReportVoiceAlertControl)this.FindViewById(Resource.Id.rvaAlertControlBindingFailed);
			_tsrSwitchBinding = FindViewById<Switch>(Resource.Id.DisplayEnabledSwitchBinding);
			_tsrSwitchBindType = FindViewById<Switch>(Resource.Id.DisplayEnabledSwitchBindType);
			_tsrSwitchTelemetry = FindViewById<Switch>(Resource.Id.DisplayEnabledSwitchTelemetry);
			_tsrSwitchBindingFailed = FindViewById<Switch>(Resource.Id.DisplayEnabledSwitchBindFailed);
			SoundButton = FindViewById<ImageButton>(Resource.Id.SoundButton);
			// Starts visible; OnResume may hide it.
			SoundButton.Visibility = Android.Views.ViewStates.Visible;
		}

		/// <summary>
		/// Each handler sets both SwitchIsEnable and IsEnable of its fixed slot to the switch state
		/// and enables or disables the matching control to match. Slots 0 to 3 must exist when a
		/// switch changes.
		/// </summary>
		private void ToggleHandler()
		{
			_tsrSwitchBinding.CheckedChange += (senderSwitch, switchArgs) =>
			{
				var model = Globals.GlobalModelCache.getSelectedModel();

				if (switchArgs.IsChecked)
				{
					_rvaAlertControlBinding.IsEnabled = true;
					model.AudioEvent.BindingAlerts[0].SwitchIsEnable = true;
					model.AudioEvent.BindingAlerts[0].IsEnable = true;
				}
				else
				{
					_rvaAlertControlBinding.IsEnabled = false;
					model.AudioEvent.BindingAlerts[0].SwitchIsEnable = false;
					model.AudioEvent.BindingAlerts[0].IsEnable = false;
				}
			};

			_tsrSwitchBindType.CheckedChange += (senderSwitch, switchArgs) =>
			{
				var model = Globals.GlobalModelCache.getSelectedModel();

				if (switchArgs.IsChecked)
				{
					_rvaAlertControlBindType.IsEnabled = true;
					model.AudioEvent.BindingAlerts[1].SwitchIsEnable = true;
					model.AudioEvent.BindingAlerts[1].IsEnable = true;
				}
				else
				{
					_rvaAlertControlBindType.IsEnabled = false;
					model.AudioEvent.BindingAlerts[1].SwitchIsEnable = false;
					model.AudioEvent.BindingAlerts[1].IsEnable = false;
				}
			};

			_tsrSwitchTelemetry.CheckedChange += (senderSwitch, switchArgs) =>
			{
				var model = Globals.GlobalModelCache.getSelectedModel();
				if (switchArgs.IsChecked)
				{
					_rvaAlertControlTelemetry.IsEnabled = true;
					model.AudioEvent.BindingAlerts[2].SwitchIsEnable = true;
					model.AudioEvent.BindingAlerts[2].IsEnable = true;
				}
				else
				{
					_rvaAlertControlTelemetry.IsEnabled = false;
					model.AudioEvent.BindingAlerts[2].SwitchIsEnable = false;
					model.AudioEvent.BindingAlerts[2].IsEnable = false;
				}
			};

			_tsrSwitchBindingFailed.CheckedChange += (senderSwitch, switchArgs) =>
			{
				var model = Globals.GlobalModelCache.getSelectedModel();

				if (switchArgs.IsChecked)
				{
					_rvaAlertControlBindingFailed.IsEnabled = true;
					model.AudioEvent.BindingAlerts[3].SwitchIsEnable = true;
					model.AudioEvent.BindingAlerts[3].IsEnable = true;
				}
				else
				{
					_rvaAlertControlBindingFailed.IsEnabled = false;
					model.AudioEvent.BindingAlerts[3].SwitchIsEnable = false;
					model.AudioEvent.BindingAlerts[3].IsEnable = false;
				}
			};
		}

		/// <summary>
		/// Indices 0 to 3 are read without a count check, so the list must already hold four
		/// alerts.
		/// </summary>
		private void SaveReportData()
		{
			var model = Globals.GlobalModelCache.getSelectedModel();
			model.AudioEvent.BindingAlerts[0].ReportData.type = (WarningReportTypes)_rvaAlertControlBinding.GetSpinnerValue.Value;
			model.AudioEvent.BindingAlerts[0].ReportData.data = _rvaAlertControlBinding.GetEditTextValue;

			model.AudioEvent.BindingAlerts[1].ReportData.type = (WarningReportTypes)_rvaAlertControlBindType.GetSpinnerValue.Value;
			model.AudioEvent.BindingAlerts[1].ReportData.data = _rvaAlertControlBindType.GetEditTextValue;

			model.AudioEvent.BindingAlerts[2].ReportData.type = (WarningReportTypes)_rvaAlertControlTelemetry.GetSpinnerValue.Value;
			model.AudioEvent.BindingAlerts[2].ReportData.data = _rvaAlertControlTelemetry.GetEditTextValue;

			model.AudioEvent.BindingAlerts[3].ReportData.type = (WarningReportTypes)_rvaAlertControlBindingFailed.GetSpinnerValue.Value;
			model.AudioEvent.BindingAlerts[3].ReportData.data = _rvaAlertControlBindingFailed.GetEditTextValue;

			// With a known volume, all four alerts get it. Otherwise the volume is seeded from
			// alert 0. For example, a stored 0.5 makes volume 0.5 on the first resume; picking 0.8
			// later writes 0.8 to all four slots on the next resume.
			if (volume != -1)
			{
				model.AudioEvent.BindingAlerts[0].ReportData.Volume = volume;
				model.AudioEvent.BindingAlerts[1].ReportData.Volume = volume;
				model.AudioEvent.BindingAlerts[2].ReportData.Volume = volume;
				model.AudioEvent.BindingAlerts[3].ReportData.Volume = volume;
			}
			else
			{
				volume = model.AudioEvent.BindingAlerts[0].ReportData.Volume;
			}
		}

		/// <summary>
		/// Copies each slot into its control: storage dictionary, spinner selection, text, control
		/// enabled state and switch state. Skips everything when the list is empty.
		/// </summary>
		private void LoadReportData()
		{
			var model = Globals.GlobalModelCache.getSelectedModel();
			if (model.AudioEvent.BindingAlerts.Count > 0)
			{
				// Passed by ref, so the control can reassign the dictionary field held in the
				// model.
				_rvaAlertControlBinding.SetDictionary(ref model.AudioEvent.BindingAlerts[0].ReportData.dictValueStorage);
				_rvaAlertControlBinding.SetSelectedSpinner((int)model.AudioEvent.BindingAlerts[0].ReportData.type);
				_rvaAlertControlBinding.SetSelectedText(model.AudioEvent.BindingAlerts[0].ReportData.data);
				_rvaAlertControlBinding.IsEnabled = model.AudioEvent.BindingAlerts[0].IsEnable;
				_tsrSwitchBinding.Checked = model.AudioEvent.BindingAlerts[0].SwitchIsEnable;

				_rvaAlertControlBindType.SetDictionary(ref model.AudioEvent.BindingAlerts[1].ReportData.dictValueStorage);
				_rvaAlertControlBindType.SetSelectedSpinner((int)model.AudioEvent.BindingAlerts[1].ReportData.type);
				_rvaAlertControlBindType.SetSelectedText(model.AudioEvent.BindingAlerts[1].ReportData.data);
				_rvaAlertControlBindType.IsEnabled = model.AudioEvent.BindingAlerts[1].IsEnable;
				_tsrSwitchBindType.Checked = model.AudioEvent.BindingAlerts[1].SwitchIsEnable;

				_rvaAlertControlTelemetry.SetDictionary(ref model.AudioEvent.BindingAlerts[2].ReportData.dictValueStorage);
				_rvaAlertControlTelemetry.SetSelectedSpinner((int)model.AudioEvent.BindingAlerts[2].ReportData.type);
				_rvaAlertControlTelemetry.SetSelectedText(model.AudioEvent.BindingAlerts[2].ReportData.data);
				_rvaAlertControlTelemetry.IsEnabled = model.AudioEvent.BindingAlerts[2].IsEnable;
				_tsrSwitchTelemetry.Checked = model.AudioEvent.BindingAlerts[2].SwitchIsEnable;

				_rvaAlertControlBindingFailed.SetDictionary(ref model.AudioEvent.BindingAlerts[3].ReportData.dictValueStorage);
				_rvaAlertControlBindingFailed.SetSelectedSpinner((int)model.AudioEvent.BindingAlerts[3].ReportData.type);
				_rvaAlertControlBindingFailed.SetSelectedText(model.AudioEvent.BindingAlerts[3].ReportData.data);
				_rvaAlertControlBindingFailed.IsEnabled = model.AudioEvent.BindingAlerts[3].IsEnable;
				_tsrSwitchBindingFailed.Checked = model.AudioEvent.BindingAlerts[3].SwitchIsEnable;
			}
		}

		private void HandleClickEvent()
		{
			SoundButton.Click += (sender, args) =>
			{
				Intent intent = new Intent(this, typeof(VolumeActivity));
				intent.PutExtra("IS_UPDATE_SYSTEM_VOLUME", false);
				// Sends "1.0" until a volume is known, otherwise the current value as text.
				if (volume == -1)
					intent.PutExtra("VOLUME_VALUE", "1.0");
				else
					intent.PutExtra("VOLUME_VALUE", volume.ToString());
				// This request code is the one OnActivityResult matches.
				StartActivityForResult(intent, (int)Globals.REQUEST_CODE.DEVICE_SETTINGS);
			};
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);
			// Canceled results leave the volume unchanged.
			if (resultCode == Result.Canceled)
				return;

			if (resultCode == Result.Ok && requestCode == (int)Globals.REQUEST_CODE.DEVICE_SETTINGS)
			{
				try
				{
					// Any failure while reading or parsing the "VOLUME" extra is logged, and the
					// previous volume is kept.
					volume = Convert.ToDouble(data.GetStringExtra("VOLUME"));
				}
				catch (Exception Ex)
				{
					Shared.SollazaLogger.WriteLine(Ex);
				}
			}
		}
	}
}
