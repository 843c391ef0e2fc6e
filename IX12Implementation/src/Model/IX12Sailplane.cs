/*
 * Exposes the sailplane settings held in a shared IX12_CHANPROC_SAIL and can send each changed
 * record to the device. Getters return clones and setters store clones, so later edits to a
 * caller's object never reach the configuration or the device. After storing, a setter may send
 * the stored record with an UPDATE sub-group under that record's own group id. Sending needs both
 * EnableWriteThrough and a non-null comms object; otherwise only the in-memory configuration
 * changes. Every setter returns 0, including when nothing is sent.
 */
using IXInterface.Constants;
using IXInterface.CPComms;
using IXInterface.Model;

namespace IX12Implementation.Model
{
    public class IX12Sailplane : ISailplane
    {
        /// <summary>
        /// Optional; null leaves the class working on the local configuration only.
        /// </summary>
        private ICPComms _cp;
        private CpStructs.IX12_CHANPROC_SAIL _Config;

        /// <summary>
        /// Defaults to true. Switching it off makes every setter local-only; SetCrowMix is
        /// local-only either way.
        /// </summary>
        public bool EnableWriteThrough { get; set; } = true;

        /// <summary>
        /// config must be an IX12_CHANPROC_SAIL instance, otherwise the cast throws
        /// InvalidCastException. It is held by reference, so changes here are visible to other
        /// holders of the same object.
        /// </summary>
        public IX12Sailplane(ICPComms cp, CpStructs.IX12_CHANPROC config)
        {
            _cp = cp;
            _Config = (CpStructs.IX12_CHANPROC_SAIL)config;
        }

        public IFlapSystem GetFlapSys()
        {
            return _Config.Sailplane.FlapSys.Clone();
        }

