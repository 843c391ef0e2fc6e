/*
 * Applies the v4 defaults to a model in place: a new default smart-dashboard setup, priority
 * telemetry turned off, both timers set to always display, and a patched channel processor in
 * RawCache.
 */
using ModelLib.GenericModel;
using Shared.StorageModels.Telemetry;
using Shared.ViewModels;
using IXInterface.Model;

namespace ModelLib
{
    public class IspmV4Importer
    {
        public static void UpdateModel(Model newModel)
        {
            if (newModel == null) return;

            // Smart dashboard
            newModel.SmartGaugeSensors = new SmartDashboardConfiguration();
            newModel.SmartGaugeSensors.InitDefault();

            // Priority telemetry off by default for v4
            newModel.TelemetrySetting.PriorityMonitorEnable = false;

            // Never popup for timers for v4
            newModel.timerFirstViewModel.DisplayType = TimerViewModel.Display.Always;
            newModel.timerSecondViewModel.DisplayType = TimerViewModel.Display.Always;

            // Patch the channel processor
            var chanProc = ChanProcFactory.NewChanProc();
            chanProc.FromBytes(newModel.RawCache);
            ModelUtils.PatchV4Cp(chanProc);
            newModel.RawCache = chanProc.ToBytes();
        }
    }
}
