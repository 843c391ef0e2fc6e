namespace IX20Implementation.Model
{
    using CpStructs;
    using IXInterface;
    using IXInterface.CPComms;
    using IXInterface.Constants;
    using IXInterface.Model;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Shared;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// IIX20 specific implementation of IChanProc interface
    /// </summary>
    public class IX20ChanProc : IChanProc
    {
        /// <summary>
        /// Total size channel process structure
        /// </summary>
        public uint StructureSize { get; } = 48640;

        /// <summary>
        /// Maximum number of points in graphical curves (expo,pitch,thcurve) 
        /// </summary>
        public uint MaximumCurvePointsSupported { get; } = 17;

        /// <summary>
        /// Number of sets of dual rates and expos for the airplane
        /// </summary>
        public uint AcroFlightModes { get; } = 10;

        /// <summary>
        /// Number of sets of dual rates and expos for the glider
        /// </summary>
        public uint SailFlightModes { get; } = 10;

        /// <summary>
        /// Maximum number of analog inputs in the processor
        /// </summary>
        public int NumAnalogs { get; } = 16;

        /// <summary>
        /// Maximum number of special inputs in the processor
        /// </summary>
        public int NumSpecials { get; } = 2;

        /// <summary>
        /// Maximum number of touch inputs in the processor
        /// </summary>
        public int NumTouchInputs { get; } = 53;

        /// <summary>
        /// Maximum number of soft switches in the processor
        /// </summary>
        public int NumSoftSwitches { get; } = 13;

        /// <summary>
        /// Maximum number of digital switches in the processor
        /// </summary>
        public int NumDigitals { get; } = 29;

        /// <summary>
        /// Maximum number of trim switches in the processor
        /// </summary>
        public int NumTrims { get; } = 12;

        /// <summary>
        /// Total number of trim ids which can be associated with a trim switch  
        /// </summary>
        public int NumTrimIds { get; } = 32;

        /// <summary>
        /// Maximum number of DREXPO sets for the input
        /// </summary>
        public int NumDrExpos { get; } = 4;

        /// <summary>
        /// The maximum number of input -> servo assignments 
        /// </summary>
        public int NumPMixes { get; } = 24;

        /// <summary>
        /// Maximum number of sequencers
        /// </summary>
        public int NumSequencers { get; } = 8;

        /// <summary>
        /// The maximum allowed size of the name assigned to a sequencer
        /// Does not include null termination
        /// </summary>
        public int SequencerNameLength { get; } = 15;

        /// <summary>
        /// Maximum number of servo outputs the processor
        /// </summary>
        public int NumServos { get; } = 32;

        /// <summary>
        /// Number of center report entries
        /// </summary>
        public int NumCenterReports { get; } = 13;

        /// <summary>
        /// Maximum number of logical switches
        /// </summary>
        public int NumLogicalSwitches { get; } = 16;

        /// <summary>
        /// Maximum number of combo switches
        /// </summary>
        public int NumComboSwitches { get; } = 16;

        /// <summary>
        /// Maximum number of virtual switches
        /// </summary>
        public int NumVirtualSwitches { get; } = 16;

        /// <summary>
        /// Maximum number of analog trim entries
        /// </summary>
        public int NumAnalogTrims { get; } = 8;

        /// <summary>
        /// Maximum number of generic curves
        /// </summary>
        public int NumGenCurves { get; } = 16;

        /// <summary>
        /// Data for reading whole block CP record used for dump/restore of model configurations
        /// </summary>
        protected IFieldData _CProcDumpfieldId = new FieldDataX
        {
            GroupId = (byte)CPGROUPID.SYSFUNC_WG,
            SubGroupId = (byte)CPGROUPSFG.BLOCKINFO_SFG
        };
        IFieldData _defPullStartFieldData = new FieldDataX
        {
            GroupId = (byte)CPGROUPID.SYSFUNC_WG,
            SubGroupId = (byte)CPGROUPSFG.BLOCKLOAD_SFG
        };
        IFieldData _defCpPullFieldId = new FieldDataX
        {
            GroupId = (byte)CPGROUPID.SYSFUNC_WG,
            SubGroupId = (byte)CPGROUPSFG.BLOCKDATA_SFG
        };
        IFieldData _defCrcFieldData = new FieldDataX
        {
            GroupId = (byte)CPGROUPID.SYSFUNC_WG,
            SubGroupId = (byte)CPGROUPSFG.CRCCHECK_SFG
        };
        IFieldData _crcFieldData = new FieldDataX
        {
            GroupId = 153,
            SubGroupId = (byte)CPGROUPSFG.BLOCKCRC_SFG
        };

        private const int PUSH_PULL_TIMEOUT = 250;
        /// <summary>
        /// Maximum chunk size used for dump/restore record
        /// </summary>
        private const int CHAN_PROC_DUMP_CHUNKSIZE = 512;
        private IX20_CHANPROC _Config;
        private int _cpTotalSize;
        private int _cpNumChuncks;
        private List<byte> _cpBuffer;
        private IAcro _acro;
        private ISailplane _sailplane;
        private IHelicopter _helicopter;
        private IMultirotor _multirotor;
        private ICPComms _cp;
        private bool _enableWriteThrough = true;

        public IChanProc Clone(ICPComms cp = null)
        {
            var link = _cp;
            if (cp != null)
            {
                // A link passed in here is given to the clone only; this instance keeps its own
                // link.
                link = cp;
            }
            var clone = new IX20ChanProc(link);
            // The clone is copied through the byte form, so it shares no structure with this
            // instance, and its sub-structure is built by FromBytes.
            clone.FromBytes(this.ToBytes());
            return clone;
        }

        /// <summary>
        /// Construct a IX20 specific chan proc
        /// </summary>
        /// <param name="cp"> Interface to comm port</param>
        public IX20ChanProc(ICPComms cp)
        {
            _cp = cp;
            _Config = new IX20_CHANPROC_ACRO();
        }

        /// <summary>
        /// Enable value changes to trigger write though to the module
        /// True = write through
        /// </summary>
        public bool EnableWriteThrough
        {
            get
            {
                return _enableWriteThrough;
            }
            set
            {
                _enableWriteThrough = value;
                // Only the sub-structure for the current aircraft type exists; the others are
                // null, so each one is checked before it is updated.
                if (_acro != null)
                {
                    _acro.EnableWriteThrough = value;
                }

                if (_sailplane != null)
                {
                    _sailplane.EnableWriteThrough = value;
                }

                if (_helicopter != null)
                {
                    _helicopter.EnableWriteThrough = value;
                }

                if (_multirotor != null)
                {
                    _multirotor.EnableWriteThrough = value;
                }
            }
        }

        /// <summary>
        /// Serialize channel process structure to JSON string
        /// </summary>
        /// <returns>JSON formated string</returns>
        public string Serialize()
        {
            return JsonConvert.SerializeObject(_Config, Formatting.Indented);
        }

        /// <summary>
        /// Deserialize JSON string to channel process structure
        /// </summary>
        /// <param name="value">JSON formated string</param> 
        /// <param name="convert4096">Do range convert when deserializing</param> 
        public void Deserialize(string value, bool convert4096)
        {
            bool CpChange = false;

            // Parse whole file
            JObject JHandle = JObject.Parse(value);

            // Get type of aircraft
            ModelType type = JUtils.GetModelType(JHandle["AircraftType"],ModelType.ACRO);

            // Determine the type contained in the json string and create correct structure,
            // otherwise use the current.
            if(_Config == null)
            {
                // No config was loaded, change flag will be set
                CpChange = true;
            }
            else if (_Config.AircraftType != type)
            {
                // Config exists and type change
                CpChange = true;
            }

            // Recreate CP object if different
            if(CpChange)
            {
                // The structure is recreated only when the type differs. Otherwise the JSON is
                // read into the existing object, so any fields the JSON does not contain keep
                // their current values.
                switch (type)
                {
                    case ModelType.ACRO:
                        _Config = new IX20_CHANPROC_ACRO();
                        break;
                    case ModelType.HELI:
                        _Config = new IX20_CHANPROC_HELI();
                        break;
                    case ModelType.SAIL:
                        _Config = new IX20_CHANPROC_SAIL();
                        break;
                    case ModelType.MULTI:
                        _Config = new IX20_CHANPROC_MULTI();
                        break;
                    default:
                        // Unknown aircraft type, fall back to acro
                        _Config = new IX20_CHANPROC_ACRO();
                        break;
                }
            }

            // Deserialize into current type
            _Config.Deserialize(JHandle,convert4096);

            // Create aircraft specific structures
            UpdateAircraftSubStructure();
            return;
        }

        /// <summary>
        /// Convert channel process record to byte array 
        /// </summary>
        /// <returns>Channel process record as byte array</returns>
        public byte[] ToBytes()
        {
            return _Config.ToBytes();
        }

        /// <summary>
        /// Convert from a byte array to a structure. It is expected to match the
        /// total size of the CPU channel process record.  
        /// </summary>
        /// <param name="bytes">Byte representation of a cpu channel process record</param>
        public void FromBytes(Byte[] bytes)
        {
            // The whole setup is replaced, and sub-structures that still hold the old _Config are
            // rebuilt by the next call.
            _Config = IX20Utilities.CpFromBytes(bytes);

            // Create aircraft specific structures
            UpdateAircraftSubStructure();
            return;
        }

        /// <summary>
        /// Block transfer of already existing channel process record structure to CPU
        /// </summary>
        /// <param name="extraSteps">Additional step count to be add for progress reports</param>
        /// <param name="progressHandler">Socket to receive the progress reports</param>
        /// <returns>Number of process steps utilized. Negative number on error</returns>
        public int PushToCP(EventHandler<int> progressHandler, int extraSteps)
        {
            int result = 0;
            bool success = false;
            int progress = 0;

            // Always start the push with a start push range command
            int rangeCount = StartCpPush();

            // Adjust the total number of steps to user requested expectation
            int totalCount = rangeCount + extraSteps;
            int count = 0;


            var CpBytes = _Config.ToBytes();
            var CpCrc = IXInterface.CrcUtils.CalculateCRC(CpBytes);
            bool retDone = false;
            // Each pass of this loop is one full attempt; retry counts 1 then 0, so there are at
            // most two attempts and retDone stops the loop after the first verified one.
            for (int retry = 1; !retDone && (retry >= 0); retry--)
            {
                // Start the push
                success = true;
                count = 0;

                for (int i = 0; i < rangeCount; i++)
                {
                    var chunk = new byte[CHAN_PROC_DUMP_CHUNKSIZE];
                    // Chunk i starts at i * 512, so chunk 3 starts at byte 1536. The copy always
                    // takes a full 512 bytes, so CpBytes must hold at least rangeCount * 512 bytes
                    // or Array.Copy throws.
                    int offset = i * CHAN_PROC_DUMP_CHUNKSIZE;
                    // Copy part of the array to be pushed and send it to CPU
                    Array.Copy(CpBytes, offset, chunk, 0, CHAN_PROC_DUMP_CHUNKSIZE);
                    // The chunk number is cast to byte, so only chunk numbers 0..255 can be
                    // addressed. A record of 48640 bytes splits into 95 chunks, which fits.
                    if (PushCpChunk((byte)i, chunk) < 0)
                    {
                        success = false;
                        break;
                    }

                    // Progress report
                    progress = count * 100 / totalCount;

                    // send progress
                    if (progressHandler != null)
                    {
                        progressHandler(this, progress);
                    }
                    count++;
                }

                // Termination Check
                if (VerifyCpPush(CpCrc) == true)
                {
                    retDone = true;
                }
                else
                {
                    // success stays false after the last failed attempt, so the code below reports
                    // E_CP_PUSH and does not send the finish command.
                    success = false;
                    System.Console.WriteLine("!!!! CP Push failed, retrying.");
                }
            }

            // Check final result
            if (success == true)
            {
                // The finish command is sent only after the transmitter's CRC has matched the CRC
                // computed locally over the whole record.
                FinishCpPush();
                result = rangeCount;
            }
            else
            {
                CancleCpPush();
                result = -(int)FLD_COMM_ERRORS.E_CP_PUSH;
            }

            // Done
            return result;
        }

        /// <summary>
        /// Block transfer of channel process record to utility entity
        /// </summary>
        /// <param name="extraSteps">Additional step count to be add for progress reports</param>
        /// <param name="progressHandler">Socket to receive the progress reports</param>
        /// <returns>Number of process steps utilized. Negative number on error</returns>
        public int PullFromCP(EventHandler<int> progressHandler,int extraSteps)
        {
            int result = 0;
            bool success = false;
            int progress = 0;

            // Get expected total steps and calculate adjusted total for progress reporting
            int totalCount = 0;
            int count = 0;
            bool retDone = false;
            // Get the CRC of the record
            uint CpCrc = PullModelCrc();
            for (int retry = 1; !retDone && (retry >= 0); retry--)
            {
                // Determine specific record range information and pull
                int rangeCount = StartCpPull();
                totalCount = rangeCount + extraSteps;
                count = 0;
                success = true;
                // If totalCount is 0 (no chunks and no extra steps), this loop body never runs, so
                // the division below never happens.
                for (int i = 0; i < rangeCount; i++)
                {
                    if (PullCpChunk((byte)i) < 0)
                    {
                        success = false;
                        break;
                    }

                    // Progress report
                    progress = count * 100 / totalCount;

                    // send progress
                    if (progressHandler != null)
                    {
                        progressHandler(this, progress);
                    }
                    count++;
                }

                // Final termination
                if (success == true)
                {
                    // Try to verify CRC
                    if (VerifyCpPull(CpCrc) == true)
                    {
                        // FinishCpPull will do the complete pull and assign it to config
                        _Config = FinishCpPull();

                        // Create aircraft specific structures
                        UpdateAircraftSubStructure();

                        result = rangeCount;
                        retDone = true;
                    }
                    else
                    {
                        System.Console.WriteLine("!!!! CP Pull failed, retrying.");
                        // Clearing the buffer here makes a later VerifyCpPull or FinishCpPull see
                        // null until the next StartCpPull allocates a new one.
                        CancleCpPull();
                        success = false;
                    }
                }
            }

            // Set final result
            if (success == false)
            {
                CancleCpPull();
                result = -(int)FLD_COMM_ERRORS.E_CP_PULL;
            }

            // Done
            return result;
        }

        /// <summary>
        /// Pull a default model from the Cpu base on aircraft type
        /// </summary>
        /// <param name="progressHandler">Socket to receive the progress reports</param>
        /// <param name="aircraftType">Default model type to be returned, must be valid</param>
        /// <returns>Number of process steps utilized. Negative number on error</returns>
        public int PullDefaultFromCP(EventHandler<int> progressHandler, ModelType aircraftType)
        {
            int result = 0;
            bool success = false;
            int progress = 0;

            // Get expected total steps and calculate adjusted total for progress reporting
            int totalCount = 0;
            int count = 0;
            bool retDone = false;
            for (int retry = 1; !retDone && (retry >= 0); retry--)
            {
                // Determine specific record range information and pull
                int rangeCount = StartDefaultPull(aircraftType);
                // Unlike PullFromCP, no extra steps are added. If GetCpSize returned less than
                // 512, rangeCount would be 0 and no chunk would be read or divided by.
                totalCount = rangeCount;
                count = 0;

                // Get the CRC of the record
                uint CpCrc = PullDefaultModelCrc();

                success = true;
                for (int i = 0; i < rangeCount; i++)
                {
                    if (PullDefaultChunk((byte)i) < 0)
                    {
                        success = false;
                        break;
                    }

                    // Progress report
                    progress = count * 100 / totalCount;

                    // send progress
                    if (progressHandler != null)
                    {
                        progressHandler(this, progress);
                    }
                    count++;
                }

                // Final termination
                if (success == true)
                {
                    // Try to verify CRC
                    if (VerifyDefaultPull(CpCrc) == true)
                    {
                        // FinishCpPull will do the complete pull and assign it to config
                        _Config = FinishDefaultPull();

                        // Create aircraft specific structures
                        UpdateAircraftSubStructure();

                        result = rangeCount;
                        retDone = true;
                    }
                    else
                    {
                        System.Console.WriteLine("!!!! Default CP Pull failed, retrying.");
                        CancleDefaultPull();
                        success = false;
                    }
                }
            }

            // Set final result
            if (success == false)
            {
                CancleDefaultPull();
                result = -(int)FLD_COMM_ERRORS.E_CP_PULL;
            }

            // Done
            return result;
        }

        /// <summary>
        /// Get or set the model type
        /// </summary>
        public ModelType AircraftType
        {
            get
            {
                return _Config.AircraftType;
            }
            set
            {
                _Config.AircraftType = value;
                // The local value is always updated. It is sent to the transmitter only when
                // write-through is on and a link exists, and the same rule holds for every setter
                // below.
                if (EnableWriteThrough == true && _cp != null)
                {
                    _cp.SetField<ushort>(new FieldDataX
                    {
                        GroupId = (byte)CPGROUPID.SYSMON_FG,
                        SubGroupId = (byte)CPGROUPSFG.MONSP1_SFG
                    }, (ushort)_Config.AircraftType);
                }
            }
        }

        /// <summary>
        /// Get or set the sub type A 
        /// </summary>
        public uint SubTypeA
        {
            get
            {
                return _Config.SubTypeA;
            }
            set
            {
                // The value is narrowed to ushort, so bits above 16 are dropped before the value
                // is stored and sent. For example, 0x10005 becomes 5.
                _Config.SubTypeA = (ushort)value;
                if (EnableWriteThrough == true && _cp != null)
                {
                    _cp.SetField<ushort>(new FieldDataX
                    {
                        GroupId = (byte)CPGROUPID.SYSMON_FG,
                        SubGroupId = (byte)CPGROUPSFG.MONSP2_SFG
                    }, _Config.SubTypeA);
                }
            }
        }

        /// <summary>
        /// Get or set the sub type B
        /// </summary>
        public uint SubTypeB
        {
            get
            {
                return _Config.SubTypeB;
            }
            set
            {
                _Config.SubTypeB = (ushort)value;
                if (EnableWriteThrough == true && _cp != null)
                {
                    _cp.SetField<ushort>(new FieldDataX
                    {
                        GroupId = (byte)CPGROUPID.SYSMON_FG,
                        SubGroupId = (byte)CPGROUPSFG.MONSP3_SFG
                    }, _Config.SubTypeB);
                }
            }
        }

        /// <summary>
        /// Get or set the sub type C
        /// </summary>
        public uint SubTypeC
        {
            get
            {
                return _Config.SubTypeC;
            }
            set
            {
                _Config.SubTypeC = (ushort)value;
                if (EnableWriteThrough == true && _cp != null)
                {
                    _cp.SetField<ushort>(new FieldDataX
                    {
                        GroupId = (byte)CPGROUPID.SYSMON_FG,
                        SubGroupId = (byte)CPGROUPSFG.MONSP4_SFG
                    }, _Config.SubTypeC);
                }
            }
        }

        /// <summary>
        /// Get or set the sub type D for multirotor
        /// </summary>
        public uint SubTypeD
        {
            get
            {
                return _Config.SubTypeD;
            }
            set
            {
                _Config.SubTypeD = (ushort)value;
                if (EnableWriteThrough == true && _cp != null)
                {
                    _cp.SetField<ushort>(new FieldDataX
                    {
                        GroupId = (byte)CPGROUPID.SYSMON_FG,
                        SubGroupId = (byte)CPGROUPSFG.MONSUB_MULTIROTORTYPE_SFG
                    }, _Config.SubTypeD);
                }
            }
        }

        /// <summary>
        /// Get ot set the trim mode. 0=normal use; 1 = fixed wing.
        /// </summary>
        public uint TrimMode
        {
            get
            {
                return _Config.TrimMode;
            }
            set
            {
                // The value is narrowed to a byte, so 256 is stored and sent as 0.
                _Config.TrimMode = (byte)value;
                if (EnableWriteThrough == true && _cp != null)
                {
                    _cp.SetField<byte>(new FieldDataX
                    {
                        GroupId = (byte)CPGROUPID.SYSMON_FG,
                        SubGroupId = (byte)CPGROUPSFG.MONTRIMMODE_SFG
                    }, _Config.TrimMode);
                }
            }
        }

        /// <summary>
        /// Get or set the reverse throttle trim. 0 = normal, 1 = reverse trim.
        /// </summary>
        public uint ThrTrimRev
        {
            get
            {
                return _Config.ThrTrimRev;
            }
            set
            {
                _Config.ThrTrimRev = (byte)value;
                if (EnableWriteThrough == true && _cp != null)
                {
                    _cp.SetField<byte>(new FieldDataX
                    {
                        GroupId = (byte)CPGROUPID.SYSMON_FG,
                        SubGroupId = (byte)CPGROUPSFG.MONTRIMTHRREV_SFG
                    }, _Config.ThrTrimRev);
                }
            }
        }

        /// <summary>
        /// Get or set the trim type mask. 0x000000, 0x000001=NONE,0x000008=THRO,0x000010=YAW
        /// </summary>
        public uint TrimTypeMask
        {
            get
            {
                return _Config.TrimTypeMask;
            }
            set
            {
                _Config.TrimTypeMask = value;
                if (EnableWriteThrough == true && _cp != null)
                {
                    _cp.SetField<uint>(new FieldDataX
                    {
                        GroupId = (byte)CPGROUPID.SYSMON_FG,
                        SubGroupId = (byte)CPGROUPSFG.MONTRIMMASK_SFG
                    }, _Config.TrimTypeMask);
                }
            }
        }

        /// <summary>
        /// Gets an IInputCommon interface to an analog input
        /// </summary>
        public IInputData GetAnalog(DEVID devId)
        {
            // DEVIDs map to slots by their offset from the first analog id. An id below that range
            // gives a negative index, and one past the end gives an index at or beyond the array
            // length; both are rejected.
            var idx = DevIdMap.DevId2Int(devId) - (int)DEVID.INPUT_ANALOG_FIRST;
            if (idx < 0 || idx >= _Config.Analog.Length)
            {
                return null;
            }
            return _Config.Analog[idx].Clone();
        }

        /// <summary>
        /// Assigns IInputCommon values to an analog input
        /// </summary>
        public int SetAnalog(IInputData value, DEVID devId)
        {
            var devIdnum = DevIdMap.DevId2Int(devId);
            var idx = devIdnum - (int)DEVID.INPUT_ANALOG_FIRST;
            if (idx < 0 || idx >= _Config.Analog.Length)
            {
                return -1;
            }
            // The caller's object is cloned and cast to the IX20 type. A value of another
            // implementation throws InvalidCastException, and a null value throws on Clone, both
            // before anything is stored.
            _Config.Analog[idx] = (IX20_INPUT_DATA)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                // The group index sent here is the raw device id number, not the array slot.
                // Digital, trim, DR/expo, PMix and center report setters follow the same rule.
                _cp.SetField<IX20_INPUT_DATA>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.ANALOG_EG,
                    GroupIndex = (byte)devIdnum,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG
                }, _Config.Analog[idx]);
            }
            return 0;
        }

        /// <summary>
        /// Gets an IInputSpecial interface to an input special
        /// </summary>
        public ISpecialData GetSpecial(DEVID devId)
        {
            var idx = DevIdMap.DevId2Int(devId) - (int)DEVID.SPECIAL_FIRST; ;
            if (idx < 0 || idx >= _Config.Special.Length)
            {
                return null;
            }
            return _Config.Special[idx].Clone();
        }

        /// <summary>
        /// Assigns values to an input special
        /// </summary>
        public int SetSpecial(ISpecialData value, DEVID devId)
        {
            var idx = DevIdMap.DevId2Int(devId) - (int)DEVID.SPECIAL_FIRST;
            if (idx < 0 || idx >= _Config.Special.Length)
            {
                return -1;
            }
            _Config.Special[idx] = (IX20_SPECIAL_DATA)value.Clone();
            // Only the special's source id is written through, not the whole structure. Any other
            // fields changed in value stay local until a full push.
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<UInt16>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.SPECIAL_EG,
                    GroupIndex = (byte)idx,
                    SubGroupId = (byte)CPGROUPSFG.SOURCE_SFG
                }, (UInt16)DevIdMap.DevId2Int(_Config.Special[idx].SourceId));
            }
            return 0;
        }

        /// <summary>
        /// Gets an interface to a touch input
        /// </summary>
        public ITouchInput GetTouchInput(DEVID devId)
        {
            var idx = DevIdMap.DevId2Int(devId) - (int)DEVID.INPUT_TOUCH_FIRST;
            if (idx < 0 || idx >= _Config.Touch.Length)
            {
                return null;
            }
            return _Config.Touch[idx].Clone();
        }

        /// <summary>
        /// Assigns a touch input
        /// </summary>
        public int SetTouchInput(ITouchInput value, DEVID devId)
        {
            var idx = DevIdMap.DevId2Int(devId) - (int)DEVID.INPUT_TOUCH_FIRST;
            if (idx < 0 || idx >= _Config.Touch.Length)
            {
                return -1;
            }
            _Config.Touch[idx] = (IX20_TOUCH)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<IX20_TOUCH>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.TOUCH_EG,
                    GroupIndex = (byte)idx,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG
                }, _Config.Touch[idx]);
            }
            return 0;
        }

        /// <summary>
        /// Gets an soft switch assignment
        /// </summary>
        public DEVID GetSoftSwitch(DEVID devId)
        {
            // Enum subtraction gives the slot offset directly, without DevIdMap.
            var idx = devId - DEVID.INPUT_SSWITCH_FIRST;
            if (idx < 0 || idx >= _Config.SoftSwitch.Length)
            {
                return DEVID.UNASSIGNED;
            }
            return _Config.SoftSwitch[idx];
        }

        /// <summary>
        /// Assigns an soft switch
        /// </summary>
        public int SetSoftSwitch(DEVID value, DEVID devId)
        {
            var idx = devId - DEVID.INPUT_SSWITCH_FIRST;
            if (idx < 0 || idx >= _Config.SoftSwitch.Length)
            {
                return -1;
            }
            _Config.SoftSwitch[idx] = value;
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<UInt16>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.SYSMON_FG,
                    SubGroupId = (byte)CPGROUPSFG.SOFTSWSEN_SFG,
                    SubGroupIndex = (byte)idx
                }, (UInt16)DevIdMap.DevId2Int(_Config.SoftSwitch[idx]));
            }
            return 0;
        }

        /// <summary>
        /// Gets an IInputCommon interface to a Digital input
        /// </summary>
        public IInputData GetDigital(DEVID devId)
        {
            var idx = DevIdMap.DevId2Int(devId) - (int)DEVID.INPUT_DIGITAL_FIRST;
            if (idx < 0 || idx >= _Config.Digital.Length)
            {
                return null;
            }
            return _Config.Digital[idx].Clone();
        }

        /// <summary>
        /// Assigns IInputCommon values to a digital input
        /// </summary>
        public int SetDigital(IInputData value, DEVID devId)
        {
            var devIdnum = DevIdMap.DevId2Int(devId);
            var idx = devIdnum - (int)DEVID.INPUT_DIGITAL_FIRST;
            if (idx < 0 || idx >= _Config.Digital.Length)
            {
                return -1;
            }
            _Config.Digital[idx] = (IX20_INPUT_DATA)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<IX20_INPUT_DATA>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.DIGITAL_EG,
                    GroupIndex = (byte)devIdnum,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG
                }, _Config.Digital[idx]);
            }
            return 0;
        }

        /// <summary>
        /// Gets an IInputTrim interface to a trim input
        /// </summary>
        public IInputTrim GetTrim(DEVID devId)
        {
            var idx = DevIdMap.DevId2Int(devId) - (int)DEVID.INPUT_TRIM_FIRST;
            if (idx < 0 || idx >= _Config.Trim.Length)
            {
                return null;
            }
            return _Config.Trim[idx].Clone();
        }

        /// <summary>
        /// Assigns IInputTrim values to an trim input
        /// </summary>
        public int SetTrim(IInputTrim value, DEVID devId)
        {
            var devIdnum = DevIdMap.DevId2Int(devId);
            var idx = devIdnum - (int)DEVID.INPUT_TRIM_FIRST;
            if (idx < 0 || idx >= _Config.Trim.Length)
            {
                return -1;
            }
            _Config.Trim[idx] = (IX20_INPUT_TRIM)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<IX20_INPUT_TRIM>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.TRIM_EG,
                    GroupIndex = (byte)devIdnum,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG
                }, _Config.Trim[idx]);
            }
            return 0;
        }

        /// <summary>
        /// Gets an IFlightMode interface
        /// </summary>
        public IFlightMode GetFlightMode()
        {
            return _Config.FlightMode.Clone();
        }

        /// <summary>
        /// Assigns IFlightMode values
        /// </summary>
        public int SetFlightMode(IFlightMode value)
        {
            _Config.FlightMode = (IX20_FMODE)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<IX20_FMODE>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.FLIGHTMODE_EG,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG,
                }, _Config.FlightMode);
            }
            return 0;
        }

        /// <summary>
        /// Return device id for a trim id
        /// </summary>
        /// <param name="index">Index into trim id array</param>
        /// <returns>Device ID for trim id</returns>
        public DEVID GetTrimId(uint index)
        {
            // index is unsigned, so a single upper-bound check covers every invalid value.
            if(index >= _Config.TrimId.Length)
            {
                return DEVID.UNASSIGNED;
            }            
            return _Config.TrimId[index];
        }

        /// <summary>
        /// Assign the device id for a trim id 
        /// </summary>
        /// <param name="index">Index into trim id array</param>
        /// <param name="value">Device ID to be assigned to trim id</param>
        /// <returns>0 if pass, other number if fail</returns>
        public int SetTrimId(DEVID value, uint index)
        {
            if (index >= _Config.TrimId.Length)
            {
                return -1;
            }

            _Config.TrimId[index] = value;
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<UInt16>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.SYSMON_FG,
                    SubGroupId = (byte)CPGROUPSFG.TRIMIDSEN_SFG,
                    SubGroupIndex = (byte)index
                }, (UInt16)DevIdMap.DevId2Int(_Config.TrimId[index]));
            }
            return 0;
        }

        /// <summary>
        /// Gets an IDualRateExpo interface to an rate and expo set
        /// </summary>
        public IDualRateExpo GetDrExpo(DEVID devId)
        {
            var idx = DevIdMap.DevId2Int(devId) - (int)DEVID.DREXPO_0;
            if (idx < 0 || idx >= _Config.DrExpo.Length)
            {
                return null;
            }
            return _Config.DrExpo[idx].Clone();
        }

        /// <summary>
        /// Assigns IPiroEgDrExpo values to an rate and expo set
        /// </summary>
        public int SetDrExpo(IDualRateExpo value, DEVID devId)
        {
            var drexpoInstance = DevIdMap.DevId2Int(devId);
            var idx = drexpoInstance - (int)DEVID.DREXPO_0;
            if (idx < 0 || idx >= _Config.DrExpo.Length)
            {
                return -1;
            }
            _Config.DrExpo[idx] = (IX20_DREXPO)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<IX20_DREXPO>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.DREXPO_EG,
                    GroupIndex = (byte)drexpoInstance,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG
                }, _Config.DrExpo[idx]);
            }
            return 0;
        }

        /// <summary>
        /// Gets an IPiroEgPMix interface to an PMix
        /// </summary>
        public IPMix GetPMix(DEVID devId)
        {
            var idx = DevIdMap.DevId2Int(devId) - (int)DEVID.PMIX_INPUT_FIRST;
            if (idx < 0 || idx >= _Config.PMix.Length)
            {
                return null;
            }
            return _Config.PMix[idx].Clone();
        }

        /// <summary>
        /// Assigns IPiroEgPMix values to a PMix
        /// </summary>
        public int SetPMix(IPMix value, DEVID devId)
        {
            var pmixInstance = DevIdMap.DevId2Int(devId);
            var idx = pmixInstance - (int)DEVID.PMIX_INPUT_FIRST;
            if (idx < 0 || idx >= _Config.PMix.Length)
            {
                return -1;
            }
            _Config.PMix[idx] = (IX20_PMIX)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<IX20_PMIX>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.PMIX_EG,
                    GroupIndex = (byte)pmixInstance,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG
                }, _Config.PMix[idx]);
            }
            return 0;
        }

        /// <summary>
        /// Gets the IPiroEgThrCut interface
        /// </summary>
        public IThrottleCut GetThrCut()
        {
            return _Config.ThrCut.Clone();
        }

        /// <summary>
        /// Assigns IPiroEgThrCut values to an input special
        /// </summary>
        public int SetThrCut(IThrottleCut value)
        {
            _Config.ThrCut = (IX20_THRCUT)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<IX20_THRCUT>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.THRCUT_EG,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG
                }, _Config.ThrCut);
            }
            return 0;
        }

        /// <summary>
        /// Gets the IPiroEgThrCurve interface
        /// </summary>
        public IThrottlePitchCurve GetThrCurve()
        {
            return _Config.ThrCurve.Clone();
        }

        /// <summary>
        /// Assigns IPiroEgThrCurve values to an input special
        /// </summary>
        public int SetThrCurve(IThrottlePitchCurve value)
        {
            _Config.ThrCurve = (IX20_THR_PIT)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<IX20_THR_PIT>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.THRPIT_EG,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG
                }, _Config.ThrCurve);
            }
            return 0;
        }

        /// <summary>
        /// Gets the IPiroEgCrackroll interface
        /// </summary>
        public ICrackroll GetCrackroll()
        {
            return _Config.Crackroll.Clone();
        }

        /// <summary>
        /// Assigns IPiroEgCrackroll values to an input special
        /// </summary>
        public int SetCrackroll(ICrackroll value)
        {
            _Config.Crackroll = (IX20_CRACKROLL)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<IX20_CRACKROLL>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.CRACKROLL_EG,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG
                }, _Config.Crackroll);
            }
            return 0;
        }

        /// <summary>
        /// Total number of instances of a tweak
        /// </summary>
        public int NumTweaks { get; } = 0;

        /// <summary>
        /// Gets an interface to a tweak instance
        /// </summary>
        public ITweaker GetTweak(uint index)
        {
            return null;
        }

        /// <summary>
        /// Assigns values to an tweak instance
        /// </summary>
        public int SetTweak(ITweaker value, uint index)
        {
            return -1;
        }
        
        /// <summary>
        /// Gets an interface to a sequencer instance
        /// </summary>
        public ISequencer GetSequencer(uint index)
        {
            if (index >= _Config.Sequencer.Length)
            {
                return null;
            }
            return _Config.Sequencer[index].Clone();
        }

        /// <summary>
        /// Assigns values to a sequencer instance
        /// </summary>
        public int SetSequencer(ISequencer value, uint index)
        {
            if (index >= _Config.Sequencer.Length)
            {
                return -1;
            }
            _Config.Sequencer[index] = (IX20_SEQUENCER)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<IX20_SEQUENCER>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.SEQUENCER_EG,
                    GroupIndex = (byte)index,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG
                }, _Config.Sequencer[index]);
            }
            return 0;
        }

        /// <summary>
        /// The IX20 record has no trim map, as it has no tweaks.
        /// </summary>
        public ITrimMap GetTrimMap()
        {
            return null;
        }

        public int SetTrimMap(ITrimMap value)
        {
            return -1;
        }

        /// <summary>
        /// Gets an IPiroEgTrainer interface
        /// </summary>
        public ITrainer GetTrainer()
        {
            return _Config.Trainer.Clone();
        }

        /// <summary>
        /// Assigns IPiroEgTrainer values
        /// </summary>
        public int SetTrainer(ITrainer value)
        {
            _Config.Trainer = (IX20_TRAINER)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<IX20_TRAINER>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.TRAINER_EG,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG
                }, _Config.Trainer);
            }
            return 0;
        }

        /// <summary>
        /// Gets an IPiroEgServo interface to a servo instance
        /// </summary>
        public IServo GetServo(uint index)
        {
            if (index >= _Config.Servo.Length)
            {
                return null;
            }
            return _Config.Servo[index].Clone();
        }

        /// <summary>
        /// Assigns values to a servo instance
        /// </summary>
        public int SetServo(IServo value, uint index)
        {
            if (index >= _Config.Servo.Length)
            {
                return -1;
            }
            _Config.Servo[index] = (IX20_SERVO)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<IX20_SERVO>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.SERVO_EG,
                    GroupIndex = (byte)index,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG
                }, _Config.Servo[index]);
            }
            return 0;
        }

        /// <summary>
        /// Get or set the frame rate controlling update rate of radio.
        /// </summary>
        public uint FrameRate
        {
            get
            {
                return _Config.FrameRate;
            }
            set
            {
                _Config.FrameRate = (byte)value;
                if (EnableWriteThrough == true && _cp != null)
                {
                    _cp.SetField<byte>(new FieldDataX
                    {
                        GroupId = (byte)CPGROUPID.SYSMON_FG,
                        SubGroupId = (byte)CPGROUPSFG.FRAMERATE_SFG
                    }, _Config.FrameRate);
                }
            }
        }

        /// <summary>
        /// Get or set the serial protocol. 0 = Sbus, 1 = Sbus2.
        /// </summary>
        public uint SerialProtocol
        {
            get
            {
                return _Config.SerialProtocol;
            }
            set
            {
                _Config.SerialProtocol = (byte)value;
                if (EnableWriteThrough == true && _cp != null)
                {
                    _cp.SetField<byte>(new FieldDataX
                    {
                        GroupId = (byte)CPGROUPID.SYSMON_FG,
                        SubGroupId = (byte)CPGROUPSFG.SERIALPROTO_SFG
                    }, _Config.SerialProtocol);
                }
            }
        }

        /// <summary>
        /// Get or set the RF allow mask. 0=NONE,1=DISABLE,3=ENABLE,9=BIND
        /// </summary>
        public uint RfAllowMask
        {
            get
            {
                return _Config.RfAllowMask;
            }
            set
            {
                _Config.RfAllowMask = (byte)value;
                if (EnableWriteThrough == true && _cp != null)
                {
                    _cp.SetField<byte>(new FieldDataX
                    {
                        GroupId = (byte)CPGROUPID.SYSMON_FG,
                        SubGroupId = (byte)CPGROUPSFG.RFMASK_SFG
                    }, _Config.RfAllowMask);
                }
            }
        }

        /// <summary>
        /// Gets an interface to a center report instance
        /// </summary>
        public ICenterReport GetCenterReport(DEVID devId)
        {
            // Center reports are indexed from the first analog id, so only the first 13 analog
            // inputs have a report slot.
            var rptInstance = DevIdMap.DevId2Int(devId) - (int)DEVID.INPUT_ANALOG_FIRST;
            if (rptInstance < 0 || rptInstance >= _Config.CenterReport.Length)
            {
                return null;
            }
            return _Config.CenterReport[rptInstance].Clone();
        }

        /// <summary>
        /// Assigns values to a center report instance
        /// </summary>
        public int SetCenterReport(ICenterReport value, DEVID devId)
        {
            var devIdnum = DevIdMap.DevId2Int(devId);
            var rptInstance = devIdnum - (int)DEVID.INPUT_ANALOG_FIRST;
            if (rptInstance < 0 || rptInstance >= _Config.CenterReport.Length)
            {
                return -1;
            }
            _Config.CenterReport[rptInstance] = (IX20_CENTER_REPORT)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<IX20_CENTER_REPORT>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.CENTREPT_EG,
                    GroupIndex = (byte)devIdnum,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG
                }, _Config.CenterReport[rptInstance]);
            }
            return 0;
        }

        /// <summary>
        /// Get or set the stick mode.
        /// </summary>
        public uint StickMode
        {
            get
            {
                return _Config.StickMode;
            }
            set
            {
                _Config.StickMode = (byte)value;
                if (EnableWriteThrough == true && _cp != null)
                {
                    _cp.SetField<byte>(new FieldDataX
                    {
                        GroupId = (byte)CPGROUPID.SYSMON_FG,
                        SubGroupId = (byte)CPGROUPSFG.STICKMODE_SFG
                    }, _Config.StickMode);
                }
            }
        }

        /// <summary>
        /// Get or set the output channel count. 6=six channels,8=eight channels
        /// </summary>
        public uint OutputChannelCount
        {
            get
            {
                return _Config.OutputChannelCount;
            }
            set
            {
                _Config.OutputChannelCount = (byte)value;
                if (EnableWriteThrough == true && _cp != null)
                {
                    _cp.SetField<byte>(new FieldDataX
                    {
                        GroupId = (byte)CPGROUPID.SYSMON_FG,
                        SubGroupId = (byte)CPGROUPSFG.CHANCNT_SFG
                    }, _Config.OutputChannelCount);
                }
            }
        }

        /// <summary>
        /// Gets an interface to a logical switch instance
        /// </summary>
        public ILogicalSwitch GetLogicalSwitch(uint index)
        {
            if (index >= _Config.LogicalSwitch.Length)
            {
                return null;
            }
            return _Config.LogicalSwitch[index].Clone();
        }

        /// <summary>
        /// Assigns values to a logical switch instance
        /// </summary>
        public int SetLogicalSwitch(ILogicalSwitch value, uint index)
        {
            if (index >= _Config.LogicalSwitch.Length)
            {
                return -1;
            }
            _Config.LogicalSwitch[index] = (IX20_LOG_SWITCH)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<IX20_LOG_SWITCH>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.LOGSW_EG,
                    GroupIndex = (byte)index,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG
                }, _Config.LogicalSwitch[index]);
            }
            return 0;
        }

        /// <summary>
        /// Gets an interface to a combo switch instance
        /// </summary>
        public IComboSwitch GetComboSwitch(uint index)
        {
            if (index >= _Config.ComboSwitch.Length)
            {
                return null;
            }
            return _Config.ComboSwitch[index].Clone();
        }

        /// <summary>
        /// Assigns values to a combo switch instance
        /// </summary>
        public int SetComboSwitch(IComboSwitch value, uint index)
        {
            if (index >= _Config.ComboSwitch.Length)
            {
                return -1;
            }
            _Config.ComboSwitch[index] = (IX20_COMBOSW)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<IX20_COMBOSW>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.COMBOSW_EG,
                    GroupIndex = (byte)index,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG
                }, _Config.ComboSwitch[index]);
            }
            return 0;
        }

        /// <summary>
        /// Logical and combo switches addressed by their device ids, which run on from the first
        /// one; an id below that gives an index past the end and so no switch.
        /// </summary>
        public ILogicalSwitch GetLogicalSwitch(DEVID devId)
        {
            return GetLogicalSwitch((uint)(devId - DEVID.LOGICAL_SWITCH_1));
        }

        public int SetLogicalSwitch(ILogicalSwitch value, DEVID devId)
        {
            return SetLogicalSwitch(value, (uint)(devId - DEVID.LOGICAL_SWITCH_1));
        }

        public IComboSwitch GetComboSwitch(DEVID devId)
        {
            return GetComboSwitch((uint)(devId - DEVID.COMBO_SWITCH_1));
        }

        public int SetComboSwitch(IComboSwitch value, DEVID devId)
        {
            return SetComboSwitch(value, (uint)(devId - DEVID.COMBO_SWITCH_1));
        }

        /// <summary>
        /// A switch is configured once one of its inputs is something other than inhibit.
        /// </summary>
        public bool LogicalSwitchConfigured(DEVID devId)
        {
            var sw = GetLogicalSwitch(devId);
            return sw != null && (DevIdMap.DevId2Int(sw.SwitchA) != CPSIDS_20.ID_INHIBIT || DevIdMap.DevId2Int(sw.SwitchB) != CPSIDS_20.ID_INHIBIT);
        }

        public bool ComboSwitchConfigured(DEVID comboId)
        {
            var sw = GetComboSwitch(comboId);
            return sw != null && (DevIdMap.DevId2Int(sw.ConditionId1) != CPSIDS_20.ID_INHIBIT || DevIdMap.DevId2Int(sw.ConditionId2) != CPSIDS_20.ID_INHIBIT);
        }

        /// <summary>
        /// Gets an interface to a virtual switch instance
        /// </summary>
        public IVirtualInput GetVirtualSwitch(uint index)
        {
            if (index >= _Config.VirtualSwitch.Length)
            {
                return null;
            }
            return _Config.VirtualSwitch[index].Clone();
        }

        /// <summary>
        /// Assigns values to a virtual switch instance
        /// </summary>
        public int SetVirtualSwitch(IVirtualInput value, uint index)
        {
            if (index >= _Config.VirtualSwitch.Length)
            {
                return -1;
            }
            _Config.VirtualSwitch[index] = (IX20_VIRTUAL_INPUT)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<IX20_VIRTUAL_INPUT>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.VIRTSW_EG,
                    GroupIndex = (byte)index,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG
                }, _Config.VirtualSwitch[index]);
            }
            return 0;
        }

        /// <summary>
        /// Gets an interface to a analog trim instance
        /// </summary>
        public IAnalogTrim GetAnalogTrim(uint index)
        {
            if (index >= _Config.AnalogTrim.Length)
            {
                return null;
            }
            return _Config.AnalogTrim[index].Clone();
        }

        /// <summary>
        /// Assigns values to a analog trim instance
        /// </summary>
        public int SetAnalogTrim(IAnalogTrim value, uint index)
        {
            if (index >= _Config.AnalogTrim.Length)
            {
                return -1;
            }
            _Config.AnalogTrim[index] = (IX20_ANTRIM)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<IX20_ANTRIM>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.ANTRIM_EG,
                    GroupIndex = (byte)index,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG
                }, _Config.AnalogTrim[index]);
            }
            return 0;
        }

        /// <summary>
        /// Gets the IPiroEgThrottleLimiter interface
        /// </summary>
        public IThrottleCut GetThrottleLimiter()
        {
            return _Config.ThrottleLimiter.Clone();
        }

        /// <summary>
        /// Assigns IPiroEgThrottleLimiter values to an input special
        /// </summary>
        public int SetThrottleLimiter(IThrottleCut value)
        {
            _Config.ThrottleLimiter = (IX20_THRCUT)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<IX20_THRCUT>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.THRLIMIT_EG,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG
                }, _Config.ThrottleLimiter);
            }
            return 0;
        }

        /// <summary>
        /// Gets the IThrottleKill interface
        /// </summary>
        public IThrottleKill GetThrottleKill()
        {
            return _Config.ThrottleKill.Clone();
        }

        /// <summary>
        /// Assigns IThrottleKill values 
        /// </summary>
        public int SetThrottleKill(IThrottleKill value)
        {
            _Config.ThrottleKill = (IX20_THRKILL)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<IX20_THRKILL>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.THRKILL_EG,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG
                }, _Config.ThrottleKill);
            }
            return 0;
        }

        /// <summary>
        /// Gets an interface to a generic curve instance
        /// </summary>
        public IGenCurve GetGenCurve(uint index)
        {
            if (index >= _Config.GenCurve.Length)
            {
                return null;
            }
            return _Config.GenCurve[index].Clone();
        }

        /// <summary>
        /// Assigns values to a generic curve instance
        /// </summary>
        public int SetGenCurve(IGenCurve value, uint index)
        {
            if (index >= _Config.GenCurve.Length)
            {
                return -1;
            }
            _Config.GenCurve[index] = (IX20_GENCURVE)value.Clone();
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<IX20_GENCURVE>(new FieldDataX
                {
                    GroupId = (byte)CPGROUPID.GENCURVE_EG,
                    GroupIndex = (byte)index,
                    SubGroupId = (byte)CPGROUPSFG.ENTRY_SFG
                }, _Config.GenCurve[index]);
            }
            return 0;
        }

        /// <summary>
        /// Gets an Acro interface
        /// </summary>
        public IAcro Acro
        {
            get
            {
                if(_acro == null)
                {
                    // This accessor only works when the loaded setup is an acro model. For any
                    // other type, UpdateAircraftSubStructure leaves the field null and this
                    // throws.
                    throw new InvalidOperationException();
                }
                return _acro;
            }
        }

        /// <summary>
        /// Gets a Helicopter interface
        /// </summary>
        public IHelicopter Helicopter
        {
            get
            {
                if (_helicopter == null)
                {
                    throw new InvalidOperationException();
                }
                return _helicopter;
            }
        }

        /// <summary>
        /// Gets a Sailplane interface
        /// </summary>
        public ISailplane Sailplane
        {
            get
            {
                if (_sailplane == null)
                {
                    throw new InvalidOperationException();
                }
                return _sailplane;
            }
        }

        /// <summary>
        /// Gets a Multi-rotor interface
        /// </summary>
        public IMultirotor Multirotor
        {
            get
            {
                if (_multirotor == null)
                {
                    throw new InvalidOperationException();
                }
                return _multirotor;
            }
        }

        #region private methods

        /// <summary>
        /// Prepare CPU for block channel process record transfer.
        /// </summary>
        /// <returns>Number of chunks which will be tranferred for this block</returns>
        protected int StartCpPull()
        {
            // Get total size of the structure
            _cpTotalSize = IX20Utilities.GetCpSize();

            // Calculate total number of chunks
            _cpNumChuncks = _cpTotalSize / CHAN_PROC_DUMP_CHUNKSIZE;

            // Prepare the memory for the chunks
            _cpBuffer = new List<byte>();

            return _cpNumChuncks;
        }

        /// <summary>
        /// Prepare CPU for block pull transfer of a default model from CPU
        /// </summary>
        /// <param name="type">Aircraft type of the default model to be loaded</param>
        /// <returns>Number of chunks which will be tranferred for this block</returns>
        protected int StartDefaultPull(ModelType type)
        {
            // Issue command to load the block
            byte value = (byte)type;
            if (EnableWriteThrough == true && _cp != null)
            {
                _cp.SetField<byte>(_defPullStartFieldData, value);
            }

            // Calculate total size of the structure
            _cpTotalSize = IX20Utilities.GetCpSize();

            // Calculate total number of chunks
            _cpNumChuncks = _cpTotalSize / CHAN_PROC_DUMP_CHUNKSIZE;

            // Prepare the memory for the chunks
            _cpBuffer = new List<byte>();

            return _cpNumChuncks;
        }

        /// <summary>
        /// Retrieve a single chunk of channel process record data
        /// Since it is called multiple times it accepts a chunk number
        /// to support fine retries without having to start from very beginning.
        /// </summary>
        /// <returns>Less than 0 on error, otherwise number of data retained</returns>
        protected int PullCpChunk(Byte nChunkNumber)
        {
            int result = -1;

            try
            {
                // Sanity check for parameter and internal data
                if (_cp == null || _cpBuffer == null || nChunkNumber >= _cpNumChuncks)
                {
                    result = -1;
                }
                else
                {
                    // The shared field descriptor is changed in place with each chunk number.
                    // Concurrent pulls on the same instance would overwrite each other's index.
                    _CProcDumpfieldId.SubGroupIndex = nChunkNumber;

                    // allocate space for result
                    byte[] buffer = new byte[CHAN_PROC_DUMP_CHUNKSIZE];

                    // Get the block
                    if (_cp.ReadBytesWithRetry(_CProcDumpfieldId, buffer,PUSH_PULL_TIMEOUT) < 0)
                    {
                        result = -1;
                    }
                    else
                    {
                        //Parse bytes into structure
                        _cpBuffer.AddRange(buffer);

                        // Done
                        result = 0;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception from the link is turned into the same -1 result as a failed read,
                // so the caller treats it as a chunk failure.
                result = -1;
            }

            // Done
            return result;
        }

        /// <summary>
        /// Retrieve a single chunk of model default record data. The only difference
        /// is this record can only be accessed after the command request the default model
        /// through PullDefaultFromCP
        /// </summary>
        /// <returns>Less than 0 on error, otherwise number of data retained</returns>
        protected int PullDefaultChunk(Byte nChunkNumber)
        {
            // Sanity check for parameter and internal data
            if (_cp == null || nChunkNumber >= _cpNumChuncks || _cpBuffer == null)
            {
                return -1;
            }

            _defCpPullFieldId.SubGroupIndex = nChunkNumber;

            // allocate space for result
            byte[] buffer = new byte[CHAN_PROC_DUMP_CHUNKSIZE];

            // Get the block
            if (_cp.ReadBytesWithRetry(_defCpPullFieldId, buffer, PUSH_PULL_TIMEOUT) < 0)
            {
                return -1;
            }

            //Parse bytes into structure
            _cpBuffer.AddRange(buffer);

            // Done
            return 0;
        }

        /// <summary>
        /// Cancel a channel process record block pull
        /// </summary>
        protected void CancleCpPull()
        {
            // Just free the buffer
            _cpBuffer = null;
            return;
        }

        /// <summary>
        /// Verify the CRC of the channel process record
        /// </summary>
        /// <param name="cpCrc">Expected CRC of the record</param>
        /// <returns>True if the pulled data matches the CRC</returns>
        protected bool VerifyCpPull(uint cpCrc)
        {
            // Calculate CRC
            uint crc = IXInterface.CrcUtils.CalculateCRC(_cpBuffer.ToArray());

            return (cpCrc == crc);
        }

        /// <summary>
        /// Complete back range record information and return it
        /// </summary>
        protected IX20_CHANPROC FinishCpPull()
        {
            // Error check
            if (_cpBuffer == null)
            {
                return null;
            }
            // Get aray
            Byte[] tmpbuf = _cpBuffer.ToArray();

            // Reset processing pointer
            _cpBuffer = null;

            return (IX20Utilities.CpFromBytes(tmpbuf));
        }

        /// <summary>
        /// Complete back range of a default model record information and return it
        /// </summary>
        protected IX20_CHANPROC FinishDefaultPull()
        {
            // Error check
            if (_cpBuffer == null)
            {
                return null;
            }
            // Get array
            Byte[] tmpbuf = _cpBuffer.ToArray();

            // Reset processing pointer
            _cpBuffer = null;

            return (IX20Utilities.CpFromBytes(tmpbuf));
        }

        /// <summary>
        /// Cancel a default model record block pull
        /// </summary>
        protected void CancleDefaultPull()
        {
            // Just free the buffer
            _cpBuffer = null;
        }

        /// <summary>
        /// Verify the CRC of the channel process record
        /// </summary>
        /// <param name="cpCrc">Expected CRC of the record</param>
        /// <returns>True if the pulled data matches the CRC</returns>
        protected bool VerifyDefaultPull(uint cpCrc)
        {
            // Calculate CRC
            uint crc = IXInterface.CrcUtils.CalculateCRC(_cpBuffer.ToArray());

            return (cpCrc == crc);
        }

        /// <summary>
        /// Get the CRC of the default model
        /// </summary>
        /// <returns>CRC of the default model, 0 if not available</returns>
        private uint PullDefaultModelCrc()
        {
            uint value = 0;
            if (_cp != null)
            {
                if (_cp.IsInitialized() == true)
                {
                    // Get the CRC
                    value = _cp.GetCPField<uint>(_defCrcFieldData);
                }
            }
            return value;
        }

        /// <summary>
        /// Prepare CPU for block transfer of channel process record to CPU
        /// </summary>
        /// <returns>Number of chunks which will be tranferred for this block</returns>
        protected int StartCpPush()
        {
            // Get total size of the structure
            _cpTotalSize = IX20Utilities.GetCpSize();

            // Calculate total number of chunks
            _cpNumChuncks = _cpTotalSize / CHAN_PROC_DUMP_CHUNKSIZE;

            return _cpNumChuncks;
        }

        /// <summary>
        /// Push a single chunk of channel process record to the CPU
        /// </summary>
        /// <param name="nChunkNumber">Zero based chunk number to be pushed</param>
        /// <param name="bytes">Array of bytes composing the chunk</param>
        /// <returns>0 on success, -1 if the chunk number is out of range</returns>
        protected int PushCpChunk(Byte nChunkNumber, byte[] bytes)
        {
            // Sanity check
            if (nChunkNumber >= _cpNumChuncks)
            {
                return -1;
            }

            var fieldId = new FieldDataX
            {
                GroupId = (byte)CPGROUPID.SYSFUNC_WG,
                GroupIndex = (byte)0,
                SubGroupId = (byte)CPGROUPSFG.BLOCKSTORE_SFG,
                SubGroupIndex = nChunkNumber,
            };

            // If there is no link, nothing is sent but 0 is still returned. The failure then shows
            // up when the push CRC check returns false.
            _cp?.SetFieldBytes(fieldId, bytes,PUSH_PULL_TIMEOUT);

            return (0);
        }

        /// <summary>
        /// Cancel a channel process record block push
        /// </summary>
        protected void CancleCpPush()
        {
  
            return;
        }

        /// <summary>
        /// Check CRC of the CPU channel process record after a push. Should be done before finish
        /// </summary>
        /// <param name="cpCrc">Channel process record CRC as transmitted to CPU</param>
        /// <returns>True if the CPU reports the same CRC</returns>
        protected bool VerifyCpPush(uint cpCrc)
        {
            // Sanity check
            if (_cp == null)
            {
                return false;
            }

            // Point to the CRC then get its actual address
            var fieldId = new FieldDataX
            {
                GroupId = (byte)CPGROUPID.SYSFUNC_WG,
                SubGroupId = (byte)CPGROUPSFG.BLOCKCRCSTORE_SFG
            };

            // This reads the CRC the transmitter computed over the chunks it stored, and compares
            // it with the CRC computed locally before sending.
            var crcVal = _cp.GetCPField<uint>(fieldId);
            return (cpCrc == crcVal);
        }

        /// <summary>
        /// Complete block transfer of channel process record to CPU
        /// </summary>
        protected void FinishCpPush()
        {
            // Sanity check
            if (_cp == null)
            {
                return;
            }

            // Issue command to complete the block load
            var fieldId = new FieldDataX
            {
                GroupId = (byte)CPGROUPID.SYSFUNC_WG,
                SubGroupId = (byte)CPGROUPSFG.BLOCKSTOREFINISH_SFG,
            };

            _cp.SetField<byte>(fieldId, 0);
            return;
        }

        /// <summary>
        /// Retrieves the CRC of the model
        /// </summary>
        /// <returns>CRC of the model, 0 if not available</returns>
        private uint PullModelCrc()
        {
            uint value = 0;
            if (_cp != null)
            {
                if (_cp.IsInitialized() == true)
                {
                    // Get the CRC
                    value = _cp.GetCPField<uint>(_crcFieldData);
                }
            }
            return value;
        }

        /// <summary>
        /// Create a sub structure specific to the aircraft type
        /// </summary>
        private void UpdateAircraftSubStructure()
        {
            // Clear previous
            _acro = null;
            _sailplane = null;
            _helicopter = null;
            _multirotor = null;

            switch (AircraftType)
            {
                default:
                    break;
                case ModelType.ACRO:
                    // The sub-structure is given the current _Config, so it must be rebuilt
                    // whenever _Config is replaced. That is why every load path calls this method.
                    _acro = new IX20Acro(_cp, _Config);
                    // The current write-through state is copied to the new sub-structure, so a
                    // setting made before the load still applies after it.
                    _acro.EnableWriteThrough = EnableWriteThrough;
                    break;
                case ModelType.HELI:
                    _helicopter = new IX20Helicopter(_cp, _Config);
                    _helicopter.EnableWriteThrough = EnableWriteThrough;
                    break;
                case ModelType.SAIL:
                    _sailplane = new IX20Sailplane(_cp, _Config);
                    _sailplane.EnableWriteThrough = EnableWriteThrough;
                    break;
                case ModelType.MULTI:
                    _multirotor = new IX20Multirotor(_cp, _Config);
                    _multirotor.EnableWriteThrough = EnableWriteThrough;
                    break;
            }
        }

        /// <summary>
        /// Returns a IServo by looking up the channel name.
        /// </summary>
        /// <param name="channelName">The requested channel name to match</param>
        /// <param name="servoIdx">The matching servo index. Only valid if the
        /// return value is non-null</param>
        /// <returns>The matching IServo if found, or <c>null</c> if not found.</returns>
        public IServo FindServo(ChName channelName, out int servoIdx)
        {
            IServo result = null;
            servoIdx = 0;
            for (uint index = 0; index < _Config.Servo.Length; index++)
            {
                // The first servo with a matching name wins. If no servo matches, servoIdx is left
                // at 0 and the result is null.
                if (_Config.Servo[index].Name == channelName)
                {
                    result = GetServo(index);
                    servoIdx = (int)index;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Checks whether a particular channel name exists as a current output/servo in the
        /// current configuration.
        /// </summary>
        /// <param name="channelName">The channel to check for existence.</param>
        /// <returns><c>true</c> if the specified channel name exists; otherwise, <c>false</c>.</returns>
        public bool ServoExists(ChName channelName)
        {
            bool result = false;
            for (uint index = 0; index < _Config.Servo.Length; index++)
            {
                if (_Config.Servo[index].Name == channelName)
                {
                    result = true;
                    break;
                }
            }

            return result;
        }

        #endregion
    }
}
