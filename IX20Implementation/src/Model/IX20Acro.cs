/*
 * Keeps a local copy of the acro settings held in an IX20_CHANPROC_ACRO and exposes each block
 * (flap system, mixes, differentials, gyros, pitch curve, multi-engine) through get/set pairs.
 * Getters hand out clones, so callers edit a detached copy and must pass it back through the
 * matching setter for the change to stick. Each setter stores a clone in _Config first and then,
 * when write-through is on and a comms object exists, sends that block with SetField using a
 * per-block GroupId from 10 to 18 and SubGroupId 131.
 */
using IXInterface.CPComms;
using IXInterface.Model;
using System;

namespace IX20Implementation.Model
{
    internal class IX20Acro : IAcro
    {
        /// <summary>
        /// When false, setters only update _Config and nothing is sent, so a run of setter calls
        /// changes only the local copy.
        /// </summary>
        public bool EnableWriteThrough { get; set; } = true;

        /// <summary>
        /// Fixed at 3 and not read by GetGyro or SetGyro, whose bounds come from the length of the
        /// Gyro array in _Config.
        /// </summary>
        public int NumGyros { get; } = 3;

        /// <summary>
        /// May be null; every setter checks it before sending, so a null comms object gives a
        /// local-only model.
        /// </summary>
        private ICPComms _cp;

        /// <summary>
        /// Every getter reads from this, and each setter replaces one block in it before any send.
        /// </summary>
        private CpStructs.IX20_CHANPROC_ACRO _Config;

        public IX20Acro(ICPComms cp, CpStructs.IX20_CHANPROC config)
        {
            _cp = cp;
            // The explicit cast turns the general config into its acro form; all later reads and
            // writes go through this acro value.
            _Config = (CpStructs.IX20_CHANPROC_ACRO)config;
        }
        public IFlapSystem GetFlapSys()
        {
            // Returns a clone, so editing the result leaves _Config unchanged until it is passed
            // to SetFlapSys.
            return _Config.Acro.FlapSys.Clone();
        }

        public int SetFlapSys(IFlapSystem value)
        {
            // The clone is cast to the concrete IX20_FLAP_SYS, so value must clone to that type;
            // storing a clone keeps later edits by the caller out of _Config.
            _Config.Acro.FlapSys = (CpStructs.IX20_FLAP_SYS)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // Sends the stored block, not the caller's object, under GroupId 10 and SubGroupId
                // 131; because the local store happens first, _Config changes even when nothing is
                // sent.
                _cp.SetField(new FieldDataX
                {
                    GroupId = 10,
                    SubGroupId = 131
                }, _Config.Acro.FlapSys);
            }
            // Returns 0 whenever the store completes; the SetField result is not inspected.
            return 0x00;
        }

        public IRaeMix GetRaeMix()
        {
            return _Config.Acro.RaeMix.Clone();
        }

        public int SetRaeMix(IRaeMix value)
        {
            _Config.Acro.RaeMix = (CpStructs.IX20_RAE_MIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // Same write-through pattern as SetFlapSys, with GroupId 11 for this block.
                _cp.SetField(new FieldDataX
                {
                    GroupId = 11,
                    SubGroupId = 131
                }, _Config.Acro.RaeMix);
            }
            return 0x00;
        }

        public IDifferential GetRudderDiff()
        {
            return _Config.Acro.RudderDiff.Clone();
        }

        public int SetRudderDiff(IDifferential value)
        {
            _Config.Acro.RudderDiff = (CpStructs.IX20_DIFFERENTIAL)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // Same pattern, GroupId 12 for the rudder differential.
                _cp.SetField(new FieldDataX
                {
                    GroupId = 12,
                    SubGroupId = 131
                }, _Config.Acro.RudderDiff);
            }
            return 0x00;
        }

        public IPMix GetAilRudMix()
        {
            return _Config.Acro.AilRudMix.Clone();
        }

        public int SetAilRudMix(IPMix value)
        {
            _Config.Acro.AilRudMix = (CpStructs.IX20_PMIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // Same pattern, GroupId 13.
                _cp.SetField(new FieldDataX
                {
                    GroupId = 13,
                    SubGroupId = 131
                }, _Config.Acro.AilRudMix);
            }
            return 0x00;
        }

        public IPMix GetEleFlpMix()
        {
            return _Config.Acro.EleFlpMix.Clone();
        }

        public int SetEleFlpMix(IPMix value)
        {
            _Config.Acro.EleFlpMix = (CpStructs.IX20_PMIX)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // Same pattern, GroupId 14.
                _cp.SetField(new FieldDataX
                {
                    GroupId = 14,
                    SubGroupId = 131
                }, _Config.Acro.EleFlpMix);
            }
            return 0x00;
        }

        public IDifferential GetDifferential()
        {
            return _Config.Acro.Differential.Clone();
        }

        public int SetDifferential(IDifferential value)
        {
            _Config.Acro.Differential = (CpStructs.IX20_DIFFERENTIAL)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // Same pattern, GroupId 15.
                _cp.SetField(new FieldDataX
                {
                    GroupId = 15,
                    SubGroupId = 131
                }, _Config.Acro.Differential);
            }
            return 0x00;
        }

        public IGyroAcro GetGyro(uint index)
        {
            // An out-of-range index throws here, whereas SetGyro reports the same case by
            // returning -1.
            if (index >= _Config.Acro.Gyro.Length)
            {
                throw new InvalidOperationException();
            }
            return _Config.Acro.Gyro[index].Clone();
        }

        public int SetGyro(IGyroAcro value, uint index)
        {
            // Checked against the actual array length; with a three-element array, index 3 returns
            // -1 and neither _Config nor the comms side is touched.
            if (index >= _Config.Acro.Gyro.Length)
            {
                return -1;
            }
            _Config.Acro.Gyro[index] = (CpStructs.IX20_GYRO_ACRO)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // Gyro entries share GroupId 16 and are told apart by GroupIndex; SetGyro(v, 2)
                // sends GroupId 16, GroupIndex 2, SubGroupId 131.
                _cp.SetField(new FieldDataX
                {
                    GroupId = 16,
                    GroupIndex = (byte)index,
                    SubGroupId = 131
                }, _Config.Acro.Gyro[index]);
            }
            return 0x00;
        }

        public IThrottlePitchCurve GetPitCurve()
        {
            return _Config.Acro.PitCurve.Clone();
        }

        public int SetPitCurve(IThrottlePitchCurve value)
        {
            _Config.Acro.PitCurve = (CpStructs.IX20_THR_PIT)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // Same pattern, GroupId 17.
                _cp.SetField(new FieldDataX
                {
                    GroupId = 17,
                    SubGroupId = 131
                }, _Config.Acro.PitCurve);
            }
            return 0x00;
        }

        public IMultiEngine GetMultiEngine()
        {
            return _Config.Acro.MultiEngine.Clone();
        }

        public int SetMultiEngine(IMultiEngine value)
        {
            _Config.Acro.MultiEngine = (CpStructs.IX20_MULT_ENGINE)value.Clone();
            if (EnableWriteThrough && _cp != null)
            {
                // Same pattern, GroupId 18.
                _cp.SetField(new FieldDataX
                {
                    GroupId = 18,
                    SubGroupId = 131
                }, _Config.Acro.MultiEngine);
            }
            return 0x00;
        }
    }
}
