/*
 * Applies OTF events from the channel processor to mix, rate and differential objects in the
 * global CPCache, then republishes each applied event to UI listeners. The constructor subscribes
 * HandleOtfEvent to the channel processor's OTF stream, but only if Globals.cpEvents exists at
 * that moment. HandleOtfEvent turns cache write-through off, routes the event by FuncType to one
 * handler, turns it back on, and pushes a copy into a static subject when the handler reports a
 * match. Handlers fetch an object from the cache, compare the event's OtfId with its condition
 * ids, write NewValue at PosIndex, and store the object back.
 */
using System;
using IXInterface.Constants;
using IXInterface.Model;
using System.Reactive.Linq;
using AirWare.ChannelProcessor;
using Shared.Events;
using System.Reactive.Subjects;

namespace AirWare.UI.Util
{
    public class OtfManager
    {
        /// <summary>
        /// Stays null when Globals.cpEvents was null at construction, because RegisterHandler then
        /// subscribes to nothing.
        /// </summary>
        private IDisposable _subscription;
        /// <summary>
        /// Static, so every OtfManager instance publishes into the same stream, and subscribers
        /// obtained through GetOtfObservable on any instance see events handled by all of them.
        /// </summary>
        private static readonly Subject<OtfEvent> EventSubject = new Subject<OtfEvent>();
        /// <summary>
        /// While true, incoming events are dropped entirely: the cache is not touched, nothing is
        /// republished, and dropped events are not replayed once it is cleared.
        /// </summary>
        public bool Paused { get; set; }

        public OtfManager() 
        { 
            // Subscribing here means events start flowing as soon as the object exists; no later
            // call tries again if Globals.cpEvents was not yet set.
            RegisterHandler();
        }

        private void RegisterHandler()
        {
            var cpEvents = Globals.cpEvents;
            // Without a channel-processor event source there is nothing to subscribe to, so this
            // instance never handles or republishes anything itself.
            if (cpEvents != null)
            {
                var otfEventObservable = cpEvents.GetOtfEventObservable();
                _subscription = otfEventObservable.Subscribe(HandleOtfEvent);
            }
        }

        /// <summary>
        /// Returns the shared stream narrowed to one function, e.g. passing OtfFunction.DRLO yields
        /// only DRLO events and not DRHI, even though both go through the same handler.
        /// </summary>
        public IObservable<OtfEvent> GetOtfObservable(OtfFunction func)
        {
            return EventSubject.AsObservable().Where(evt => evt.FuncType == func);
        }

