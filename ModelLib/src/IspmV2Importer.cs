/*
 * Converts a stored model or template to the wider analog scale. It runs MapTo4096 over each stick
 * and servo warning setpoint and over both timer start thresholds. UpdateModel and UpdateTemplate
 * make the same edits in place on the given Model and return nothing. A null argument is ignored.
 */
using IXInterface.SupportStructs;
using ModelLib.GenericModel;
using ModelLib.NSPM;
using Shared;

namespace ModelLib
{
    public class IspmV2Importer
    {
        //V3 analog range was ~+\- half size. V4 it is full size (1023->2047).
        public static short MapTo4096(short oldValue)
        {
            // Only the three listed endpoints are special-cased, so they land on the new extremes;
            // plain doubling would give 2046 and 4094 instead. Every other value is doubled, so
            // 500 becomes 1000 and -1024 becomes -2048.
            short value = oldValue;
            if (value == -1023) // was -500/50 to 500/50 now -1000/50 to 1000/50
            {
                value = -2047;
            }
            else if (value == 1023) // was 500/50 now 1000/50
            {
                value = 2047;
            }
            else if (value == 2047) // was 1000/50 now 2000/50
            {
                value = 4095;
            }
            else
            {
                // The product is computed as int and cast back to short, so inputs above 16383 or
                // below -16384 wrap: 20000 gives 40000, which is stored as -25536.
                value = (short)(value * 2);
            }
            return value;
        }

        public static void UpdateModel(Model newModel)
        {
            //Get sticks and servos from custom warnings
            if (newModel == null)
                return;

            // Setpoints are rewritten in place, and each call scales again, so running UpdateModel
            // twice on one model turns 1023 into 2047 and then into 4095.
            foreach (var entry in newModel.WarningCache.sticks.Items)
            {
                entry.setpoint = MapTo4096(entry.setpoint);
            }

            foreach (var entry in newModel.WarningCache.servos.Items)
            {
                entry.setpoint = MapTo4096(entry.setpoint);
            }
            newModel.timerFirstViewModel.StartThreshold = MapTo4096(newModel.timerFirstViewModel.StartThreshold);
            newModel.timerSecondViewModel.StartThreshold = MapTo4096(newModel.timerSecondViewModel.StartThreshold);
        }

        public static void UpdateTemplate(Model newTemplate)
        {
            //Get sticks and servos from custom warnings
            if (newTemplate == null)
                return;

            foreach (var entry in newTemplate.WarningCache.sticks.Items)
            {
                entry.setpoint = MapTo4096(entry.setpoint);
            }

            foreach (var entry in newTemplate.WarningCache.servos.Items)
            {
                entry.setpoint = MapTo4096(entry.setpoint);
            }
            newTemplate.timerFirstViewModel.StartThreshold = MapTo4096(newTemplate.timerFirstViewModel.StartThreshold);
            newTemplate.timerSecondViewModel.StartThreshold = MapTo4096(newTemplate.timerSecondViewModel.StartThreshold);
        }
    }
}
