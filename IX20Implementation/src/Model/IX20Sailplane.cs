/*
 * Keeps the sailplane part of a channel-processing config as a local record and mirrors each
 * change to the channel processor, with the same clone-on-get, clone-on-set and optional
 * write-through as the multirotor holder. Each setter stores Clone() of the caller's value, cast
 * to its CpStructs record type. It then sends the stored record with SetField when
 * EnableWriteThrough is on and the link is not null. No field is indexed, so GroupIndex is never
 * set, and every setter returns 0. The GroupIds follow a fixed table rather than the order of the
 * methods.
 */
using IXInterface.CPComms;
using IXInterface.Model;
using System;

namespace IX20Implementation.Model
{
    /// <summary>
    /// Holds the sailplane section of a channel-processing config, in the way IX20Acro holds
    /// the acro section. The sail records use GroupId 30 through 42, one per field, with
    /// SubGroupId 131.
    /// </summary>
    internal class IX20Sailplane : ISailplane
    {
        /// <summary>
        /// Turning this off lets a caller change several records locally with no traffic to the
        /// channel processor.
        /// </summary>
        public bool EnableWriteThrough { get; set; } = true;

        /// <summary>
        /// Null is allowed; setters then only update _Config.
        /// </summary>
        private ICPComms _cp;

        /// <summary>
        /// The only store of the sailplane records: getters clone from it, and write-through sends
        /// from it.
        /// </summary>
        private CpStructs.IX20_CHANPROC_SAIL _Config;

        /// <summary>
        /// Any other channel-processing config than the sailplane variant throws
        /// InvalidCastException here.
        /// </summary>
        public IX20Sailplane(ICPComms cp, CpStructs.IX20_CHANPROC config)
        {
            _cp = cp;
            _Config = (CpStructs.IX20_CHANPROC_SAIL)config;
        }

        /// <summary>
        /// Each getter returns its record as the same interface type its setter takes, so a record
        /// read here can be handed back to its setter.
        /// </summary>
        public IFlapSystem GetFlapSys()
        {
            return _Config.Sailplane.FlapSys.Clone();
        }

        public int SetFlapSys(IFlapSystem value)
        {
            // The cast throws InvalidCastException when value's Clone() is another record type,
            // before anything is stored or sent; every setter below works the same way.
            _Config.Sailplane.FlapSys = (CpStructs.IX20_FLAP_SYS)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // GroupIds by record: FlapSys 30, RaeMix 31, RudderDiff 32, AilDiff 33, FlapDiff
                // 34, TipDiff 35, FlpEleMix 36, EleFlpMix 37, ArMix 38, AfMix 39, CamberMix 40,
                // CamberPreset 41, CrowMix 42.
                _cp.SetField(new FieldDataX
                {
                    GroupId = 30,
                    SubGroupId = 131
                }, _Config.Sailplane.FlapSys);
            }
            return 0x00;
        }

        public IRaeMix GetRaeMix()
        {
            return _Config.Sailplane.RaeMix.Clone();
        }