        private void HandleOtfEvent(OtfEvent evt)
        {
            // A null event or a cache that is not yet loaded is ignored rather than handled, and
            // nothing is republished for it.
            if (evt == null || Globals.CPCache == null)
            {
                return;
            }

            if (Paused)
            {
                return;
            }

            // The Set calls that the handlers below make run with cache write-through disabled; it
            // is switched back on only after the switch has finished.
            Globals.CPCache.EnableWriteThrough = false;

            bool eventHandled = false;

            // FuncType values without a case leave eventHandled false, so they change nothing and
            // are not republished. Several function ids share one handler, which then tells them
            // apart by SubFuncType or OtfId, not by FuncType.
            switch (evt.FuncType)
            {
                case OtfFunction.PMIX: eventHandled = HandlePMixEvent(evt); break;
                case OtfFunction.EFMIX: eventHandled = HandleEleFlpEvent(evt); break;
                case OtfFunction.ARMIX: eventHandled = HandleAilRudEvent(evt); break;
                case OtfFunction.CRWMIX: eventHandled = HandleCrowMixEvent(evt); break;
                // DRLO and DRHI share one handler; which rate or expo table is written is decided
                // there by SubFuncType and the condition ids, not by which of the two arrived.
                case OtfFunction.DRLO: case OtfFunction.DRHI: eventHandled = HandleDrExpoEvent(evt); break;
                case OtfFunction.PFA_FP_L: case OtfFunction.PFA_FP_R: eventHandled = HandleRaeMixEvent(evt); break;
                case OtfFunction.PFA_FL_F: case OtfFunction.PFA_FL_L: case OtfFunction.PFA_FL_R: eventHandled = HandleFlapSysEvent(evt); break;
                case OtfFunction.PFA_LDEF: eventHandled = HandleAcroDiffEvent(evt); break;
                case OtfFunction.PFA_LDEF_1: case OtfFunction.PFA_LDEF_2: eventHandled = HandleAcroRudDiffEvent(evt); break;
                case OtfFunction.PFA_AIL_LDEF: eventHandled = HandleSailAilDiffEvent(evt); break;
                case OtfFunction.PFA_FLP_LDEF: eventHandled = HandleSailFlapDiffEvent(evt); break;
                case OtfFunction.PFA_TIP_LDEF: eventHandled = HandleSailTipDiffEvent(evt); break;
                case OtfFunction.PFA_GEA: eventHandled = HandleGyrAcroEvent(evt); break;
                case OtfFunction.PFA_GVR: eventHandled = HandleHeliGovEvent(evt); break;
                case OtfFunction.PFA_GY: eventHandled = HandleHeliGyroEvent(evt); break;
                case OtfFunction.SOLLAZA_SRCF: case OtfFunction.SOLLAZA_LCF: case OtfFunction.SOLLAZA_RCF: case OtfFunction.SOLLAZA_SYR: eventHandled = HandleCamberPresetEvent(evt); break;
                case OtfFunction.SOLLAZA_CF_F: case OtfFunction.SOLLAZA_CF_L: case OtfFunction.SOLLAZA_CF_R: eventHandled = HandleCamberSystemEvent(evt); break;
                case OtfFunction.SOLLAZA_S_EFMIX: case OtfFunction.SOLLAZA_EFMIX_L: case OtfFunction.SOLLAZA_EFMIX_R: eventHandled = HandleSailEleFlpEvent(evt); break;
                case OtfFunction.SOLLAZA_SAMIX: eventHandled = HandleSailAilRudEvent(evt); break;
                case OtfFunction.SOLLAZA_FAMIX: eventHandled = HandleSailAilFlapEvent(evt); break;
            }

            // Restored before publishing, so subscribers reacting to the republished event run
            // with write-through enabled.
            Globals.CPCache.EnableWriteThrough = true;

            // Only events that a handler reported as applied are republished, and listeners
            // receive a new OtfEvent with the same fields rather than the instance that came from
            // the channel processor.
            if (eventHandled)
            {
                EventSubject.OnNext(new OtfEvent()
                {
                    OtfId = evt.OtfId,
                    FuncType = evt.FuncType,
                    SubFuncType = evt.SubFuncType,
                    NewValue = evt.NewValue,
                    Dir = evt.Dir,
                    ItemIndex = evt.ItemIndex,
                    PosIndex = evt.PosIndex
                });
            }
        }

        /// <summary>
        /// The mix is selected by offsetting PMIX1 with ItemIndex, e.g. ItemIndex 2 addresses PMIX1
        /// + 2. SubFuncType 0 writes the first Y value of curve point PosIndex when OtfY0's
        /// condition matches, and SubFuncType 1 writes the third Y value (index 2) when OtfY2
        /// matches; the middle Y value is never set here. The mix is stored back even when neither
        /// branch matched.
        /// </summary>
        private bool HandlePMixEvent(OtfEvent evt)
        {
            bool eventHandled = false;
            DEVID item = DEVID.PMIX1 + evt.ItemIndex;
            IPMix mix = Globals.CPCache.GetPMix(item);

            if (mix != null)
            {
                if (evt.SubFuncType == 0 && mix.OtfY0.ConditionId == evt.OtfId)
                {
                    mix.Curve[evt.PosIndex].YValues[0] = evt.NewValue;
                    eventHandled = true;
                }
                else if (evt.SubFuncType == 1 && mix.OtfY2.ConditionId == evt.OtfId)
                {
                    mix.Curve[evt.PosIndex].YValues[2] = evt.NewValue;
                    eventHandled = true;
                }

                Globals.CPCache.SetPMix(mix, item);
            }

            return eventHandled;
        }

