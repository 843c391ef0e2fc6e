/*
 * Keeps an in-memory copy of the current model's channel-processor configuration, runtime trims,
 * stick, servo and switch warnings and model info, and moves it to and from the device behind _cp.
 * LoadCache pulls everything into the caches and LoadModel pushes the caches back. Both first stop
 * the channel monitor timer and set the transmit lock, then restore them, and report percent
 * progress through LoadCacheProgress. RegisterEventHandlers subscribes to trim and flight-mode
 * events so that the trim cache and the tracked flight mode follow the device. The other methods
 * read or write single device fields addressed by group and subgroup ids, and the warning setters
 * change the cache before writing the whole array to the device.
 */
using AirWare.ChannelProcessor;
using IXInterface;
using IXInterface.CPComms;
using IXInterface.Model;
using IXInterface.SupportStructs;
using ModelLib.Bind;
using ModelLib.Common;
using Shared;
using Shared.Events;
using System;
using System.Text;
using System.Threading.Tasks;
using Shared.DataStructures;
using Constants = IXInterface.Constants;

namespace ModelLib.GenericModel
{
    public class CurModel
    {
        /// <summary>
        /// Created by the factory in the constructor. PullFromCP fills it, PushToCP sends it, and
        /// its serialized bytes feed CPCacheCRC and the legacy export.
        /// </summary>
        public IChanProc _CPConfig { get; set; }

        private const int NumServos = 12;

        private IXInterface.CPComms.ICPComms _cp;
        private ICPWarnings _warn;
        /// <summary>
        /// Seeded in RegisterEventHandlers from the FMD device position and then updated by
        /// flight-mode events. Used as the default flight mode for trim lookups.
        /// </summary>
        private int _curFlightMode = 0;

        public ModelInfo ModelInfoCache { get; set; } = new ModelInfo();
        /// <summary>
        /// LoadCache replaces this object, UpdateTrimCache fills it from bytes, and trim click
        /// events update single entries in it.
        /// </summary>
        public RuntimeTrims _runtimeTrimCache { get; set; } = new RuntimeTrims();
        /// <summary>
        /// Raised with percent values by LoadCache, LoadModel and PullDefaultModel, and also handed
        /// to the _CPConfig pull and push methods so they can report their own steps.
        /// </summary>
        public event EventHandler<int> LoadCacheProgress;
        /// <summary>
        /// Filled by LoadCache, written to the device by LoadModel, and edited one element at a
        /// time by the Set*Warning methods.
        /// </summary>
        public STRU_WARNINGS _warningsCache { get; set; } = new STRU_WARNINGS();

        public CurModel(ICPComms cp)
        {
            _cp = cp;
            _CPConfig = ChanProcFactory.NewChanProc(cp);
            _warn = ChanProcFactory.NewWarnings(cp);
        }

        public void RegisterEventHandlers(ICPEvents cpEvents)
        {
            // The trim subscription is made before the flight mode is seeded, so a trim event
            // arriving in between is filed under the initial flight mode 0.
            cpEvents.GetTrimEventObservable().Subscribe(OnTrimEvent);
            _curFlightMode = _cp.GetDevicePosition(IXInterface.Constants.DEVID.FMD);
            cpEvents.GetFlightModeChangedObservable().Subscribe(OnFlightModeEvent);
            
        }

        private void OnTrimEvent(TrimClickEvent evt)
        {
            // Event trim ids are 1-based. Index 0 maps to DEVID 150, so event trim 1 becomes DEVID
            // 150. Ids outside 1..NumTrims are ignored.
            int trimIdx = evt.TrimId - 1;
            if (trimIdx >=0 && trimIdx < _CPConfig.NumTrims)
            {
                IXInterface.Constants.DEVID trimId = (IXInterface.Constants.DEVID) (trimIdx + 150);
                int fMode = GetFModeForTrim(trimId, _curFlightMode);                
                // The cache is keyed by the event's 1-based id together with the flight mode
                // chosen for that trim.
                _runtimeTrimCache.UpdateTrimClick(evt.TrimId, (short)evt.ClicksAwayFromZero, fMode);
            }
        }

