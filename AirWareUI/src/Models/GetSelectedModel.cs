/*
 * Returns the setup chosen by Globals.CurrentModelIndex and caches it in static fields shared by
 * all instances. The setup is reloaded only when the index changes or its timer has not started,
 * and its integrated timer is started if it is not running.
 */
using ModelLib.GenericModel;
using Debug = System.Diagnostics.Debug;
using AirWare.UI.Models;
using Activity = Android.App.Activity;
using Shared.StorageModels;
using IXInterface;

namespace AirWare.UI.Models
{
    public class GetSelectedModel : ModelUseCaseBase
    {

        private static Model model = null;
        private static int _oldmodelSlotNo = -1;
        private int newSlotNo;

        public Model getSelectedModel()
        {
            return GetSelectedAircraftModel();
        }

        internal Model GetSelectedAircraftModel()
        {
            newSlotNo = Globals.CurrentModelIndex;
            if (newSlotNo != -1)
            {
                if (newSlotNo != _oldmodelSlotNo || (model !=null && !model.StartTime.HasValue))
                {
                    // An index of -2 is treated as slot 0.
                    if (newSlotNo == -2)
                    {
                        _oldmodelSlotNo = 0;
                        newSlotNo = 0;
                        model = GetModelInCPSlot(0);
                    }
                    else
                    {
                        _oldmodelSlotNo = newSlotNo;
                        model = GetModelInCPSlot(_oldmodelSlotNo);
                    }
                }
                if (!model.StartTime.HasValue)
                {
                    SelectModel.StartIntegratedTimer(false, false, SelectedModelSlot);
                }
            }
            else
            {
                // With no selection the last cached setup is still returned, but the next
                // selection forces a reload.
                _oldmodelSlotNo = -1;
            }

            return model;
        }
    }
}