        /// <summary>
        /// Same Y0/Y2 update as HandlePMixEvent, applied to the mix returned by Acro.GetEleFlpMix
        /// instead of a numbered mix.
        /// </summary>
        private bool HandleEleFlpEvent(OtfEvent evt)
        {
            bool eventHandled = false;
            IPMix mix = Globals.CPCache.Acro.GetEleFlpMix();

            if (mix != null)
            {
                if (evt.SubFuncType == 0 && mix.OtfY0.ConditionId == evt.OtfId)
                {
                    mix.Curve[evt.PosIndex].YValues[0] = evt.NewValue;
                    eventHandled = true;
                }
                else if (evt.SubFuncType == 1 && mix.OtfY2.ConditionId == evt.OtfId)
                {
                    mix.Curve[evt.PosIndex].YValues[2] = evt.NewValue;
                    eventHandled = true;
                }

                Globals.CPCache.Acro.SetEleFlpMix(mix);
            }

            return eventHandled;
        }

        /// <summary>
        /// Same Y0/Y2 update again, applied to the mix returned by Acro.GetAilRudMix.
        /// </summary>
        private bool HandleAilRudEvent(OtfEvent evt)
        {
            bool eventHandled = false;
            IPMix mix = Globals.CPCache.Acro.GetAilRudMix();

            if (mix != null)
            {
                if (evt.SubFuncType == 0 && mix.OtfY0.ConditionId == evt.OtfId)
                {
                    mix.Curve[evt.PosIndex].YValues[0] = evt.NewValue;
                    eventHandled = true;
                }
                else if (evt.SubFuncType == 1 && mix.OtfY2.ConditionId == evt.OtfId)
                {
                    mix.Curve[evt.PosIndex].YValues[2] = evt.NewValue;
                    eventHandled = true;
                }

                Globals.CPCache.Acro.SetAilRudMix(mix);
            }

            return eventHandled;
        }

        /// <summary>
        /// Returns false for every event, so CRWMIX events leave the cache untouched and are never
        /// republished to GetOtfObservable subscribers.
        /// </summary>
        private bool HandleCrowMixEvent(OtfEvent evt)
        {
            bool eventHandled = false;
            return eventHandled;
        }

        /// <summary>
        /// The rate object is chosen as RATE1 + ItemIndex. SubFuncType 0 targets the high side and
        /// 1 the low side. For rates, the position of the device named by ConditionId2 picks the
        /// table: position 1 writes DualRateHigh1/Low1, position 2 writes High2/Low2, and any other
        /// position, or DEV_NONE, writes the base table. Expo ignores that position. The checks are
        /// independent ifs, so one event whose OtfId matches both a rate and an expo condition
        /// updates both.
        /// </summary>
        private bool HandleDrExpoEvent(OtfEvent evt)
        {
            bool eventHandled = false;
            DEVID item = DEVID.RATE1 + evt.ItemIndex;
            IDualRateExpo mix = Globals.CPCache.GetDrExpo(item);

            if (mix != null)
            {
                // Stays 0 when there is no second condition device, which sends rate writes to the
                // base DualRateHigh and DualRateLow tables.
                int devPosParamPos = 0;

                if (mix.ConditionId2 != DEVID.DEV_NONE)
                {
                    // For example, a reading of 2 routes the rate write below to DualRateHigh2 or
                    // DualRateLow2.
                    devPosParamPos = Globals.ixCp.GetDevicePosition(mix.ConditionId2);
                }

                // DR Rate High
                if (evt.SubFuncType == 0 && evt.OtfId == mix.OtfRatesHigh.ConditionId)
                {
                    if (devPosParamPos == 1)
                    {
                        mix.DualRateHigh1[evt.PosIndex] = evt.NewValue;
                    }
                    else if (devPosParamPos == 2)
                    {
                        mix.DualRateHigh2[evt.PosIndex] = evt.NewValue;
                    }
                    else
                    {
                        mix.DualRateHigh[evt.PosIndex] = evt.NewValue;
                    }

                    eventHandled = true;
                }
                // DR Rate Low
                if (evt.SubFuncType == 1 && evt.OtfId == mix.OtfRatesLow.ConditionId)
                {
                    if (devPosParamPos == 1)
                    {
                        mix.DualRateLow1[evt.PosIndex] = evt.NewValue;
                    }
                    else if (devPosParamPos == 2)
                    {
                        mix.DualRateLow2[evt.PosIndex] = evt.NewValue;
                    }
                    else
                    {
                        mix.DualRateLow[evt.PosIndex] = evt.NewValue;
                    }

                    eventHandled = true;
                }

                // Expo high
                if (evt.SubFuncType == 0 && evt.OtfId == mix.OtfExpoHigh.ConditionId)
                {
                    mix.ExpoHigh[evt.PosIndex] = evt.NewValue;
                    eventHandled = true;
                }
                // Expo low
                if (evt.SubFuncType == 1 && evt.OtfId == mix.OtfExpoLow.ConditionId)
                {
                    mix.ExpoLow[evt.PosIndex] = evt.NewValue;
                    eventHandled = true;
                }

                Globals.CPCache.SetDrExpo(mix, item);
            }

            return eventHandled;
        }