        private void OnFlightModeEvent(FlightModeEvent evt)
        {
            _curFlightMode = evt.FlightMode;
        }


        public int GetTrimPercentage(IXInterface.Constants.DEVID trimId, int fMode = -1)
        {
            int trimPercentage = 0;
            IThrottlePitchCurve thrConfg = _CPConfig.GetThrCurve();
            // Only the first trim (DEVID 150) is handled this way. When the throttle curve's
            // trimmer is one of Z1 to Z8, the value comes from that device output rather than from
            // stored clicks.
            if ((int)trimId == 150 && thrConfg.TrimmerId >= IXInterface.Constants.DEVID.Z1 && thrConfg.TrimmerId <= IXInterface.Constants.DEVID.Z8  )
            {
                // Math.Round uses banker's rounding. For example, an output of 150 gives 50, and
                // an output of 7 gives 2.33, which rounds to 2.
                trimPercentage = (int)Math.Round(_cp.GetOutputValue(thrConfg.TrimmerId)/3.0);
            }
            else
            {
                // -1 means "use the tracked flight mode". GetFModeForTrim then collapses this to 0
                // for trims that are not per flight mode.
                if (fMode == -1)
                {
                    fMode = _curFlightMode;
                }
                int savedFMode = GetFModeForTrim(trimId, fMode);
                short trimClick = _runtimeTrimCache.GetTrimClicksForFMode(trimId, savedFMode);

                int trimIdx = (int)trimId - 150;
                if (trimIdx >= 0 && trimIdx < _CPConfig.NumTrims)
                {
                    int stepSize = (int)_CPConfig.GetTrim(trimId).TrimStepSize;
                    // Step sizes 253, 254 and 255 are replaced by TrimLimit[1], which makes each
                    // click worth 100 percent.
                    if(stepSize == 253 || stepSize == 254 || stepSize == 255)
                    {
                        stepSize = IXInterface.Constants.TrimSetupConstants.TrimLimit[1];
                    }
                    // With stepSize L equal to TrimLimit[1], this is clicks * L / (L / 100), so 3
                    // clicks give 300. The product is an int, the division is a double, and the
                    // cast truncates toward zero.
                    trimPercentage = (int) (trimClick * stepSize / (IXInterface.Constants.TrimSetupConstants.TrimLimit[1] / 100.0));
                }
            }
            return trimPercentage;
        }

        /// <summary>
        /// Returns the flight-mode slot to store or read a trim under. The result is fMode when the
        /// trim's bit is set in TrimTypeMask, and 0 when it is not.
        /// </summary>
        private int GetFModeForTrim(IXInterface.Constants.DEVID trimId, int fMode)
        {
            uint TrimMask = _CPConfig.TrimTypeMask;

            // Out-of-range trim ids are clamped to the first or last trim instead of rejected. For
            // example, with 4 trims, DEVID 160 uses index 3.
            int trimIdx = (int)trimId - 150;
            if (trimIdx < 0)
            {
                trimIdx = 0;
            }
            else if (trimIdx >= _CPConfig.NumTrims)
            {
                trimIdx = _CPConfig.NumTrims - 1;
            }

            // For trim index 2 the bit is 0b100. If TrimTypeMask is 0b101, that trim is per flight
            // mode.
            uint trimBit = (uint)(1 << (trimIdx));
            if ((TrimMask & trimBit) != 0)
            {
                return CheckFMode(fMode);
            }
            else
            {
                return 0;
            }
        }

        private int CheckFMode(int fMode)
        {
            // Flight modes outside 0..9 fall back to slot 0.
            if (fMode < 0 || fMode >= 10)
            {
                return 0;
            }
            return fMode;
        }

