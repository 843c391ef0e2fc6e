/*
 * Defines the contract that telemetry sensor settings pages implement: expose their sensor
 * configuration, write edited thresholds back, create warnings for the selected model, and toggle
 * warning display.
 */
using AndroidX.Fragment.App;
using Shared.StorageModels.Telemetry.Configuration;
using System.Collections.Generic;
namespace AirWare.UI.Views.Telemetry.Configuration;
public abstract class TelemetryConfigurationFragment : Fragment
{
	public abstract ITelemetrySensorConfiguration Configuration { get; }
	public abstract void Configure(bool sensorEnable, List<int> events_deleted);

	public abstract void CreateTelemetryWarning(List<int> events_deleted, bool IsFromAutoConfig = false);
	public abstract void SetDisplayValue(bool isChecked, bool remove, List<int> events);

}