        /// <summary>
        /// The model type chooses which section supplies the RaeMix, and any other type returns
        /// false without touching the cache. SubFuncType 0 updates the aileron and elevator
        /// percentages without suffix, any other value updates the Right ones; FuncType itself is
        /// not consulted. Aileron and elevator are checked separately, so one OtfId matching both
        /// conditions sets both.
        /// </summary>
        private bool HandleRaeMixEvent(OtfEvent evt)
        {
            bool eventHandled = false;
            IRaeMix mix;

            switch (Globals.CPCache.AircraftType)
            {
                case ModelType.ACRO: mix = Globals.CPCache.Acro.GetRaeMix(); break;
                case ModelType.SAIL: mix = Globals.CPCache.Sailplane.GetRaeMix(); break;
                case ModelType.MULTI: mix = Globals.CPCache.Multirotor.GetRaeMix(); break;
                default:
                    return false;
            }

            if (mix == null)
            {
                return false;
            }

            if (evt.SubFuncType == 0)
            {
                if (evt.OtfId == mix.OtfAileron.ConditionId)
                {
                    mix.FpPercentAileron = evt.NewValue;
                    eventHandled = true;
                }
                if (evt.OtfId == mix.OtfElevator.ConditionId)
                {
                    mix.FpPercentElevator = evt.NewValue;
                    eventHandled = true;
                }
            }
            else
            {
                if (evt.OtfId == mix.OtfAileronRight.ConditionId)
                {
                    mix.FpPercentAileronRight = evt.NewValue;
                    eventHandled = true;
                }
                if (evt.OtfId == mix.OtfElevatorRight.ConditionId)
                {
                    mix.FpPercentElevatorRight = evt.NewValue;
                    eventHandled = true;
                }
            }

            // Repeats the type switch so the object goes back to the section it was read from; no
            // default is needed because other types already returned above.
            switch (Globals.CPCache.AircraftType)
            {
                case ModelType.ACRO: Globals.CPCache.Acro.SetRaeMix(mix); break;
                case ModelType.SAIL: Globals.CPCache.Sailplane.SetRaeMix(mix); break;
                case ModelType.MULTI: Globals.CPCache.Multirotor.SetRaeMix(mix); break;
            }

            return eventHandled;
        }

        /// <summary>
        /// The flap system comes from the active model's section; OtfId is compared with the flap,
        /// elevator and aileron conditions in turn, and NewValue goes into the matching target
        /// array at PosIndex. Neither SubFuncType nor FuncType is consulted, so PFA_FL_F, PFA_FL_L
        /// and PFA_FL_R differ only by which condition their OtfId matches.
        /// </summary>
        private bool HandleFlapSysEvent(OtfEvent evt)
        {
            bool eventHandled = false;
            IFlapSystem mix;

            switch (Globals.CPCache.AircraftType)
            {
                case ModelType.ACRO: mix = Globals.CPCache.Acro.GetFlapSys(); break;
                case ModelType.SAIL: mix = Globals.CPCache.Sailplane.GetFlapSys(); break;
                case ModelType.MULTI: mix = Globals.CPCache.Multirotor.GetFlapSys(); break;
                default:
                    return false;
            }

            if (mix == null)
            {
                return false;
            }

            if (evt.OtfId == mix.OtfFlap.ConditionId)
            {
                mix.FlapTarget[evt.PosIndex] = evt.NewValue;
                eventHandled = true;
            }
            if (evt.OtfId == mix.OtfElev.ConditionId)
            {
                mix.ElevatorTarget[evt.PosIndex] = evt.NewValue;
                eventHandled = true;
            }
            if (evt.OtfId == mix.OtfAileron.ConditionId)
            {
                mix.AileronTarget[evt.PosIndex] = evt.NewValue;
                eventHandled = true;
            }

            switch (Globals.CPCache.AircraftType)
            {
                case ModelType.ACRO: Globals.CPCache.Acro.SetFlapSys(mix); break;
                case ModelType.SAIL: Globals.CPCache.Sailplane.SetFlapSys(mix); break;
                case ModelType.MULTI: Globals.CPCache.Multirotor.SetFlapSys(mix); break;
            }

            return eventHandled;
        }