        public RuntimeTrims GetRuntimeTrims()
        {
            if(_cp.IsInitialized())
            {
                // Builds a fresh object instead of changing the cache. The caller decides whether
                // to store the result, as LoadCache does.
                RuntimeTrims newTrimRuntime = new RuntimeTrims();
                IFieldData dataField = RuntimeTrims.FieldData();
                // The base trim block and the extended trim block are each read as 60 words.
                short[] rawTrim = new short[60];
                _cp.ReadWordsWithRetry(dataField, rawTrim, 0);
                newTrimRuntime.UpdateTrims(rawTrim);

                FieldDataX dataFieldEx = RuntimeTrims.FieldDataEx();
                short[] rawTrimEx = new short[60];
                _cp.ReadWordsWithRetry(dataFieldEx, rawTrimEx, 0);
                newTrimRuntime.UpdateTrimsEx(rawTrimEx);

                return newTrimRuntime;
            }
            // When the device is not initialized, the caller gets empty trims rather than null.
            return new RuntimeTrims();
        }
        public void SetRuntimeTrims(RuntimeTrims trims)
        {
            // Does nothing when the device is not initialized or trims is null. Otherwise both the
            // base and extended blocks are written.
            if(_cp.IsInitialized() && trims != null)
            {
                IFieldData dataField = RuntimeTrims.FieldData();
                short[] rawTrim = trims.GetTrims();
                _cp.SetFieldWords(dataField, rawTrim);

                FieldDataX dataFieldEx = RuntimeTrims.FieldDataEx();
                short[] rawTrimEx = trims.GetTrimsEx();
                _cp.SetFieldWords(dataFieldEx, rawTrimEx);
            }
        }

        public ModelInfo PullModelInfo()
        {
            // Returned unchanged, with default values, when the device is not initialized.
            ModelInfo info = new ModelInfo();
            if (_cp.IsInitialized())
            {
                var rec = _cp.GetCPField<REC_Curmodel_2CPU>(REC_Curmodel_2CPU.FieldData());
                info = ModelInfo.FromRecord(rec);
            }
            return info;
        }

        public bool LoadCache()
        {
            bool res = false;
            if (_cp != null)
            {
                bool savedTransmitLock = false;
                int progress = 0;
                // The monitor timer is stopped and the transmit lock taken before the bulk reads.
                // The previous lock state is saved so it can be restored afterwards, and the 50 ms
                // wait follows the lock change.
                _cp.StopChannelMonitorTimer();
                savedTransmitLock = _cp.setTransmitLock(true);
                Task.Delay(50).Wait();
                int curProgress = 0;

                // A negative result means failure. Otherwise the result is the step count already
                // used, and the five cache reads below add five more steps.
                int result = _CPConfig.PullFromCP(LoadCacheProgress, 5);
                if (result < 0)
                {
                    SollazaLogger.WriteLine("ERROR: Pull from CP failed");
                }
                else
                {
                    curProgress = result;
                    // For example, with result 20, maxProgress is 25 and the five reads report 80,
                    // 84, 88, 92 and 96 percent. The closing check then sends 100.
                    int maxProgress = result + 5;
                    _runtimeTrimCache = GetRuntimeTrims();
                    progress = curProgress * 100 / maxProgress;
                    LoadCacheProgress?.Invoke(this, progress);
                    curProgress++;

                    // Passing true reads from the device instead of returning copies of the cache
                    // being rebuilt.
                    _warningsCache.sticks = GetAllStickWarnings(true);
                    progress = curProgress * 100 / maxProgress;
                    LoadCacheProgress?.Invoke(this, progress);
                    curProgress++;

                    _warningsCache.servos = GetAllServoWarnings(true);
                    progress = curProgress * 100 / maxProgress;
                    LoadCacheProgress?.Invoke(this, progress);
                    curProgress++;

                    _warningsCache.switches = GetAllSwitchWarnings(true);
                    progress = curProgress * 100 / maxProgress;
                    LoadCacheProgress?.Invoke(this, progress);
                    curProgress++;

                    ModelInfoCache = PullModelInfo();
                    progress = curProgress * 100 / maxProgress;
                    LoadCacheProgress?.Invoke(this, progress);
                    curProgress++;
                    res = true;
                }
                // After a failed pull, progress is still 0, so listeners still receive a final
                // 100.
                if (progress < 100)
                {
                    LoadCacheProgress?.Invoke(this, 100);
                }
                // The lock and timer are restored whether the pull succeeded or failed.
                _cp.setTransmitLock(savedTransmitLock);
                _cp.StartChannelMonitorTimer();
            }
            return res;
        }