        public int SetRaeMix(IRaeMix value)
        {
            _Config.Sailplane.RaeMix = (CpStructs.IX20_RAE_MIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 31,
                    SubGroupId = 131
                }, _Config.Sailplane.RaeMix);
            }
            return 0x00;
        }

        public IDifferential GetRudderDiff()
        {
            return _Config.Sailplane.RudderDiff.Clone();
        }

        public int SetRudderDiff(IDifferential value)
        {
            _Config.Sailplane.RudderDiff = (CpStructs.IX20_DIFFERENTIAL)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 32,
                    SubGroupId = 131
                }, _Config.Sailplane.RudderDiff);
            }
            return 0x00;
        }

        public IPMix GetCrowMix()
        {
            return _Config.Sailplane.CrowMix.Clone();
        }

        public int SetCrowMix(IPMix value)
        {
            _Config.Sailplane.CrowMix = (CpStructs.IX20_PMIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // CrowMix takes the last GroupId, 42, though its methods come fourth in this
                // class, so a GroupId cannot be read off the method order.
                _cp.SetField(new FieldDataX
                {
                    GroupId = 42,
                    SubGroupId = 131
                }, _Config.Sailplane.CrowMix);
            }
            return 0x00;
        }

        public IThrottlePitchCurve GetFlpEleMix()
        {
            return _Config.Sailplane.FlpEleMix.Clone();
        }

        /// <summary>
        /// The flap-to-elevator mix is held in the throttle-pitch curve record type IX20_THR_PIT,
        /// so callers pass an IThrottlePitchCurve.
        /// </summary>
        public int SetFlpEleMix(IThrottlePitchCurve value)
        {
            _Config.Sailplane.FlpEleMix = (CpStructs.IX20_THR_PIT)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 36,
                    SubGroupId = 131
                }, _Config.Sailplane.FlpEleMix);
            }
            return 0x00;
        }

        public ISailEfMix GetEleFlpMix()
        {
            return _Config.Sailplane.EleFlpMix.Clone();
        }

        public int SetEleFlpMix(ISailEfMix value)
        {
            _Config.Sailplane.EleFlpMix = (CpStructs.IX20_SAIL_EFMIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 37,
                    SubGroupId = 131
                }, _Config.Sailplane.EleFlpMix);
            }
            return 0x00;
        }

        public ISailArAf GetArMix()
        {
            return _Config.Sailplane.ArMix.Clone();
        }

        /// <summary>
        /// ArMix and AfMix share the IX20_SAIL_AR_AF type and differ only in GroupId, 38 against
        /// 39.
        /// </summary>
        public int SetArMix(ISailArAf value)
        {
            _Config.Sailplane.ArMix = (CpStructs.IX20_SAIL_AR_AF)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 38,
                    SubGroupId = 131
                }, _Config.Sailplane.ArMix);
            }
            return 0x00;
        }

        public ISailArAf GetAfMix()
        {
            return _Config.Sailplane.AfMix.Clone();
        }

        public int SetAfMix(ISailArAf value)
        {
            _Config.Sailplane.AfMix = (CpStructs.IX20_SAIL_AR_AF)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 39,
                    SubGroupId = 131
                }, _Config.Sailplane.AfMix);
            }
            return 0x00;
        }

        public IDifferential GetAilDiff()
        {
            return _Config.Sailplane.AilDiff.Clone();
        }

        /// <summary>
        /// AilDiff, FlapDiff and TipDiff are IX20_DIFFERENTIAL records like RudderDiff, and are
        /// sent as GroupIds 33, 34 and 35.
        /// </summary>
        public int SetAilDiff(IDifferential value)
        {
            _Config.Sailplane.AilDiff = (CpStructs.IX20_DIFFERENTIAL)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 33,
                    SubGroupId = 131
                }, _Config.Sailplane.AilDiff);
            }
            return 0x00;
        }

        public IDifferential GetFlapDiff()
        {
            return _Config.Sailplane.FlapDiff.Clone();
        }

        public int SetFlapDiff(IDifferential value)
        {
            _Config.Sailplane.FlapDiff = (CpStructs.IX20_DIFFERENTIAL)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 34,
                    SubGroupId = 131
                }, _Config.Sailplane.FlapDiff);
            }
            return 0x00;
        }

        public IDifferential GetTipDiff()
        {
            return _Config.Sailplane.TipDiff.Clone();
        }

        public int SetTipDiff(IDifferential value)
        {
            _Config.Sailplane.TipDiff = (CpStructs.IX20_DIFFERENTIAL)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 35,
                    SubGroupId = 131
                }, _Config.Sailplane.TipDiff);
            }
            return 0x00;
        }

        public ISailCamberMix GetCamberMix()
        {
            return _Config.Sailplane.CamberMix.Clone();
        }

        /// <summary>
        /// CamberMix and CamberPreset share IX20_SAIL_CAMBER_MIX; the mix goes to GroupId 40 and
        /// the preset to 41.
        /// </summary>
        public int SetCamberMix(ISailCamberMix value)
        {
            _Config.Sailplane.CamberMix = (CpStructs.IX20_SAIL_CAMBER_MIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 40,
                    SubGroupId = 131
                }, _Config.Sailplane.CamberMix);
            }
            return 0x00;
        }

        public ISailCamberMix GetCamberPreset()
        {
            return _Config.Sailplane.CamberPreset.Clone();
        }

        public int SetCamberPreset(ISailCamberMix value)
        {
            _Config.Sailplane.CamberPreset = (CpStructs.IX20_SAIL_CAMBER_MIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX
                {
                    GroupId = 41,
                    SubGroupId = 131
                }, _Config.Sailplane.CamberPreset);
            }
            // Always 0; no setter in this class returns -1, since none takes an index.
            return 0x00;
        }
    }
}