        /// <summary>
        /// Only acro and multirotor models carry this differential. Sailplane events of this kind are
        /// ignored here.
        /// </summary>
        private bool HandleAcroDiffEvent(OtfEvent evt)
        {
            bool eventHandled = false;
            IDifferential mix;

            switch (Globals.CPCache.AircraftType)
            {
                case ModelType.ACRO: mix = Globals.CPCache.Acro.GetDifferential(); break;
                case ModelType.MULTI: mix = Globals.CPCache.Multirotor.GetDifferential(); break;
                default:
                    return false;
            }

            if (mix == null)
            {
                return false;
            }

            // Only the entry at PosIndex changes, e.g. PosIndex 1 overwrites Rate[1] and leaves
            // the other positions as they were.
            if (evt.OtfId == mix.Otf.ConditionId)
            {
                mix.Rate[evt.PosIndex] = evt.NewValue;
                eventHandled = true;
            }

            switch (Globals.CPCache.AircraftType)
            {
                case ModelType.ACRO: Globals.CPCache.Acro.SetDifferential(mix); break;
                case ModelType.MULTI: Globals.CPCache.Multirotor.SetDifferential(mix); break;
            }

            return eventHandled;
        }

        /// <summary>
        /// Serves PFA_LDEF_1 and PFA_LDEF_2 alike: both compare against the same condition and
        /// write the same Rate table, since FuncType is not consulted. Unlike HandleAcroDiffEvent,
        /// sailplane models are accepted here.
        /// </summary>
        private bool HandleAcroRudDiffEvent(OtfEvent evt)
        {
            bool eventHandled = false;
            IDifferential mix;

            switch (Globals.CPCache.AircraftType)
            {
                case ModelType.ACRO: mix = Globals.CPCache.Acro.GetRudderDiff(); break;
                case ModelType.MULTI: mix = Globals.CPCache.Multirotor.GetRudderDiff(); break;
                case ModelType.SAIL: mix = Globals.CPCache.Sailplane.GetRudderDiff(); break;
                default:
                    return false;
            }

            if (mix == null)
            {
                return false;
            }

            if (evt.OtfId == mix.Otf.ConditionId)
            {
                mix.Rate[evt.PosIndex] = evt.NewValue;
                eventHandled = true;
            }

            switch (Globals.CPCache.AircraftType)
            {
                case ModelType.ACRO: Globals.CPCache.Acro.SetRudderDiff(mix); break;
                case ModelType.MULTI: Globals.CPCache.Multirotor.SetRudderDiff(mix); break;
                case ModelType.SAIL: Globals.CPCache.Sailplane.SetRudderDiff(mix); break;
            }

            return eventHandled;
        }

        /// <summary>
        /// Sailplane only: for any other model type the event is ignored and reported unhandled.
        /// Rate[PosIndex] of the aileron differential is written when OtfId matches its single
        /// condition.
        /// </summary>
        private bool HandleSailAilDiffEvent(OtfEvent evt)
        {
            bool eventHandled = false;
            IDifferential mix;

            if (Globals.CPCache.AircraftType != ModelType.SAIL)
            {
                return false;
            }

            mix = Globals.CPCache.Sailplane.GetAilDiff();

            if (mix == null)
            {
                return false;
            }

            if (evt.OtfId == mix.Otf.ConditionId)
            {
                mix.Rate[evt.PosIndex] = evt.NewValue;
                eventHandled = true;
            }

            // The object is stored back even when the OtfId did not match, so an unmatched event
            // still causes a Set call.
            if (Globals.CPCache.AircraftType == ModelType.SAIL)
            {
                Globals.CPCache.Sailplane.SetAilDiff(mix);
            }

            return eventHandled;
        }

