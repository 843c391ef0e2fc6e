/*
 * Fills a fixed grid of six name/value label pairs from the telemetry configuration and keeps the
 * values live. OnCreateView binds and blanks the labels, then walks the sensor configurations in
 * order. Each single-value sensor gets the next free slot and a subscription to the telemetry
 * stream, filtered to its sensor type. Values arrive off the UI thread and are posted to it
 * through UpdateValueForPosition. OnDestroyView disposes every subscription, so a recreated view
 * starts with a fresh set.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using static Android.Views.View;
using Android.Widget;
using Android.OS;
using Android.Preferences;
using Android.Views;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using Android.Content.PM;
using AirWare.ChannelProcessor.Telemetry;
using System.Reactive.Linq;
using ModelLib.GenericModel;
using Shared;

namespace AirWare.UI.Views.Telemetry.Dashboard
{
    /// <summary>
    /// Shows up to six single-value sensors as name and live value, in configuration order.
    /// </summary>
    class TelemetryBaseSingleValueFragment : TelemetryBaseFragment
    {
        /// <summary>
        /// Indexed by slot, not by configuration index; FindControls fills both arrays.
        /// </summary>
        private readonly TextView[] _labels = new TextView[_slotCount];
        private readonly TextView[] _values = new TextView[_slotCount];

        private readonly int[] _labelResourceIds = { Resource.Id.nameLabel1, Resource.Id.nameLabel2, Resource.Id.nameLabel3, Resource.Id.nameLabel4, Resource.Id.nameLabel5, Resource.Id.nameLabel6 };
        private readonly int[] _valueResourceIds = { Resource.Id.valueLabel1, Resource.Id.valueLabel2, Resource.Id.valueLabel3, Resource.Id.valueLabel4, Resource.Id.valueLabel5, Resource.Id.valueLabel6 };

        /// <summary>
        /// This static field is read by the array initializers above, and static fields are
        /// initialized before instance fields, so the arrays get 6 slots.
        /// </summary>
        private static int _slotCount = 6;
        private Shared.StorageModels.Telemetry.Configuration.TelemetryConfiguration _telemetryConfiguration;
        private bool _updateActive = false;
        private readonly List<IDisposable> _subscriptions = new List<IDisposable>();

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.TelemetryFragment, null);

            // Order matters: the label arrays are filled before ClearLabels writes to them, and
            // every slot is blanked before configured ones are named, so unused slots stay empty.
            FindControls(view);
            ClearLabels();
            _telemetryConfiguration = GetTelemetryConfiguration();
            InitializeControlsFromConfiguration();

            return view;
        }

        public override void OnDestroyView()
        {
            foreach (var subscription in _subscriptions)
            {
                subscription.Dispose();
            }
            // Cleared so the list holds no disposed subscriptions if the view is created again.
            _subscriptions.Clear();

            base.OnDestroyView();
        }

        private void FindControls(View view)
        {
            for (int i = 0; i < _slotCount; i++)
            {
                _labels[i] = view.FindViewById<TextView>(_labelResourceIds[i]);
                _values[i] = view.FindViewById<TextView>(_valueResourceIds[i]);
            }
        }

        private void ClearLabels()
        {
            for (int i = 0; i < _slotCount; i++)
            {
                _labels[i].Text = "";
                _values[i].Text = "";
            }
        }

        private void InitializeControlsFromConfiguration()
        {
            // Next free slot, which is also the running count of single-value sensors; i stays the
            // configuration index. With types [GenericAnalog, other, VoltagePower], slot 0 gets
            // configuration 0 and slot 1 gets configuration 2.
            int count = 0;
            for (int i = 0; i < _telemetryConfiguration.SensorConfigurations.Length; i++)
            {
                var configuration = _telemetryConfiguration.SensorConfigurations[i];

                if (IsSingleValueSensor(configuration.SensorType))
                {
                    // Sensors beyond the slot count are still counted, but not shown.
                    if (count < _slotCount)
                    {
                        InitializeControlForSensor(i, count);
                    }

                    count++;
                }
            }

            if (count >= _slotCount)
            {
                // Called once the count reaches the slot count; the method itself only logs when
                // the count exceeds it.
                WarnAboutTooManySensors(count);
            }
        }

        private bool IsSingleValueSensor(Shared.StorageModels.Telemetry.TelemetrySensor.SensorType sensorType)
        {
            if(sensorType == Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.GenericAnalog
                || sensorType == Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.VoltagePower)
            {
                return true;
            }

            return false;
        }

        private void InitializeControlForSensor(int configurationIndex, int slotIndex)
        {
            // The stream filter matches by type only, so two configured sensors of the same type
            // receive the same packets and show the same value. Packets of another class with that
            // type are dropped.
            Shared.StorageModels.Telemetry.TelemetrySensor.SensorType sensorType = _telemetryConfiguration.SensorConfigurations[configurationIndex].SensorType;
            _labels[slotIndex].Text = Shared.StorageModels.Telemetry.TelemetrySensor.GetNameForSensorType(sensorType);
            _values[slotIndex].Text = "";

            // The subscription is disposed when the view is destroyed.
            _subscriptions.Add(Globals.cpEvents.GetTelemetryObservable()
                .Where(packet => packet.Type == sensorType && packet is SingleValueTelemetryPacket)
                .Select(packet => (SingleValueTelemetryPacket)packet )
                .Subscribe(packet => UpdateValueForPosition(slotIndex, packet.GetValueWithUnits())));
        }

        private void UpdateValueForPosition(int i, string value)
        {
            System.Console.WriteLine($"{_labels[i]} -> {value}");

            // An unchanged value posts nothing to the UI thread.
            if (!_values[i].Text.Equals(value))
            {
                // While a UI update is queued, further changed values are dropped rather than
                // queued, and this flag is shared by every slot.
                if (_updateActive)
                {
                    return;
                }

                _updateActive = true;
                // The flag is cleared only inside the posted action, once the label holds the new
                // text.
                RunOnUiThread(() => {
                    _values[i].Text = value;
                    _updateActive = false;
                });
            }
        }

        private static void WarnAboutTooManySensors(int count)
        {
            // With exactly six sensors every one is shown, so nothing is logged; with eight, the
            // message reports 8 against 6.
            if (count <= _slotCount)
            {
                return;
            }

            System.Console.WriteLine($"There are {count} telemetry sensors configured but only room to show {_slotCount} of them.");
        }
    }
}