        public bool LoadModel()
        {
            bool res = false;
            // Needs both the comms object and the warnings object. If either is null, nothing is
            // sent and the method returns false.
            if (_cp != null && _warn != null)
            {
                int progress = 0;
                bool savedTransmitLock = false;

                // A failure while stopping, locking or halting is only logged, and the push goes
                // ahead anyway.
                try
                {
                    _cp.StopChannelMonitorTimer();
                    savedTransmitLock = _cp.setTransmitLock(true);

                    _cp.SetProcessingState(Constants.ProcessingState.Halted);
                }
                catch(Exception e)
                {
                    SollazaLogger.WriteLine(e.Message);
                }
                Task.Delay(50).Wait();

                int maxProgress    = 4;
                int curProgress     = 0;

                // Written with 2 before the push and with 1 after it, on both the success and
                // failure paths.
                FieldDataX field = new FieldDataX
                {
                    GroupId = 0x99,
                    SubGroupId = 0x02
                };
                _cp.SetField<int>(field, 2);

                // maxProgress covers the four steps after the push. The push returns the number of
                // steps it used.
                int result = _CPConfig.PushToCP(LoadCacheProgress, maxProgress);
                if (result < 0)
                {
                    SollazaLogger.WriteLine("ERROR: PUsh to CP failed");
                }
                else
                {
                    curProgress = result ;
                    // For example, with result 10, maxProgress becomes 14 and the four steps
                    // report 71, 78, 85 and 92 percent.
                    maxProgress += result;
                    _warn.SetAllStickWarnings(_warningsCache.sticks);
                    progress = curProgress * 100 / maxProgress;
                    LoadCacheProgress?.Invoke(this, progress);
                    curProgress++;


                    _warn.SetAllServoWarnings(_warningsCache.servos);
                    progress = curProgress * 100 / maxProgress;
                    LoadCacheProgress?.Invoke(this, progress);
                    curProgress++;

                    _warn.SetAllSwitchWarnings(_warningsCache.switches);
                    progress = curProgress * 100 / maxProgress;
                    LoadCacheProgress?.Invoke(this, progress);
                    curProgress++;

                    SetRuntimeTrims(_runtimeTrimCache);
                    progress = curProgress * 100 / maxProgress;
                    LoadCacheProgress?.Invoke(this, progress);
                    curProgress++;


                    field = new FieldDataX
                    {
                        GroupId = 0x99,
                        SubGroupId = 0x80
                    };
                    // The model info record goes to subgroup 0x80 last, after warnings and trims,
                    // and is not counted as a progress step.
                    _cp.SetField<REC_Curmodel_2CPU>(field, ModelInfoCache.ToRecord());
                    res = true;
                }
                // When the push fails, the halted state, transmit lock and stopped monitor are also
                // restored, and a final 100 progress is sent.
                if (res)
                {
                    field = new FieldDataX
                    {
                        GroupId = 0x99,
                        SubGroupId = 0x02
                    };
                    _cp.SetField<int>(field, 1);

                    _cp.SetProcessingState(Constants.ProcessingState.OnAutoFrames);
                    _cp.setTransmitLock(savedTransmitLock);
                    _cp.StartChannelMonitorTimer();

                    // By this point curProgress equals maxProgress, so all three notifications in
                    // this block report 100.
                    progress = curProgress * 100 /  maxProgress;
                    LoadCacheProgress?.Invoke(this, progress);
                    curProgress++;

                    LoadCacheProgress?.Invoke(this, progress);
                    curProgress++;

                    LoadCacheProgress?.Invoke(this, 100);

                }
                else
                {
                    // field is reassigned only on success, so here it still addresses subgroup
                    // 0x02 from before the push.
                    _cp.SetField<int>(field, 1);
                    _cp.SetProcessingState(Constants.ProcessingState.OnAutoFrames);
                    _cp.setTransmitLock(savedTransmitLock);
                    _cp.StartChannelMonitorTimer();
                    LoadCacheProgress?.Invoke(this, 100);
                }
            }
            return res;
        }

