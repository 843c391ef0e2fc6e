/*
 * Gives a non-null model a new CustomSwitchNames instance, which replaces whatever names it held.
 */
using Shared.StorageModels;
using ModelLib.GenericModel;

namespace ModelLib
{
    public class IspmV7Importer
    {
        public static void UpdateModel(Model newModel)
        {
            if (newModel == null) return;

            newModel.CustomNames = new CustomSwitchNames();
        }
    }
}