        /// <summary>
        /// Same sailplane-only pattern as HandleSailAilDiffEvent, applied to the flap differential.
        /// </summary>
        private bool HandleSailFlapDiffEvent(OtfEvent evt)
        {
            bool eventHandled = false;
            IDifferential mix;

            if (Globals.CPCache.AircraftType != ModelType.SAIL)
            {
                return false;
            }

            mix = Globals.CPCache.Sailplane.GetFlapDiff();

            if (mix == null)
            {
                return false;
            }

            if (evt.OtfId == mix.Otf.ConditionId)
            {
                mix.Rate[evt.PosIndex] = evt.NewValue;
                eventHandled = true;
            }

            if (Globals.CPCache.AircraftType == ModelType.SAIL)
            {
                Globals.CPCache.Sailplane.SetFlapDiff(mix);
            }

            return eventHandled;
        }

        /// <summary>
        /// Same sailplane-only pattern, applied to the tip differential.
        /// </summary>
        private bool HandleSailTipDiffEvent(OtfEvent evt)
        {
            bool eventHandled = false;
            IDifferential mix;

            if (Globals.CPCache.AircraftType != ModelType.SAIL)
            {
                return false;
            }

            mix = Globals.CPCache.Sailplane.GetTipDiff();

            if (mix == null)
            {
                return false;
            }

            if (evt.OtfId == mix.Otf.ConditionId)
            {
                mix.Rate[evt.PosIndex] = evt.NewValue;
                eventHandled = true;
            }

            if (Globals.CPCache.AircraftType == ModelType.SAIL)
            {
                Globals.CPCache.Sailplane.SetTipDiff(mix);
            }

            return eventHandled;
        }

        /// <summary>
        /// Returns false for every event, so PFA_GEA events change nothing and are not republished.
        /// </summary>
        private bool HandleGyrAcroEvent(OtfEvent evt)
        {
            bool eventHandled = false;
            return eventHandled;
        }

        /// <summary>
        /// Returns false for every event, so PFA_GVR events change nothing and are not republished.
        /// </summary>
        private bool HandleHeliGovEvent(OtfEvent evt)
        {
            bool eventHandled = false;
            return eventHandled;
        }

        /// <summary>
        /// Returns false for every event, so PFA_GY events change nothing and are not republished.
        /// </summary>
        private bool HandleHeliGyroEvent(OtfEvent evt)
        {
            bool eventHandled = false;
            return eventHandled;
        }

        /// <summary>
        /// Four SOLLAZA function ids share this handler without being told apart. Efmsub[PosIndex]
        /// is the entry written; for flap, flaperon and tiperon, SubFuncType 0 writes the left
        /// field and any other value the right field, while elevator has a single value. Example:
        /// an OtfId matching OtfTiperon with SubFuncType 1 and PosIndex 3 sets
        /// Efmsub[3].TiperonRight.
        /// </summary>
        private bool HandleCamberPresetEvent(OtfEvent evt)
        {
            bool eventHandled = false;
            ISailCamberMix mix;

            if (Globals.CPCache.AircraftType != ModelType.SAIL)
            {
                return false;
            }

            mix = Globals.CPCache.Sailplane.GetCamberPreset();

            if (mix == null)
            {
                return false;
            }

            if (evt.OtfId == mix.OtfFlap.ConditionId)
            {
                if (evt.SubFuncType == 0)
                {
                    mix.Efmsub[evt.PosIndex].FlapLeft = evt.NewValue;
                }
                else
                {
                    mix.Efmsub[evt.PosIndex].FlapRight = evt.NewValue;
                }

                eventHandled = true;
            }
            if (evt.OtfId == mix.OtfFlaperon.ConditionId)
            {
                if (evt.SubFuncType == 0)
                {
                    mix.Efmsub[evt.PosIndex].FlaperonLeft = evt.NewValue;
                }
                else
                {
                    mix.Efmsub[evt.PosIndex].FlaperonRight = evt.NewValue;
                }

                eventHandled = true;
            }
            if (evt.OtfId == mix.OtfTiperon.ConditionId)
            {
                if (evt.SubFuncType == 0)
                {
                    mix.Efmsub[evt.PosIndex].TiperonLeft = evt.NewValue;
                }
                else
                {
                    mix.Efmsub[evt.PosIndex].TiperonRight = evt.NewValue;
                }

                eventHandled = true;
            }
            // Elevator has no left/right pair, so SubFuncType is not checked here.
            if (evt.OtfId == mix.OtfElevator.ConditionId)
            {
                mix.Efmsub[evt.PosIndex].Elevator = evt.NewValue;
                eventHandled = true;
            }

            if (Globals.CPCache.AircraftType == ModelType.SAIL)
            {
                Globals.CPCache.Sailplane.SetCamberPreset(mix);
            }

            return eventHandled;
        }

