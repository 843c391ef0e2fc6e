/*
 * Upgrades a model or template in three steps. It decodes the raw channel-processor bytes, patches
 * them and writes the re-encoded bytes back into RawCache. It then adjusts the audio events and
 * telemetry settings against the model's Generator. CheckPatchForV3Cp does only the
 * channel-processor check and reports whether it changed anything.
 */
using ModelLib.GenericModel;
using IXInterface.Model;

namespace ModelLib
{
	public class IspmV3Importer
	{
		public static void UpdateModel(Model newModel)
		{
			if (newModel == null) return;

			//do CP stuff
			var chanProc = ChanProcFactory.NewChanProc();
			// The patch acts on the decoded object, so RawCache must be re-encoded with ToBytes
			// afterwards; skipping that step would leave the stored bytes unchanged.
			chanProc.FromBytes(newModel.RawCache);
			ModelUtils.PatchV3Cp(chanProc);
			newModel.RawCache = chanProc.ToBytes();

			//do notification manager & telemetry manager stuff
			ModelUtils.PatchAudioEventsForV4(newModel.AudioEvent, newModel.Generator);
			ModelUtils.PatchTelemetrySettingsForV4(newModel.telemetryConfiguration, newModel.Generator);
		}

		public static bool CheckPatchForV3Cp(Model newModel)
		{
			// There is no null guard here, so newModel must be non-null. RawCache is replaced only
			// when the check reports a patch.
			var chanProc = ChanProcFactory.NewChanProc();
			chanProc.FromBytes(newModel.RawCache);
			var patched = ModelUtils.CheckPatchForV3Cp(chanProc);
			if (patched)
				newModel.RawCache = chanProc.ToBytes();
			return patched;
		}

		public static void UpdateTemplate(Model newTemplate)
		{
			if (newTemplate == null) return;

            //do CP stuff
            var chanProc = ChanProcFactory.NewChanProc();
			chanProc.FromBytes(newTemplate.RawCache);
			ModelUtils.PatchV3Cp(chanProc);
			newTemplate.RawCache = chanProc.ToBytes();

            //do notification manager & telemetry manager stuff
            ModelUtils.PatchAudioEventsForV4(newTemplate.AudioEvent, newTemplate.Generator);
            ModelUtils.PatchTelemetrySettingsForV4(newTemplate.telemetryConfiguration, newTemplate.Generator);
            
		}
	}
}