        public int SetFlapSys(IFlapSystem value)
        {
            // Storing first means the configuration holds the new record even if the send throws.
            _Config.Sailplane.FlapSys = (CpStructs.IX12_FLAP_SYS)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_SAIL_FLAP_SYS,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Sailplane.FlapSys);
            }
            return 0;
        }

        public IRaeMix GetRaeMix()
        {
            return _Config.Sailplane.RaeMix.Clone();
        }

        public int SetRaeMix(IRaeMix value)
        {
            _Config.Sailplane.RaeMix = (CpStructs.IX12_RAE_MIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_SAIL_RAE_MIX,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Sailplane.RaeMix);
            }
            return 0;
        }

        public IDifferential GetRudderDiff()
        {
            return _Config.Sailplane.RudderDiff.Clone();
        }

        public int SetRudderDiff(IDifferential value)
        {
            // Rudder, aileron, flap and tip differentials all use IX12_DIFFERENTIAL. Each setter
            // writes its own slot and group id, so changing one never sends the others.
            _Config.Sailplane.RudderDiff = (CpStructs.IX12_DIFFERENTIAL)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_SAIL_RUDDER_DIFF,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Sailplane.RudderDiff);
            }
            return 0;
        }

        /// <summary>
        /// Reads work as for the other records even though writes stay local.
        /// </summary>
        public IPMix GetCrowMix()
        {
            return _Config.Sailplane.CrowMix.Clone();
        }

        /// <summary>
        /// The crow mix is not part of the CP image, so it is kept here only and never written
        /// through.
        /// </summary>
        public int SetCrowMix(IPMix value)
        {
            // A value whose Clone is not an IX12_PMIX makes the cast throw InvalidCastException
            // before anything changes.
            _Config.Sailplane.CrowMix = (CpStructs.IX12_PMIX)value.Clone();
            return 0;
        }

        public IThrottlePitchCurve GetFlpEleMix()
        {
            return _Config.Sailplane.FlpEleMix.Clone();
        }

        /// <summary>
        /// The flap-to-elevator mix reuses the curve type IX12_THR_PIT, so it is taken and returned
        /// as IThrottlePitchCurve.
        /// </summary>
        public int SetFlpEleMix(IThrottlePitchCurve value)
        {
            _Config.Sailplane.FlpEleMix = (CpStructs.IX12_THR_PIT)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_SAIL_FLPELE_MIX,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Sailplane.FlpEleMix);
            }
            return 0;
        }

        public ISailEfMix GetEleFlpMix()
        {
            return _Config.Sailplane.EleFlpMix.Clone();
        }

        /// <summary>
        /// Elevator-to-flap uses its own IX12_SAIL_EFMIX type, not the curve type used by
        /// SetFlpEleMix.
        /// </summary>
        public int SetEleFlpMix(ISailEfMix value)
        {
            _Config.Sailplane.EleFlpMix = (CpStructs.IX12_SAIL_EFMIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_SAIL_ELEFLP_MIX,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Sailplane.EleFlpMix);
            }
            return 0;
        }

        public ISailArAf GetArMix()
        {
            return _Config.Sailplane.ArMix.Clone();
        }

        public int SetArMix(ISailArAf value)
        {
            // ArMix and AfMix share IX12_SAIL_AR_AF but sit in separate slots with separate group
            // ids.
            _Config.Sailplane.ArMix = (CpStructs.IX12_SAIL_AR_AF)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_SAIL_AR_MIX,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Sailplane.ArMix);
            }
            return 0;
        }

        public ISailArAf GetAfMix()
        {
            return _Config.Sailplane.AfMix.Clone();
        }

        public int SetAfMix(ISailArAf value)
        {
            _Config.Sailplane.AfMix = (CpStructs.IX12_SAIL_AR_AF)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_SAIL_AF_MIX,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Sailplane.AfMix);
            }
            return 0;
        }

        public IDifferential GetAilDiff()
        {
            return _Config.Sailplane.AilDiff.Clone();
        }

        public int SetAilDiff(IDifferential value)
        {
            // Sends the aileron differential under its own group id; nothing else in the
            // configuration is touched.
            _Config.Sailplane.AilDiff = (CpStructs.IX12_DIFFERENTIAL)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_SAIL_AIL_DIFF,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Sailplane.AilDiff);
            }
            return 0;
        }

        public IDifferential GetFlapDiff()
        {
            return _Config.Sailplane.FlapDiff.Clone();
        }

        public int SetFlapDiff(IDifferential value)
        {
            _Config.Sailplane.FlapDiff = (CpStructs.IX12_DIFFERENTIAL)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_SAIL_FLAP_DIFF,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Sailplane.FlapDiff);
            }
            return 0;
        }

        public IDifferential GetTipDiff()
        {
            return _Config.Sailplane.TipDiff.Clone();
        }

        public int SetTipDiff(IDifferential value)
        {
            // The tip differential follows the same store-then-send order as the others.
            _Config.Sailplane.TipDiff = (CpStructs.IX12_DIFFERENTIAL)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_SAIL_TIP_DIFF,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Sailplane.TipDiff);
            }
            return 0;
        }

        public ISailCamberMix GetCamberMix()
        {
            return _Config.Sailplane.CamberMix.Clone();
        }

        public int SetCamberMix(ISailCamberMix value)
        {
            // CamberMix and CamberPreset share IX12_SAIL_CAMBER_MIX, and each setter sends only
            // its own record.
            _Config.Sailplane.CamberMix = (CpStructs.IX12_SAIL_CAMBER_MIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_SAIL_CAMBER_MIX,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Sailplane.CamberMix);
            }
            return 0;
        }

        public ISailCamberMix GetCamberPreset()
        {
            return _Config.Sailplane.CamberPreset.Clone();
        }

        public int SetCamberPreset(ISailCamberMix value)
        {
            _Config.Sailplane.CamberPreset = (CpStructs.IX12_SAIL_CAMBER_MIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // The record sent is the stored clone, so the device receives exactly what
                // GetCamberPreset will later return a copy of.
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)GroupId.SG3_ID_SAIL_CAMBER_PRESET,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Sailplane.CamberPreset);
            }
            return 0;
        }
    }
}
