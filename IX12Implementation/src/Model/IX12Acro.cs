/*
 * Holds the acro channel-processing settings for an IX12 and lets callers read and replace each
 * section: flap system, mixes, differentials, gyros, pitch curve and multi-engine. Every getter
 * reads from the single stored configuration and returns a Clone of the section. Every setter
 * first stores a Clone of the given value, then sends that stored section through the comms link
 * with an UPDATE command, but only when write-through is on and a link exists. Setters return 0 on
 * success; only SetGyro can return -1.
 */
using IXInterface.CPComms;
using IXInterface.Model;

namespace IX12Implementation.Model
{
    public class IX12Acro : IAcro
    {
        /// <summary>
        /// May be null. Setters then change only the local configuration and send nothing.
        /// </summary>
        private ICPComms _cp;
        /// <summary>
        /// The one configuration all getters read and all setters write. It starts as the
        /// constructor's argument cast to the acro form.
        /// </summary>
        private CpStructs.IX12_CHANPROC_ACRO _Config;

        /// <summary>
        /// When false, setters update only _Config. This lets a caller change several sections
        /// without one message per change.
        /// </summary>
        public bool EnableWriteThrough { get; set; } = true;
        /// <summary>
        /// Fixed at 3. The gyro index checks use the length of the Gyro array, not this value.
        /// </summary>
        public int NumGyros { get; } = 3;

        public IX12Acro(ICPComms cp, CpStructs.IX12_CHANPROC config)
        {
            _cp = cp;
            // The cast must succeed for the configuration passed in, or the constructor fails
            // before any field is set.
            _Config = (CpStructs.IX12_CHANPROC_ACRO)config;
        }

        public IFlapSystem GetFlapSys()
        {
            // Returns the result of Clone, not the stored field. Changes go back only through
            // SetFlapSys.
            return _Config.Acro.FlapSys.Clone();
        }

        public int SetFlapSys(IFlapSystem value)
        {
            // The section is stored before it is sent, so the message carries exactly what _Config
            // now holds. The cast requires value's Clone to yield the IX12 struct type.
            _Config.Acro.FlapSys = (CpStructs.IX12_FLAP_SYS)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // GroupId picks the section and SubGroupId marks the message as an update. The
                // result of SetField is not checked.
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)MMTskT.ACRO_FLAPSYS,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Acro.FlapSys);
            }
            // Returns 0 even when nothing was sent because write-through was off or _cp was null.
            return 0;
        }

        public IRaeMix GetRaeMix()
        {
            return _Config.Acro.RaeMix.Clone();
        }

        public int SetRaeMix(IRaeMix value)
        {
            // Follows the same store-then-send order as SetFlapSys, but for the
            // rudder/aileron/elevator mix section.
            _Config.Acro.RaeMix = (CpStructs.IX12_RAE_MIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)MMTskT.ACRO_RAEMIX,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Acro.RaeMix);
            }
            return 0;
        }

        public IDifferential GetRudderDiff()
        {
            return _Config.Acro.RudderDiff.Clone();
        }

        public int SetRudderDiff(IDifferential value)
        {
            // RudderDiff and Differential share the IX12_DIFFERENTIAL type but go out under
            // different group ids.
            _Config.Acro.RudderDiff = (CpStructs.IX12_DIFFERENTIAL)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)MMTskT.ACRO_RUDDERDIFF,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Acro.RudderDiff);
            }
            return 0;
        }

        public IPMix GetAilRudMix()
        {
            return _Config.Acro.AilRudMix.Clone();
        }

        public int SetAilRudMix(IPMix value)
        {
            // AilRudMix and EleFlpMix are both IX12_PMIX sections, told apart only by group id.
            _Config.Acro.AilRudMix = (CpStructs.IX12_PMIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)MMTskT.ACRO_AILRUDMIX,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Acro.AilRudMix);
            }
            return 0;
        }

        public IPMix GetEleFlpMix()
        {
            return _Config.Acro.EleFlpMix.Clone();
        }

        public int SetEleFlpMix(IPMix value)
        {
            _Config.Acro.EleFlpMix = (CpStructs.IX12_PMIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)MMTskT.ACRO_ELEFLPMIX,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Acro.EleFlpMix);
            }
            return 0;
        }

        public IDifferential GetDifferential()
        {
            return _Config.Acro.Differential.Clone();
        }

        public int SetDifferential(IDifferential value)
        {
            _Config.Acro.Differential = (CpStructs.IX12_DIFFERENTIAL)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)MMTskT.ACRO_DIFFERENTIAL,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Acro.Differential);
            }
            return 0;
        }

        public IGyroAcro GetGyro(uint index)
        {
            // For example, with a three-entry Gyro array, index 3 throws here. Because index is
            // unsigned, negatives cannot occur.
            if (index >= _Config.Acro.Gyro.Length)
                throw new System.InvalidOperationException($"Index ({index}) out of range");
            return _Config.Acro.Gyro[index].Clone();
        }

        public int SetGyro(IGyroAcro value, uint index)
        {
            // An index out of range gives -1 here, while GetGyro throws. Nothing is stored or
            // sent.
            if (index >= _Config.Acro.Gyro.Length)
                return -1;
            
            _Config.Acro.Gyro[index] = (CpStructs.IX12_GYRO_ACRO)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // The only message that sets GroupIndex, so the receiver can tell which gyro entry
                // changed.
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)MMTskT.ACRO_GYRO,
                    GroupIndex = (byte)index,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Acro.Gyro[index]);
            }
            return 0;
        }

        public IThrottlePitchCurve GetPitCurve()
        {
            return _Config.Acro.PitCurve.Clone();
        }

        public int SetPitCurve(IThrottlePitchCurve value)
        {
            // The pitch curve is stored and sent as an IX12_THR_PIT section.
            _Config.Acro.PitCurve = (CpStructs.IX12_THR_PIT)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)MMTskT.ACRO_PITCURVE,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Acro.PitCurve);
            }
            return 0;
        }

        public IMultiEngine GetMultiEngine()
        {
            return _Config.Acro.MultiEngine.Clone();
        }

        public int SetMultiEngine(IMultiEngine value)
        {
            // Sent under ACRO_MULTENGINE. It returns 0 whether or not write-through ran.
            _Config.Acro.MultiEngine = (CpStructs.IX12_MULT_ENGINE)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                _cp.SetField(new FieldDataX()
                {
                    GroupId = (byte)MMTskT.ACRO_MULTENGINE,
                    SubGroupId = (byte)CP_CmdCode.UPDATE
                },
                             _Config.Acro.MultiEngine);
            }
            return 0;
        }
    }
}