        public bool PullDefaultModel(Constants.ModelType aircraftType)
        {
            bool res = false;
            if (_cp != null)
            {
                bool savedTransmitLock = false;
                int progress = 0;
                _cp.StopChannelMonitorTimer();
                savedTransmitLock = _cp.setTransmitLock(true);
                Task.Delay(50).Wait();

                // The aircraft type picks the default model. The cache is filled by _CPConfig
                // itself.
                int result = _CPConfig.PullDefaultFromCP(LoadCacheProgress, aircraftType);
                if (result < 0)
                {
                    SollazaLogger.WriteLine("ERROR: Pulling default from CP failed");
                }
                else
                {
                    res = true;
                }
                // progress is never updated in this method, so a final 100 is always sent.
                if (progress < 100)
                {
                    LoadCacheProgress?.Invoke(this, 100);
                }
                _cp.setTransmitLock(savedTransmitLock);
                _cp.StartChannelMonitorTimer();
            }
            return res;
        }

        /// <summary>
        /// Both cache updates replace in-memory data only. Nothing is written to the device.
        /// </summary>
        public void UpdateCPCache(byte[] cpData)
        {
            _CPConfig.FromBytes(cpData);
        }
        public void UpdateTrimCache(byte[] trimData)
        {
            _runtimeTrimCache.FromBytes(trimData);
        }

        /// <summary>
        /// Recomputed from freshly serialized config bytes on every read. The empty setter means
        /// assignment has no effect.
        /// </summary>
        public uint CPCacheCRC
        {
            get
            {
                return CrcUtils.CalculateCRC(_CPConfig.ToBytes());
            }
            private set { }
        }
                
        public int ExportLegacyModelFile(string pModelName)
        {
            // Exports the cached config and trims, not live device data. Call LoadCache first for
            // current values.
            byte[] cp = _CPConfig.ToBytes();
            byte[] trims = _runtimeTrimCache.ToBytes();
            return _cp.ExportLegacyModelFile(cp, trims, pModelName);
        }

        public void SetModelName(string name)
        {
            FieldDataX field = new FieldDataX
            {
                GroupId = 0x99,
                SubGroupId =  0x0E
            };
            // The name is written into a 26-byte field, the same size that GetModelName reads
            // back.
            _cp.SetFieldString(field, name,26);
        }

        public string GetModelName()
        {
            byte[] name = new byte[26];
            FieldDataX field = new FieldDataX
            {
                GroupId = 0x99,
                SubGroupId = 0x0E
            };
            _cp.ReadBytesWithRetry(field, name, 250);
            // Every NUL character is removed, not only trailing padding, so the result has no
            // embedded zeros.
            return Encoding.ASCII.GetString(name).Replace("\0", "");
        }

        public void ResetTrimClicks(IXInterface.Constants.DEVID trimId)
        {
            // Only these four device ids trigger a reset. Any other id does nothing.
            if (trimId == IXInterface.Constants.DEVID.ELE ||
                trimId == IXInterface.Constants.DEVID.RUA ||
                trimId == IXInterface.Constants.DEVID.K6  ||
                trimId == IXInterface.Constants.DEVID.K7 )
            {
                FieldDataX trimReset = new FieldDataX
                {
                    GroupId = 0x99,
                    SubGroupId = 0x0F
                };
                // The device id itself is sent as the reset value.
                _cp.SetField(trimReset, (ushort)trimId);
            }
        }
        public void SetWaitForPreflight(int value)
        {
            FieldDataX field = new FieldDataX
            {
                GroupId = 0x99,
                SubGroupId = 0x0B
            };
            // Any positive value stores 1, and zero or negative stores 0. The cache and the device
            // get the same byte.
            ModelInfoCache.waitForPreflight = (value > 0) ? (byte)1 : (byte)0;
            _cp.SetField(field, ModelInfoCache.waitForPreflight);
        }

        public void SetStartWithRF(bool modulationEnabled)
        {
            FieldDataX field = new FieldDataX
            {
                GroupId = 0x99,
                SubGroupId = NumServos
            };
            ModelInfoCache.startWithRF = (byte)(modulationEnabled ? 1 : 0);

            _cp.SetField(field, ModelInfoCache.startWithRF);
        }

        public Constants.BindType GetBindTypeResult(RawBindType _lastKnownBindType)
        {
            // A new Binder is built on every call. It is given this model, so it can use the bind
            // getters below.
            Binder binder = new Binder(this);
            return binder.GetBindType(_lastKnownBindType);
        }