        /// <summary>
        /// Same left/right scheme as HandleCamberPresetEvent, applied to the mix from GetCamberMix,
        /// but with no elevator condition.
        /// </summary>
        private bool HandleCamberSystemEvent(OtfEvent evt)
        {
            bool eventHandled = false;
            ISailCamberMix mix;

            if (Globals.CPCache.AircraftType != ModelType.SAIL)
            {
                return false;
            }

            mix = Globals.CPCache.Sailplane.GetCamberMix();

            if (mix == null)
            {
                return false;
            }

            if (evt.OtfId == mix.OtfFlap.ConditionId)
            {
                if (evt.SubFuncType == 0)
                {
                    mix.Efmsub[evt.PosIndex].FlapLeft = evt.NewValue;
                }
                else
                {
                    mix.Efmsub[evt.PosIndex].FlapRight = evt.NewValue;
                }

                eventHandled = true;
            }
            if (evt.OtfId == mix.OtfFlaperon.ConditionId)
            {
                if (evt.SubFuncType == 0)
                {
                    mix.Efmsub[evt.PosIndex].FlaperonLeft = evt.NewValue;
                }
                else
                {
                    mix.Efmsub[evt.PosIndex].FlaperonRight = evt.NewValue;
                }

                eventHandled = true;
            }
            if (evt.OtfId == mix.OtfTiperon.ConditionId)
            {
                if (evt.SubFuncType == 0)
                {
                    mix.Efmsub[evt.PosIndex].TiperonLeft = evt.NewValue;
                }
                else
                {
                    mix.Efmsub[evt.PosIndex].TiperonRight = evt.NewValue;
                }

                eventHandled = true;
            }

            if (Globals.CPCache.AircraftType == ModelType.SAIL)
            {
                Globals.CPCache.Sailplane.SetCamberMix(mix);
            }

            return eventHandled;
        }

        /// <summary>
        /// Same flap, flaperon and tiperon left/right scheme, applied to the sailplane mix from
        /// GetEleFlpMix; the three SOLLAZA EFMIX function ids all arrive here without being told
        /// apart.
        /// </summary>
        private bool HandleSailEleFlpEvent(OtfEvent evt)
        {
            bool eventHandled = false;
            ISailEfMix mix;

            if (Globals.CPCache.AircraftType != ModelType.SAIL)
            {
                return false;
            }

            mix = Globals.CPCache.Sailplane.GetEleFlpMix();

            if (mix == null)
            {
                return false;
            }

            if (evt.OtfId == mix.OtfFlap.ConditionId)
            {
                if (evt.SubFuncType == 0)
                {
                    mix.Efmsub[evt.PosIndex].FlapLeft = evt.NewValue;
                }
                else
                {
                    mix.Efmsub[evt.PosIndex].FlapRight = evt.NewValue;
                }

                eventHandled = true;
            }
            if (evt.OtfId == mix.OtfFlaperon.ConditionId)
            {
                if (evt.SubFuncType == 0)
                {
                    mix.Efmsub[evt.PosIndex].FlaperonLeft = evt.NewValue;
                }
                else
                {
                    mix.Efmsub[evt.PosIndex].FlaperonRight = evt.NewValue;
                }

                eventHandled = true;
            }
            if (evt.OtfId == mix.OtfTiperon.ConditionId)
            {
                if (evt.SubFuncType == 0)
                {
                    mix.Efmsub[evt.PosIndex].TiperonLeft = evt.NewValue;
                }
                else
                {
                    mix.Efmsub[evt.PosIndex].TiperonRight = evt.NewValue;
                }

                eventHandled = true;
            }

            if (Globals.CPCache.AircraftType == ModelType.SAIL)
            {
                Globals.CPCache.Sailplane.SetEleFlpMix(mix);
            }

            return eventHandled;
        }

