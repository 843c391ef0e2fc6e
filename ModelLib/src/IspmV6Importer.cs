/*
 * Resets the model's subcategory to -1 and chooses the file logging mode from the existing enabled
 * flag.
 */
using IXInterface.Model;
using ModelLib.GenericModel;
using Shared.StorageModels.Telemetry.Configuration;

namespace ModelLib
{
    public class IspmV6Importer
    {
        public static void UpdateModel(Model newModel)
        {
            if (newModel == null) return;

            newModel.SubCategory = -1;

            //Updating File Logging.
            if(newModel.telemetryConfiguration.FileLoggingConfiguration.Enabled ==  true)
            {
                newModel.telemetryConfiguration.FileLoggingConfiguration.Mode = TelemLogMode.Simple;
            }
            else
            {
                newModel.telemetryConfiguration.FileLoggingConfiguration.Mode = TelemLogMode.Full;
            }
        }
    }
}