        public byte GetBindType()
        {
            FieldDataX field = new FieldDataX
            {
                GroupId = 0xD1,
                SubGroupId = 0x02
            };
            return _cp.GetCPField<byte>(field);
        }

        public byte GetBindStatus()
        {
            FieldDataX field = new FieldDataX
            {
                GroupId = 0xD1,
                SubGroupId = 0x01
            };
            return _cp.GetCPField<byte>(field);
        }

        public void SetPreflightDone()
        {
            FieldDataX field = new FieldDataX
            {
                GroupId = 0xD1,
                SubGroupId = 0x15
            };
            _cp.SetField(field, (byte)1);
        }

        public byte GetTrainerBindType()
        {
            FieldDataX field = new FieldDataX
            {
                GroupId = 0x02,
                SubGroupId = NumServos
            };
            return _cp.GetCPField<byte>(field);
        }
        public byte GetTrainerBindStatus()
        {
            FieldDataX field = new FieldDataX
            {
                GroupId = 0x02,
                SubGroupId = 0x0B
            };
            return _cp.GetCPField<byte>(field);
        }

        public StickWarningArray GetAllStickWarnings(bool skipCache = false)
        {
            // true reads live values from the device. The default returns a copy, so caller edits
            // do not reach the cache.
            if(skipCache == true)
            {
                return _warn.GetAllStickWarnings();
            }
            return _warningsCache.sticks.Copy();
        }

        private void ApplyAllStickWarnings()
        {
            if (_warn != null)
            {
                _warn.SetAllStickWarnings(_warningsCache.sticks);
            }
        }

        public void SetStickWarning(STRU_ANALOG_WARNING warning, uint warnIndex)
        {
            // The index is checked against the cached array length before anything is written.
            if (warnIndex >= _warningsCache.sticks.Items.Length)
            {
                throw new ArgumentOutOfRangeException();
            }
            // A copy is stored so later changes to the caller's object do not alter the cache. The
            // whole stick array is then written to the device.
            _warningsCache.sticks.Items[warnIndex] = warning.Copy();
            ApplyAllStickWarnings();
        }

        public ServoWarningArray GetAllServoWarnings(bool skipCache = false)
        {
            if (skipCache == true)
            {
                return _warn.GetAllServoWarnings();
            }
            return _warningsCache.servos.Copy();
        }

        private void ApplyAllServoWarnings()
        {
                _warn.SetAllServoWarnings(_warningsCache.servos);
        }

        public void SetServoWarning(IXInterface.SupportStructs.STRU_ANALOG_WARNING warning, uint warnIndex)
        {
            if (warnIndex >= _warningsCache.servos.Items.Length)
            {
                throw new ArgumentOutOfRangeException();
            }
            // Same flow as sticks: cache a copy, then write the entire servo array.
            _warningsCache.servos.Items[warnIndex] = warning.Copy();
            ApplyAllServoWarnings();
        }

        public SwitchWarningArray GetAllSwitchWarnings(bool skipCache = false)
        {
            if(skipCache == true)
            {
                return _warn.GetAllSwitchWarnings();
            }
            return _warningsCache.switches.Copy();
        }

        private void ApplyAllSwitchWarnings()
        {
            if (_warn != null)
            {
                _warn.SetAllSwitchWarnings(_warningsCache.switches);
            }
        }
        public STRU_SWITCH_WARNING GetSwitchWarning(uint warnIndex)
        {
            if (warnIndex >= _warningsCache.switches.Items.Length)
            {
                throw new ArgumentOutOfRangeException();
            }
            // Returns a copy of the cached entry, never a live device read.
            return _warningsCache.switches.Items[warnIndex].Copy();
        }

        public void SetSwitchWarning(STRU_SWITCH_WARNING warning, uint warnIndex)
        {
            if (warnIndex >= _warningsCache.switches.Items.Length)
            {
                throw new ArgumentOutOfRangeException();
            }
            // Same flow as sticks: cache a copy, then write the entire switch array.
            _warningsCache.switches.Items[warnIndex] = warning.Copy();
            ApplyAllSwitchWarnings();
        }
    }
}