        /// <summary>
        /// ItemIndex selects the sub-mix inside mix.Mix and PosIndex picks the field pair: 0 gives
        /// Left/Right, 1 gives Left1/Right1, 2 gives Left2/Right2, with SubFuncType 0 meaning the
        /// left field. A single condition, OtfLR, guards all of them. Example: ItemIndex 1,
        /// PosIndex 2 and SubFuncType 1 set Mix[1].Right2.
        /// </summary>
        private bool HandleSailAilRudEvent(OtfEvent evt)
        {
            bool eventHandled = false;
            ISailArAf mix;

            if (Globals.CPCache.AircraftType != ModelType.SAIL)
            {
                return false;
            }

            mix = Globals.CPCache.Sailplane.GetArMix();

            if (mix == null)
            {
                return false;
            }

            if (evt.OtfId == mix.OtfLR.ConditionId)
            {
                ISubSailArAf smix = mix.Mix[evt.ItemIndex];

                switch (evt.PosIndex)
                {
                    case 0:
                        if (evt.SubFuncType == 0)
                        {
                            smix.Left = evt.NewValue;
                        }
                        else
                        {
                            smix.Right = evt.NewValue;
                        }
                        break;
                    case 1:
                        if (evt.SubFuncType == 0)
                        {
                            smix.Left1 = evt.NewValue;
                        }
                        else
                        {
                            smix.Right1 = evt.NewValue;
                        }
                        break;
                    case 2:
                        if (evt.SubFuncType == 0)
                        {
                            smix.Left2 = evt.NewValue;
                        }
                        else
                        {
                            smix.Right2 = evt.NewValue;
                        }
                        break;
                }

                // Set whenever OtfLR matches, including for a PosIndex outside 0 to 2 that wrote
                // no field.
                eventHandled = true;
            }

            if (Globals.CPCache.AircraftType == ModelType.SAIL)
            {
                Globals.CPCache.Sailplane.SetArMix(mix);
            }

            return eventHandled;
        }

        /// <summary>
        /// Same ItemIndex, PosIndex and SubFuncType scheme as HandleSailAilRudEvent, applied to the
        /// mix from GetAfMix.
        /// </summary>
        private bool HandleSailAilFlapEvent(OtfEvent evt)
        {
            bool eventHandled = false;
            ISailArAf mix;

            if (Globals.CPCache.AircraftType != ModelType.SAIL)
            {
                return false;
            }

            mix = Globals.CPCache.Sailplane.GetAfMix();

            if (mix == null)
            {
                return false;
            }

            if (evt.OtfId == mix.OtfLR.ConditionId)
            {
                ISubSailArAf smix = mix.Mix[evt.ItemIndex];

                switch (evt.PosIndex)
                {
                    case 0:
                        if (evt.SubFuncType == 0)
                        {
                            smix.Left = evt.NewValue;
                        }
                        else
                        {
                            smix.Right = evt.NewValue;
                        }
                        break;
                    case 1:
                        if (evt.SubFuncType == 0)
                        {
                            smix.Left1 = evt.NewValue;
                        }
                        else
                        {
                            smix.Right1 = evt.NewValue;
                        }
                        break;
                    case 2:
                        if (evt.SubFuncType == 0)
                        {
                            smix.Left2 = evt.NewValue;
                        }
                        else
                        {
                            smix.Right2 = evt.NewValue;
                        }
                        break;
                }

                eventHandled = true;
            }

            if (Globals.CPCache.AircraftType == ModelType.SAIL)
            {
                Globals.CPCache.Sailplane.SetAfMix(mix);
            }

            return eventHandled;
        }
    }
}
