/*
 * Controls per-setup run timers stored on the Model objects in ModelCache; a timer is running
 * while its StartTime is set. Stopping a timer calls SetHistoricalTimeInSeconds and then clears
 * StartTime and the sleep total. manageIntegratedTimer picks one action: reset takes precedence
 * over stopping all, and otherwise only the given slot's timer is left running.
 */
using ModelLib.GenericModel;
using System;
using System.Linq;

namespace AirWare.UI.Models
{
    public class ManageIntegratedTimer : ModelUseCaseBase
    {
        public void manageIntegratedTimer(bool ShouldResetTimer,bool ShouldStopAllTimers, int ModelSlotNumber)
        {
            Model workModel = null;

            if (ShouldResetTimer == true)
            {
                // Stopping first records every running timer before the selected one is zeroed and
                // restarted from now.
                StopAllTimers();
                ResetCurrentTimer(ModelSlotNumber);
            }
                
            else if (ShouldStopAllTimers == true)
            {
                StopAllTimers();
            }
            else
            {
                StopAllButSelectedTimer(ModelSlotNumber);
                workModel = ModelCache.Values.FirstOrDefault(m => m.ModelSlotNumber == ModelSlotNumber);
                if (workModel != null)
                {
                    // An already running timer keeps its StartTime, and CurrentTime restarts from
                    // the stored history.
                    workModel.StartTime = workModel.StartTime ?? DateTime.Now;
                    workModel.CurrentTime = workModel.HistoricalTimeInSeconds;
                }                
            }
        }

        private void ResetCurrentTimer(int r)
        {
            var workModel = ModelCache.Values.FirstOrDefault (e => e.ModelSlotNumber == r);
            workModel.HistoricalTimeInSeconds = 0;
            workModel.StartTime = DateTime.Now;
            workModel.ToatalSleepSeconds = 0;
            workModel.CurrentTime = 0;
        }

        private void StopAllTimers()
        {
            //All time needs to be100% managed by the Model and not elsewhere
            ModelCache.Values.ToList().ForEach(m => 
            {
                // Stopped timers are skipped so their stored history is not recalculated.
                if (m.StartTime == null) return;

                m.SetHistoricalTimeInSeconds();
                m.StartTime = null;
                m.ToatalSleepSeconds = 0;
            });
        }

        /// <summary>
        /// As StopAllTimers, but the selected setup's timer keeps running.
        /// </summary>
        private static void StopAllButSelectedTimer(int slotNumber)
        {
            // Filters by ModelSlotNumber rather than by cache key.
            ModelCache.Values.Where(m => m.ModelSlotNumber != slotNumber).ToList().
                ForEach(m =>
                    {
                        if (m.StartTime == null) return;
                        m.SetHistoricalTimeInSeconds();
                        m.StartTime = null;
                        m.ToatalSleepSeconds = 0;
                    }
                );
        }

        internal void RunModelForSpecifiedTime(int minutes,int keyNumber)
        {
            // Back-dates StartTime so the setup appears to have run that long; for example, 30
            // minutes sets it to 30 minutes before now. The lookup here uses the cache key, not
            // ModelSlotNumber.
            ModelCache.FirstOrDefault(m=>m.Key == keyNumber).Value.StartTime = DateTime.Now.Subtract(TimeSpan.FromMinutes(minutes));
        }
    }
}
