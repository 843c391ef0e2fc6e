/*
 * Turns the loaded model's type and subtypes into channel naming data for the UI. It produces
 * arrays of channel names in output order, maps from VSource outputs to ChName, and lists of the
 * outputs taken up by the wing, tail and model type. Default name sets, sized by
 * Utils.MaxChannelsDisplayed, are copied and then patched by wing and tail override tables chosen
 * from CPCache.SubTypeA and SubTypeB. GetVSourceNameMap also adds motor, gyro, AUX8 and
 * active-sequencer entries. The name getters turn a ChName into text from a servo's user-set name
 * first, then sequencer or gyro names, then Android string resources held in two lazily built
 * lookups.
 */
using Android.Content.Res;
using IXInterface;
using IXInterface.Model;
using Obderex.Toolbox.Extensions;
using Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using IXInterface.Constants;

namespace AirWare.UI.Util
{
    /// <summary>
    /// Maps VSource outputs to channel names for the current model and resolves those names to
    /// localized strings. All state is static and read from Globals.CPCache, so results follow
    /// whichever model is currently loaded.
    /// </summary>
    class ChannelNameUtils
    {
        
        /// <summary>
        /// Wing type that _CurTailTypeOverrides was last built for. Its starting value of 0 does
        /// not matter, because the null check on the cached table forces the first build whatever
        /// wing type is passed.
        /// </summary>
        static WingType _curWingType = 0;
        /// <summary>
        /// Shared model type, written by GetDefaultShortName, GetDefaultFullName and
        /// ApplyVsourceOverrides just before each of them reads it. The last caller's value is what
        /// the field holds afterwards.
        /// </summary>
        private static ModelType AircraftType;
        /// <summary>
        /// Cached tail table owned by GetTailTypeOverrides. It stays null until the first call and
        /// is replaced, not edited, when the wing type changes.
        /// </summary>
        static Dictionary<TailType, Tuple<VSourceId, ChName>[]> _CurTailTypeOverrides;

        /// <summary>
        /// Sail tail renames, each pair giving a VSource output and the name it takes. A SubTypeB
        /// value with no key here makes the dictionary indexer throw KeyNotFoundException in the
        /// callers. Conventional is empty, so the default sail names stay in place.
        /// </summary>
        static Dictionary<SailPlaneTailType, Tuple<VSourceId, ChName>[]> SailTailTypeOverrides = new Dictionary<SailPlaneTailType, Tuple<VSourceId, ChName>[]> {
            [SailPlaneTailType.Conventional] = new Tuple<VSourceId, ChName>[] { },
            [SailPlaneTailType.TwoServo] = new Tuple<VSourceId, ChName>[] {
                Tuple.Create(VSourceId.SVC, ChName.LFLAP),
                Tuple.Create(VSourceId.SVD, ChName.RFLAP),
            },
            [SailPlaneTailType.TwoServoRh] = new Tuple<VSourceId, ChName>[] {
                Tuple.Create(VSourceId.SVC, ChName.LFLAP),
                Tuple.Create(VSourceId.SVD, ChName.RFLAP),
            },
            [SailPlaneTailType.VTail] = new Tuple<VSourceId, ChName>[] {
                Tuple.Create(VSourceId.SVC, ChName.LFLAP),
                Tuple.Create(VSourceId.SVJ, ChName.RFLAP)
            },
        };
        /// <summary>
        /// Sail wing renames, applied before the sail tail renames. For Quad, SVA becomes CYCFLAPS,
        /// SVB CYRFLAPS, SVE CYR and SVF CYC. QuadFlap adds ENGINERPM on SVH and MOTOR on SVI to
        /// that set. Both GetChannelNamesAvailable and GetVSourceNameMap read this table.
        /// </summary>
        static Dictionary<SailPlaneWingType, Tuple<VSourceId, ChName>[]> SailWingTypeOverrides = new Dictionary<SailPlaneWingType, Tuple<VSourceId, ChName>[]>()
        {
            [SailPlaneWingType.Conventional] = new Tuple<VSourceId, ChName>[] { },
            [SailPlaneWingType.Dual] = new Tuple<VSourceId, ChName>[] {
                Tuple.Create(VSourceId.SVB,ChName.CYRFLAPS),
                Tuple.Create(VSourceId.SVF,ChName.CYCFLAPS),
            },
            [SailPlaneWingType.DualSplit] = new Tuple<VSourceId, ChName>[] {
                Tuple.Create(VSourceId.SVA,ChName.CYCFLAPS),
                Tuple.Create(VSourceId.SVB,ChName.CYRFLAPS),
                Tuple.Create(VSourceId.SVE,ChName.BAL),
            },
            [SailPlaneWingType.Quad] = new Tuple<VSourceId, ChName>[] {
                Tuple.Create(VSourceId.SVA,ChName.CYCFLAPS),
                Tuple.Create(VSourceId.SVB,ChName.CYRFLAPS),
                Tuple.Create(VSourceId.SVE,ChName.CYR),
                Tuple.Create(VSourceId.SVF,ChName.CYC),
            },
            [SailPlaneWingType.QuadFlap] = new Tuple<VSourceId, ChName>[] {
                Tuple.Create(VSourceId.SVA,ChName.CYCFLAPS),
                Tuple.Create(VSourceId.SVB,ChName.CYRFLAPS),
                Tuple.Create(VSourceId.SVE,ChName.CYR),
                Tuple.Create(VSourceId.SVF,ChName.CYC),
                Tuple.Create(VSourceId.SVH,ChName.ENGINERPM),
                Tuple.Create(VSourceId.SVI,ChName.MOTOR),
            },
        };

        /// <summary>
        /// Wing renames for every non-sail path that applies overrides, keyed by the WingType cast
        /// from SubTypeA. A wing type with no key throws on lookup. Conventional is empty, so the
        /// plain defaults from DefaultChannelNames or DefaultDeviceVSourceMap remain.
        /// </summary>
        static Dictionary<WingType, Tuple<VSourceId, ChName>[]> WingTypeOverrides = new Dictionary<WingType, Tuple<VSourceId, ChName>[]>()
        {
            [WingType.Conventional] = new Tuple<VSourceId, ChName>[] { },
            [WingType.ConventionalFlap] = new Tuple<VSourceId, ChName>[] { 
                Tuple.Create(VSourceId.SVB,ChName.CYRFLAPS),
                Tuple.Create(VSourceId.SVF,ChName.CYCFLAPS),
            },
            [WingType.Dual] = new Tuple<VSourceId, ChName>[] {
                Tuple.Create(VSourceId.SVB,ChName.CYRFLAPS),
                Tuple.Create(VSourceId.SVF,ChName.CYCFLAPS),
            },
            [WingType.DualSplit] = new Tuple<VSourceId, ChName>[] {
                Tuple.Create(VSourceId.SVF, ChName.BAL),
            },
            [WingType.DualSplitFlap] = new Tuple<VSourceId, ChName>[] {
                Tuple.Create(VSourceId.SVF, ChName.CYR),
                Tuple.Create(VSourceId.SVG, ChName.CYC),
            },
            [WingType.DualSplitFlapHelper] = new Tuple<VSourceId, ChName>[] {
                Tuple.Create(VSourceId.SVB, ChName.CYRFLAPS),
                Tuple.Create(VSourceId.SVF, ChName.CYCFLAPS),
                Tuple.Create(VSourceId.SVE, ChName.BAL),
            },
            [WingType.Quad] = new Tuple<VSourceId, ChName>[] {
                Tuple.Create(VSourceId.SVB, ChName.CYRFLAPS),
                Tuple.Create(VSourceId.SVF, ChName.CYCFLAPS),
                Tuple.Create(VSourceId.SVE, ChName.CYC),
                Tuple.Create(VSourceId.SVG, ChName.CYR),
            },
            [WingType.QuadFlap] = new Tuple<VSourceId, ChName>[] {
                Tuple.Create(VSourceId.SVB, ChName.CYRFLAPS),
                Tuple.Create(VSourceId.SVC, ChName.CYCFLAPS),
                Tuple.Create(VSourceId.SVF, ChName.BAL),
            },
            [WingType.QuadFlaps] = new Tuple<VSourceId, ChName>[] {
                Tuple.Create(VSourceId.SVB, ChName.CYRFLAPS),
                Tuple.Create(VSourceId.SVC, ChName.CYCFLAPS),
                Tuple.Create(VSourceId.SVF, ChName.BAL),
            },
            [WingType.QuadAilerons] = new Tuple<VSourceId, ChName>[] {
                Tuple.Create(VSourceId.SVB, ChName.LTAIL),
                Tuple.Create(VSourceId.SVE, ChName.RTAIL),
                Tuple.Create(VSourceId.SVF, ChName.RAIL),
                Tuple.Create(VSourceId.SVG, ChName.LAIL),
            },
            [WingType.QuadFlapsHelper] = new Tuple<VSourceId, ChName>[] {
                Tuple.Create(VSourceId.SVB, ChName.LTAIL),
                Tuple.Create(VSourceId.SVE, ChName.RTAIL),
                Tuple.Create(VSourceId.SVF, ChName.RAIL),
                Tuple.Create(VSourceId.SVG, ChName.LAIL),
                Tuple.Create(VSourceId.SVH, ChName.DAIL),
                Tuple.Create(VSourceId.SVJ, ChName.LAIL1),
            },
        };

        /// <summary>
        /// Default sail name by servo index, used to spot servos whose name was never changed.
        /// Indices above 13 have no entry.
        /// </summary>
        private static readonly Dictionary<int, ChName> _defaultSailChannelName = new Dictionary<int, ChName>
        {
            { 0, ChName.NONE },
            { 1, ChName.AILERON },
            { 2, ChName.FLAP },
            { 3, ChName.THROT },
            { 4, ChName.ELEVATOR },
            { 5, ChName.LTHRTLREV },
            { 6, ChName.UTHRLTRREV },
            { 7, ChName.SPOILRSONLY },
            { 8, ChName.THRLTAIL },
            { 9, ChName.LTAILSONLY },
            { 10, ChName.RTAILSONLY },
            { 11, ChName.THRRTAIL },
            { 12, ChName.AUX9 },
            { 13, ChName.AUX10 },
        };

        /// <summary>
        /// Builds 14 tail entries: four that never vary, four elevator-helper types whose LELEV
        /// slot depends on the wing type, and six Helir types that are the same for every wing.
        /// Callers index the result directly with a TailType, so a tail type outside these 14
        /// throws KeyNotFoundException.
        /// </summary>
        static Dictionary<TailType, Tuple<VSourceId, ChName>[]> GetTailTypeOverrides(WingType wingType)
        {
            // The tail table depends on the wing type, so it is rebuilt whenever the wing type
            // differs from the one it was last built for and is reused otherwise. Callers must not
            // keep the returned dictionary across a wing type change, because the next call for a
            // different wing type replaces it.
            if (_CurTailTypeOverrides == null || wingType != _curWingType)
            {
                // The wing type is recorded before the build, so the next call with the same wing
                // type skips straight to the return.
                _curWingType = wingType;
                // A new dictionary is built rather than the old one being edited, so a reference
                // taken before a wing change still holds the entries of the wing type it was built
                // for.
                _CurTailTypeOverrides = new Dictionary<TailType, Tuple<VSourceId, ChName>[]>
                {
                    [TailType.Conventional] = new Tuple<VSourceId, ChName>[] { },
                    [TailType.CentralStabilizer] = new Tuple<VSourceId, ChName>[] {
                      Tuple.Create(VSourceId.SVC, ChName.LFLAP),
                      Tuple.Create(VSourceId.SVD, ChName.RFLAP),
                    },
                    [TailType.TwoServo] = new Tuple<VSourceId, ChName>[] {
                      Tuple.Create(VSourceId.SVC, ChName.LFLAP),
                      Tuple.Create(VSourceId.SVD, ChName.RFLAP),
                    },
                    [TailType.TwoServoRh] = new Tuple<VSourceId, ChName>[] {
                      Tuple.Create(VSourceId.SVC, ChName.LFLAP),
                      Tuple.Create(VSourceId.SVI, ChName.RFLAP),
                    },
                };

                // QuadFlapsHelper uses SVH for its own wing channels (DAIL), so its elevator
                // helper moves to SVK; every other wing type puts LELEV on SVH.
                // GetAcroCpControlledChannels makes the same choice through elevatorHelper, and
                // the two must stay in step.
                if (wingType == WingType.QuadFlapsHelper)
                {
                    // Add cannot collide here: the dictionary was created a moment ago and its
                    // initializer holds none of the keys added in either branch.
                    _CurTailTypeOverrides.Add(TailType.TwoServoRudVtail, new Tuple<VSourceId, ChName>[]
                    {
                        Tuple.Create(VSourceId.SVD, ChName.RELEV),
                        Tuple.Create(VSourceId.SVK, ChName.LELEV),
                    }
                    );
                    // FourServo, TwoServoVtail and ThreeServo carry the same four renames in this
                    // branch. Only the LELEV slot differs from the else branch.
                    _CurTailTypeOverrides.Add(TailType.FourServo, new Tuple<VSourceId, ChName>[]
                    {
                        Tuple.Create(VSourceId.SVC, ChName.LFLAP),
                        Tuple.Create(VSourceId.SVI, ChName.RFLAP),
                        Tuple.Create(VSourceId.SVD, ChName.RELEV),
                        Tuple.Create(VSourceId.SVK, ChName.LELEV),
                    }
                    );
                    _CurTailTypeOverrides.Add(TailType.TwoServoVtail, new Tuple<VSourceId, ChName>[]
                    {
                        Tuple.Create(VSourceId.SVC, ChName.LFLAP),
                        Tuple.Create(VSourceId.SVI, ChName.RFLAP),
                        Tuple.Create(VSourceId.SVD, ChName.RELEV),
                        Tuple.Create(VSourceId.SVK, ChName.LELEV),
                    }
                    );
                    _CurTailTypeOverrides.Add(TailType.ThreeServo, new Tuple<VSourceId, ChName>[]
                    {
                        Tuple.Create(VSourceId.SVC, ChName.LFLAP),
                        Tuple.Create(VSourceId.SVI, ChName.RFLAP),
                        Tuple.Create(VSourceId.SVD, ChName.RELEV),
                        Tuple.Create(VSourceId.SVK, ChName.LELEV),
                    }
                    );
                }
                else
                {
                    // With SVH free, LELEV goes on SVH and RELEV on SVD, as in the QuadFlapsHelper
                    // branch.
                    _CurTailTypeOverrides.Add(TailType.TwoServoRudVtail, new Tuple<VSourceId, ChName>[]
                    {
                        Tuple.Create(VSourceId.SVD, ChName.RELEV),
                        Tuple.Create(VSourceId.SVH, ChName.LELEV),
                    }
                    );
                    _CurTailTypeOverrides.Add(TailType.FourServo, new Tuple<VSourceId, ChName>[]
                    {
                        Tuple.Create(VSourceId.SVC, ChName.LFLAP),
                        Tuple.Create(VSourceId.SVI, ChName.RFLAP),
                        Tuple.Create(VSourceId.SVD, ChName.RELEV),
                        Tuple.Create(VSourceId.SVH, ChName.LELEV),
                    }
                    );
                    _CurTailTypeOverrides.Add(TailType.TwoServoVtail, new Tuple<VSourceId, ChName>[]
                    {
                        Tuple.Create(VSourceId.SVC, ChName.LFLAP),
                        Tuple.Create(VSourceId.SVI, ChName.RFLAP),
                        Tuple.Create(VSourceId.SVD, ChName.RELEV),
                        Tuple.Create(VSourceId.SVH, ChName.LELEV),
                    }
                    );
                    _CurTailTypeOverrides.Add(TailType.ThreeServo, new Tuple<VSourceId, ChName>[]
                    {
                        Tuple.Create(VSourceId.SVC, ChName.LFLAP),
                        Tuple.Create(VSourceId.SVI, ChName.RFLAP),
                        Tuple.Create(VSourceId.SVD, ChName.RELEV),
                        Tuple.Create(VSourceId.SVH, ChName.LELEV),
                    }
                    );
                }

                // The Helir entries below are added for every wing type. HelirCyclicRhPitch and
                // HelirStabcAutorotRhPitch put LELEV on SVH even for QuadFlapsHelper. Tail entries
                // are applied after the wing's DAIL on SVH, so LELEV is the name that ends up
                // there.
                _CurTailTypeOverrides.Add(TailType.HelirStabcRhPitch, new Tuple<VSourceId, ChName>[]
                {
                    Tuple.Create(VSourceId.SVB, ChName.CYRFLAPS),
                    Tuple.Create(VSourceId.SVC, ChName.CYCFLAPS),
                    Tuple.Create(VSourceId.SVF, ChName.BAL),
                }
                );
                // Five renames. BAL on SVF and the two flap names on SVB and SVC are repeated from
                // the wing side of some tables, so the last one applied decides what those outputs
                // are called.
                _CurTailTypeOverrides.Add(TailType.HelirCyclicRhPitch, new Tuple<VSourceId, ChName>[]
                {
                    Tuple.Create(VSourceId.SVB, ChName.CYRFLAPS),
                    Tuple.Create(VSourceId.SVC, ChName.CYCFLAPS),
                    Tuple.Create(VSourceId.SVD, ChName.RELEV),
                    Tuple.Create(VSourceId.SVF, ChName.BAL),
                    Tuple.Create(VSourceId.SVH, ChName.LELEV),
                }
                );
                _CurTailTypeOverrides.Add(TailType.HelirRudCtrlRhPitch, new Tuple<VSourceId, ChName>[]
                {
                    Tuple.Create(VSourceId.SVC, ChName.LFLAP),
                    Tuple.Create(VSourceId.SVI, ChName.RFLAP),
                }
                );
                _CurTailTypeOverrides.Add(TailType.HelirCyclicRhPitchRud, new Tuple<VSourceId, ChName>[]
                {
                    Tuple.Create(VSourceId.SVC, ChName.LFLAP),
                    Tuple.Create(VSourceId.SVI, ChName.RFLAP),
                }
                );
                // The only single-entry tail: it renames SVI to FLAP and leaves every other output
                // at its default or wing name.
                _CurTailTypeOverrides.Add(TailType.HelirRudCtlrAutorotRhPitch, new Tuple<VSourceId, ChName>[]
                {
                    Tuple.Create(VSourceId.SVI, ChName.FLAP),
                }
                );
                _CurTailTypeOverrides.Add(TailType.HelirStabcAutorotRhPitch, new Tuple<VSourceId, ChName>[]
                {
                    Tuple.Create(VSourceId.SVD, ChName.RELEV),
                    Tuple.Create(VSourceId.SVH, ChName.LELEV),
                    Tuple.Create(VSourceId.SVI, ChName.FLAP),
                }
                );
            }
            // Returns the cached instance, which is shared by every caller that asked with the
            // same wing type.
            return _CurTailTypeOverrides;
        }

        /// <summary>
        /// Returns 12 outputs, SVA to SVL, or 14 with SVM and SVN when more than 12 channels are
        /// displayed.
        /// </summary>
        public static VSourceId[] GetDefaultVSourceValues()
        {
            // The array is cloned so a caller cannot change the shared default, even though the
            // getter already builds a fresh list on every call.
            return (VSourceId[])DefaultVSourceValues.Clone();
        }

        /// <summary>
        /// Returns one name per output position, built from a default array with renames written in
        /// by VSource position. For an Acro model with a Dual wing and a TwoServo tail, the SVB and
        /// SVF positions become CYRFLAPS and CYCFLAPS, SVC and SVD become LFLAP and RFLAP, and the
        /// rest keep RUDDER, THROT, ELEVATOR and so on.
        /// </summary>
        public static ChName[] GetChannelNamesAvailable()
        {
            // The model type is read once, but each branch reads SubTypeA and SubTypeB again from
            // CPCache.
            var modelType = Globals.CPCache.AircraftType;
            if (modelType == ModelType.Sail)
            {
                // SubTypeA and SubTypeB are reinterpreted as sail enums. A value with no entry in
                // the sail tables throws on lookup.
                var sailWingType = (SailPlaneWingType)Globals.CPCache.SubTypeA;
                var sailTailType = (SailPlaneTailType)Globals.CPCache.SubTypeB;
                // The tail overrides are concatenated after the wing overrides, so where both name
                // the same VSourceId the tail entry is applied last and its name wins.
                var sailOverrides = SailWingTypeOverrides[sailWingType]
                    .Concat(SailTailTypeOverrides[sailTailType]).ToArray();
                // Sail models start from DefaultSailChannelNames, so position 0 reads NONE instead
                // of RUDDER unless a wing or tail entry renames SVA.
                return ApplyChannelNameOverride(DefaultSailChannelNames, sailOverrides);
            }
            // Rotory uses the powered-aircraft tables and defaults; only the tail value is read
            // differently.
            if (modelType == ModelType.Rotory)
            {
                // The wing type is passed to GetTailTypeOverrides too, which picks SVH or SVK for
                // the elevator helper.
                var wingType = (WingType)Globals.CPCache.SubTypeA;
                // For the Rotory type only the low seven bits of SubTypeB select the tail type, so
                // a set high bit does not cause a missing-key lookup. The other model types cast
                // SubTypeB unmasked.
                var tailType = (TailType)(Globals.CPCache.SubTypeB & 0x7Fu);
                // The cached tail table is fetched and indexed in one expression and is not held
                // onto.
                var overrides = WingTypeOverrides[wingType]
                    .Concat(GetTailTypeOverrides(wingType)[tailType]).ToArray();
                return ApplyChannelNameOverride(DefaultChannelNames, overrides);
            }
            else
            {
                // Every model type other than Sail and Rotory takes this path, Heli included, with
                // SubTypeB cast as read.
                var wingType = (WingType)Globals.CPCache.SubTypeA;
                var tailType = (TailType)Globals.CPCache.SubTypeB;
                var overrides = WingTypeOverrides[wingType]
                    .Concat(GetTailTypeOverrides(wingType)[tailType]).ToArray();
                return ApplyChannelNameOverride(DefaultChannelNames, overrides);
            }
        }

        /// <summary>
        /// Extends GetChannelNamesAvailable with auxiliary channels beyond the output positions,
        /// for screens that pick a channel name.
        /// </summary>
        public static ChName[] GetDefaultChannelNames()
        {
            // Each call rebuilds the available names from the current model, so nothing is cached
            // between calls.
            var available = GetChannelNamesAvailable();
            var channels = new List<ChName>();
            channels.AddRange(available);
            // The X+ extension wins over the wide-display check: it adds AUX9 through AUX16, while
            // the else branch adds only AUX9 and AUX10, and only where the list lacks them.
            // GetChannelNamesAvailable may already end with AUX9 and AUX10 on a wide display, so
            // the X+ path can list them twice.
            var xPlusEnabled = Globals.Features.XPlusSupported && Globals.GlobalModelCache.getSelectedModel().EnableXPlusAccess == 1;
            // XPlus access needs both the feature flag and the selected model's EnableXPlusAccess
            // equal to 1; any other value takes the else branch.
            if (xPlusEnabled)
            {
                // This relies on AUX9 through AUX16 being contiguous in ChName, so the loop adds
                // eight channels in enum order.
                for (var channel = ChName.AUX9; channel <= ChName.AUX16; channel++)
                {
                    // Names are added in enum order, after every output name, so the first 12 or
                    // 14 entries still line up with output positions.
                    channels.Add(channel);
                }
            }
            else if (Utils.MaxChannelsDisplayed > 12 && !channels.Contains(ChName.AUX9))
            {
                // The Contains check stops a second AUX9 and AUX10 from being added when the
                // wide-display defaults already include them.
                channels.Add(ChName.AUX9);
                channels.Add(ChName.AUX10);
            }
            return channels.ToArray();
        }

        /// <summary>
        /// Default names in output order. Entry k matches the name DefaultDeviceVSourceMap gives
        /// the k-th output, RUDDER for SVA through THRRTAIL for SVL. A new array is built on each
        /// access, so callers may change what they get.
        /// </summary>
        private static ChName[] DefaultChannelNames
        {
            get
            {
                var channels = new List<ChName>
                {
                    ChName.RUDDER,
                    ChName.AILERON,
                    ChName.FLAP,
                    ChName.THROT,
                    ChName.ELEVATOR,
                    ChName.LTHRTLREV,
                    ChName.UTHRLTRREV,
                    ChName.SPOILRSONLY,
                    ChName.THRLTAIL,
                    ChName.LTAILSONLY,
                    ChName.RTAILSONLY,
                    ChName.THRRTAIL,
                };
                // The same more-than-12 test sizes DefaultSailChannelNames, DefaultVSourceValues
                // and DefaultDeviceVSourceMap. Keeping them in step keeps names and outputs the
                // same length, 12 or 14.
                if (Utils.MaxChannelsDisplayed > 12)
                {
                    channels.Add(ChName.AUX9);
                    channels.Add(ChName.AUX10);
                }
                return channels.ToArray();
            }
        }

        /// <summary>
        /// Identical to DefaultChannelNames except that position 0 is NONE. For indices 0 to 13 it
        /// matches _defaultSailChannelName, which the sail motor search uses.
        /// </summary>
        private static ChName[] DefaultSailChannelNames
        {
            get 
            {
                var channels = new List<ChName>
                {
                    ChName.NONE,
                    ChName.AILERON,
                    ChName.FLAP,
                    ChName.THROT,
                    ChName.ELEVATOR,
                    ChName.LTHRTLREV,
                    ChName.UTHRLTRREV,
                    ChName.SPOILRSONLY,
                    ChName.THRLTAIL,
                    ChName.LTAILSONLY,
                    ChName.RTAILSONLY,
                    ChName.THRRTAIL
                };
                if (Utils.MaxChannelsDisplayed > 12)
                {
                    channels.Add(ChName.AUX9);
                    channels.Add(ChName.AUX10);
                }
                return channels.ToArray();
            }
        }

        /// <summary>
        /// Overrides are applied in array order, so when two target the same VSource the later one
        /// wins. An empty override array returns an unchanged copy of the defaults.
        /// </summary>
        private static ChName[] ApplyChannelNameOverride(ChName[] original, Tuple<VSourceId, ChName>[] overrides)
        {
            // ToArray makes a copy, so the caller's default array is never changed.
            var channelNames = original.ToArray();
            foreach (var ovr in overrides)
            {
                // Each override's VSourceId is used as a position in the default name array, so
                // the enum value must fall inside it; with 12 default names, an override on SVM or
                // beyond throws IndexOutOfRangeException unless more than 12 channels are
                // displayed and the array is 14 long.
                channelNames[(int)ovr.Item1] = ovr.Item2;
            }
            return channelNames;
        }

        /// <summary>
        /// Output identifiers in positional order. Their count always matches the default name
        /// arrays, because both use the same channel-count test.
        /// </summary>
        private static VSourceId[] DefaultVSourceValues
        {
            get
            {
                var values = new List<VSourceId>
                {
                    VSourceId.SVA,
                    VSourceId.SVB,
                    VSourceId.SVC,
                    VSourceId.SVD,
                    VSourceId.SVE,
                    VSourceId.SVF,
                    VSourceId.SVG,
                    VSourceId.SVH,
                    VSourceId.SVI,
                    VSourceId.SVJ,
                    VSourceId.SVK,
                    VSourceId.SVL
                };
                if (Utils.MaxChannelsDisplayed > 12)
                {
                    values.Add(VSourceId.SVM);
                    values.Add(VSourceId.SVN);
                }
                return values.ToArray();
            }
        }

        /// <summary>
        /// Picks the output list by model type. SubTypeA and SubTypeB are cast to the
        /// powered-aircraft enums first; for Sail they are cast again, which keeps the same numeric
        /// value. Heli and Rotory ignore the casts; Heli reads SubTypeA itself.
        /// </summary>
        public static VSourceId[] GetCpControlledChannelsForWingAndTailType()
        {
            var wingType = (WingType)Globals.CPCache.SubTypeA;
            var tailType = (TailType)Globals.CPCache.SubTypeB;
            switch (Globals.CPCache.AircraftType)
            {
                case ModelType.Sail:
                    return GetSailCpControlledChannels((SailPlaneWingType)wingType, (SailPlaneTailType)tailType);
                case ModelType.Heli:
                    return GetHeliCpControlledChannels();
                case ModelType.Rotory:
                    return GetMultiCpControlledChannels();
                default:
                    return GetAcroCpControlledChannels(wingType, tailType);
            }
        }

        /// <summary>
        /// Builds the list in three stages: SVA, then the wing's outputs, then the tail's. Entries
        /// are appended without checking for repeats. For a Quad wing with a FourServo tail the
        /// result is SVA, SVB, SVE, SVF, SVG, SVC, SVD, SVH, SVI.
        /// </summary>
        private static VSourceId[] GetAcroCpControlledChannels(WingType wingType, TailType tailType)
        {
            var values = new List<VSourceId>();
            values.Add(VSourceId.SVA);
            // Each case lists the outputs named in that wing type's WingTypeOverrides entry, plus
            // SVB where the entry lacks it. Any wing type not listed, Conventional included, adds
            // only SVB.
            switch (wingType)
            {
                case WingType.ConventionalFlap:
                case WingType.Dual:
                case WingType.DualSplit:
                case WingType.QuadFlap:
                case WingType.QuadFlaps:
                    values.Add(VSourceId.SVB);
                    values.Add(VSourceId.SVF);
                    break;
                case WingType.DualSplitFlap:
                    values.Add(VSourceId.SVB);
                    values.Add(VSourceId.SVF);
                    values.Add(VSourceId.SVG);
                    break;
                case WingType.DualSplitFlapHelper:
                    values.Add(VSourceId.SVB);
                    values.Add(VSourceId.SVE);
                    values.Add(VSourceId.SVF);
                    break;
                case WingType.Quad:
                case WingType.QuadAilerons:
                    values.Add(VSourceId.SVB);
                    values.Add(VSourceId.SVE);
                    values.Add(VSourceId.SVF);
                    values.Add(VSourceId.SVG);
                    break;
                case WingType.QuadFlapsHelper:
                    values.Add(VSourceId.SVB);
                    values.Add(VSourceId.SVE);
                    values.Add(VSourceId.SVF);
                    values.Add(VSourceId.SVG);
                    values.Add(VSourceId.SVH);
                    values.Add(VSourceId.SVJ);
                    break;
                default:
                    values.Add(VSourceId.SVB);
                    break;
            }

            // This must match the LELEV slot chosen in GetTailTypeOverrides.
            var elevatorHelper = wingType == WingType.QuadFlapsHelper ? VSourceId.SVK : VSourceId.SVH;
            // Conventional, CentralStabilizer, TwoServo, HelirStabcRhPitch and HelirCyclicRhPitch
            // have no case and take the default, which adds SVC and SVD.
            switch (tailType)
            {
                // These three tails use SVI as well, matching the SVI rename in their tail tables.
                case TailType.TwoServoRh:
                case TailType.HelirRudCtrlRhPitch:
                case TailType.HelirCyclicRhPitchRud:
                    values.Add(VSourceId.SVC);
                    values.Add(VSourceId.SVD);
                    values.Add(VSourceId.SVI);
                    break;
                case TailType.TwoServoRudVtail:
                    values.Add(VSourceId.SVC);
                    values.Add(VSourceId.SVD);
                    values.Add(elevatorHelper);
                    break;
                case TailType.FourServo:
                    values.Add(VSourceId.SVC);
                    values.Add(VSourceId.SVD);
                    values.Add(elevatorHelper);
                    values.Add(VSourceId.SVI);
                    break;
                case TailType.TwoServoVtail:
                case TailType.ThreeServo:
                    values.Add(VSourceId.SVC);
                    values.Add(VSourceId.SVD);
                    values.Add(VSourceId.SVI);
                    values.Add(elevatorHelper);
                    break;
                // This tail leaves SVC unused, so only SVD and SVI are added.
                case TailType.HelirRudCtlrAutorotRhPitch:
                    values.Add(VSourceId.SVD);
                    values.Add(VSourceId.SVI);
                    break;
                // SVH is added directly here rather than through elevatorHelper, so this tail
                // always lists SVH whatever the wing type.
                case TailType.HelirStabcAutorotRhPitch:
                    values.Add(VSourceId.SVD);
                    values.Add(VSourceId.SVH);
                    values.Add(VSourceId.SVI);
                    break;
                default:
                    values.Add(VSourceId.SVC);
                    values.Add(VSourceId.SVD);
                    break;
            }
            return values.ToArray();
        }

        /// <summary>
        /// Adds the wing outputs first, then always SVC and SVD, then the motor servo's output when
        /// a motor is present. Conventional and any wing type not listed add only SVB. For a Quad
        /// wing with no motor the result is SVA, SVB, SVE, SVF, SVC, SVD.
        /// </summary>
        private static VSourceId[] GetSailCpControlledChannels(SailPlaneWingType wingType, SailPlaneTailType tailType)
        {
            var values = new List<VSourceId>();
            switch (wingType)
            {
                case SailPlaneWingType.Dual:
                    values.Add(VSourceId.SVB);
                    values.Add(VSourceId.SVF);
                    break;
                case SailPlaneWingType.DualSplit:
                    values.Add(VSourceId.SVA);
                    values.Add(VSourceId.SVB);
                    values.Add(VSourceId.SVE);
                    break;
                case SailPlaneWingType.Quad:
                    values.Add(VSourceId.SVA);
                    values.Add(VSourceId.SVB);
                    values.Add(VSourceId.SVE);
                    values.Add(VSourceId.SVF);
                    break;
                case SailPlaneWingType.QuadFlap:
                    values.Add(VSourceId.SVA);
                    values.Add(VSourceId.SVB);
                    values.Add(VSourceId.SVE);
                    values.Add(VSourceId.SVF);
                    values.Add(VSourceId.SVH);
                    values.Add(VSourceId.SVI);
                    break;
                default:
                    values.Add(VSourceId.SVB);
                    break;
            }
            // SVC and SVD are added for every sail tail type; the tail type argument is not read
            // in this method.
            values.Add(VSourceId.SVC);
            values.Add(VSourceId.SVD);
            // A nonzero SubTypeC means a motor is fitted; its servo, found by GVAR3, is added when
            // present.
            if (Globals.CPCache.SubTypeC != 0)
            {
                int index;
                // Only the returned servo is used; the index written through the out parameter is
                // discarded.
                var motorServo = Globals.CPCache.FindServo(ChName.GVAR3, out index);
                if (motorServo != null)
                {
                    // The motor's own VSource is added, so its output counts whatever slot it was
                    // put on, and it may repeat one already listed.
                    values.Add(motorServo.VSource);
                }
            }
            return values.ToArray();
        }

        /// <summary>
        /// Five fixed outputs for Heli; only SubTypeA can add a sixth.
        /// </summary>
        private static VSourceId[] GetHeliCpControlledChannels()
        {
            var values = new List<VSourceId>
            {
                VSourceId.SVA,
                VSourceId.SVB,
                VSourceId.SVC,
                VSourceId.SVD,
                VSourceId.SVF
            };
            // SubTypeA 6 adds SVH, matching the FLAP rename on SVH in ApplyVsourceOverrides.
            if (Globals.CPCache.SubTypeA == 6u)
            {
                values.Add(VSourceId.SVH);
            }
            return values.ToArray();
        }

        /// <summary>
        /// Rotory models always report these four outputs, whatever their wing and tail subtypes.
        /// </summary>
        private static VSourceId[] GetMultiCpControlledChannels()
        {
            return new[] { VSourceId.SVA, VSourceId.SVB, VSourceId.SVC, VSourceId.SVD };
        }

        /// <summary>
        /// Sequencer i owns two channels. Its A side uses sequencerAIds[i] with
        /// sequencerAVsourceIds[i], and its B side uses the matching B tables. All four tables must
        /// keep the same order and length.
        /// </summary>
        private static readonly ChName[] sequencerAIds = new[]
        {
            ChName.SWITCHA,
            ChName.SWITCHC,
            ChName.SWITCHE,
            ChName.SWITCHG,
            ChName.SWITCHI,
            ChName.SWITCHK,
            ChName.SWITCHM,
            ChName.SWITCHO
        };

        /// <summary>
        /// B-side channel names, paired by index with sequencerAIds; sequencer 0 is SWITCHA and
        /// SWITCHB.
        /// </summary>
        private static readonly ChName[] sequencerBIds = new[]
        {
            ChName.SWITCHB,
            ChName.SWITCHD,
            ChName.SWITCHF,
            ChName.SWITCHH,
            ChName.SWITCHJ,
            ChName.SWITCHL,
            ChName.SWITCHN,
            ChName.SWITCHP
        };

        /// <summary>
        /// A-side VSource keys written into the name map for active sequencers, one per sequencer
        /// index.
        /// </summary>
        private static readonly VSourceId[] sequencerAVsourceIds = new[]
        {
            VSourceId.VRSEQA,
            VSourceId.VRSEQC,
            VSourceId.VRSEQE,
            VSourceId.VRSEQG,
            VSourceId.VRSEQI,
            VSourceId.VRSEQK,
            VSourceId.VRSEQM,
            VSourceId.VRSEQO
        };

        /// <summary>
        /// B-side VSource keys, paired by index with sequencerBIds.
        /// </summary>
        private static readonly VSourceId[] sequencerBVsourceIds = new[]
        {
            VSourceId.VRSEQB,
            VSourceId.VRSEQD,
            VSourceId.VRSEQF,
            VSourceId.VRSEQH,
            VSourceId.VRSEQJ,
            VSourceId.VRSEQL,
            VSourceId.VRSEQN,
            VSourceId.VRSEQP
        };

        /// <summary>
        /// The default output-to-name map. Each access returns a new dictionary with 12 entries, or
        /// 14 on a wide display.
        /// </summary>
        private static Dictionary<VSourceId, ChName> DefaultDeviceVSourceMap
        {
            get
            {
                var map = new Dictionary<VSourceId, ChName>
                {
                    { VSourceId.SVA, ChName.RUDDER },
                    { VSourceId.SVB, ChName.AILERON },
                    { VSourceId.SVC, ChName.FLAP },
                    { VSourceId.SVD, ChName.THROT },
                    { VSourceId.SVE, ChName.ELEVATOR },
                    { VSourceId.SVF, ChName.LTHRTLREV },
                    { VSourceId.SVG, ChName.UTHRLTRREV },
                    { VSourceId.SVH, ChName.SPOILRSONLY },
                    { VSourceId.SVI, ChName.THRLTAIL },
                    { VSourceId.SVJ, ChName.LTAILSONLY },
                    { VSourceId.SVK, ChName.RTAILSONLY },
                    { VSourceId.SVL, ChName.THRRTAIL },
                };
                if (Utils.MaxChannelsDisplayed > 12)
                {
                    map.Add(VSourceId.SVM, ChName.AUX9);
                    map.Add(VSourceId.SVN, ChName.AUX10);
                }
                return map;
            }
        }

        /// <summary>
        /// Returns a map from output to ChName for the loaded model. For a Sail model with a Dual
        /// wing and a TwoServo tail, SVB maps to CYRFLAPS, SVF to CYCFLAPS, SVC to LFLAP and SVD to
        /// RFLAP. The other outputs keep their defaults before the model-specific steps in
        /// ApplyVsourceOverrides run.
        /// </summary>
        public static Dictionary<VSourceId, ChName> GetVSourceNameMap()
        {
            var modelType = Globals.CPCache.AircraftType;

            Tuple<VSourceId, ChName>[] overrides;
            if (modelType == ModelType.Sail)
            {
                var sailWingType = (SailPlaneWingType)Globals.CPCache.SubTypeA;
                var sailTailType = (SailPlaneTailType)Globals.CPCache.SubTypeB;
                overrides = SailWingTypeOverrides[sailWingType]
                    .Concat(SailTailTypeOverrides[sailTailType]).ToArray();
            }
            else if (modelType == ModelType.Acro)
            {
                var wingType = (WingType)Globals.CPCache.SubTypeA;
                var tailType = (TailType)Globals.CPCache.SubTypeB;
                overrides = WingTypeOverrides[wingType]
                    .Concat(GetTailTypeOverrides(wingType)[tailType]).ToArray();
            }
            else
            {
                // Models other than Sail and Acro get no wing or tail overrides here, unlike
                // GetChannelNamesAvailable.
                overrides = new Tuple<VSourceId, ChName>[]{};
            }
            // Model-specific additions such as Heli gyro names and sequencers are applied inside
            // ApplyVsourceOverrides for every model type, including those that got no overrides.
            return ApplyVsourceOverrides(DefaultDeviceVSourceMap, overrides);
        }

        /// <summary>
        /// Applies changes in a fixed order: wing and tail renames, the AUX8 entry, the sail motor,
        /// Heli renames, Acro gyro renames, then sequencers. Steps that use the indexer overwrite
        /// whatever an earlier step wrote for the same output.
        /// </summary>
        private static Dictionary<VSourceId, ChName> ApplyVsourceOverrides(Dictionary<VSourceId, ChName> original, Tuple<VSourceId, ChName>[] overrides)
        {
            // The defaults are deep-cloned so the overrides and additions below never change
            // DefaultDeviceVSourceMap, which is itself rebuilt on every access.
            var vsourceMap = new Dictionary<VSourceId, ChName>(original);
            foreach (var ovr in overrides)
            {
                // The indexer adds a key that is missing and overwrites one that is present, so an
                // override on an output outside the defaults adds a new entry.
                vsourceMap[ovr.Item1] = ovr.Item2;
            }

            // Bit 3 of SubTypeC (mask 8) adds an extra AUX8 entry. Add throws if the key is
            // already present, so this step must run on a freshly cloned map.
            if ((Globals.CPCache.SubTypeC & 8u) == 8u)
            {
                vsourceMap.Add(VSourceId.VRAUX8, ChName.AUX8);
            }

            // AircraftType is refreshed from CPCache here so the renames below follow the model
            // that is currently loaded.
            AircraftType = Globals.CPCache.AircraftType;
            // Only sail models with a nonzero SubTypeC get a motor entry; all other model types
            // skip this block.
            if (AircraftType == ModelType.Sail && Globals.CPCache.SubTypeC != 0)
            {
                // SVA keeps its default RUDDER name only when no override renamed it. If it was
                // renamed, the motor goes on SVG instead. FirstOrDefault on a missing key returns
                // a default pair, and its Key is then written back into the map.
                var motorEntry = vsourceMap.FirstOrDefault(r => r.Key == VSourceId.SVA);
                if (motorEntry.Value != ChName.RUDDER)
                {
                    motorEntry = vsourceMap.FirstOrDefault(r => r.Key == VSourceId.SVG);
                }
                // The chosen output is renamed GVAR3 with the indexer, replacing its previous
                // name.
                vsourceMap[motorEntry.Key] = ChName.GVAR3;
            }

            // Heli renames run after the overrides, which Heli models never receive from
            // GetVSourceNameMap.
            if (AircraftType == ModelType.Heli)
            {
                // SVF is renamed AUX8 for every Heli model, before the gyro lookup, so a gyro
                // servo on SVF ends up as CGAIL.
                vsourceMap[VSourceId.SVF] = ChName.AUX8;
                int index;
                var gyroServo = Globals.CPCache.FindServo(ChName.CGAIL, out index);
                if (gyroServo != null)
                {
                    vsourceMap[gyroServo.VSource] = ChName.CGAIL;
                }
                // SubTypeA 6 renames SVH to FLAP, the same Heli subtype for which
                // GetHeliCpControlledChannels lists SVH.
                if (Globals.CPCache.SubTypeA == 6u)
                {
                    vsourceMap[VSourceId.SVH] = ChName.FLAP;
                }
            }

            // Each gyro servo found has its output renamed to its gyro name. If two gyros share an
            // output, the later lookup in the order GVAR1, GVAR2, GVAR4 wins.
            if (AircraftType == ModelType.Acro)
            {
                int index;
                var gyro1Servo = Globals.CPCache.FindServo(ChName.GVAR1, out index);
                if (gyro1Servo != null)
                {
                    vsourceMap[gyro1Servo.VSource] = ChName.GVAR1;
                }
                var gyro2Servo = Globals.CPCache.FindServo(ChName.GVAR2, out index);
                if (gyro2Servo != null)
                {
                    vsourceMap[gyro2Servo.VSource] = ChName.GVAR2;
                }
                var gyro4Servo = Globals.CPCache.FindServo(ChName.GVAR4, out index);
                if (gyro4Servo != null)
                {
                    vsourceMap[gyro4Servo.VSource] = ChName.GVAR4;
                }
            }

            // Sequencer entries are added with Add, so a duplicate VSourceId key would throw. The
            // index i must stay below the eight entries of each sequencer table, or the array
            // lookup overflows.
            for (var i = 0; i < Globals.Features.NumSequencersDisplayed; i++)
            {
                // Sequencers are read by index from CPCache; a ConditionId of 0 adds nothing for
                // that index.
                var sequencer = Globals.CPCache.GetSequencer((uint)i);
                if (sequencer.ConditionId != 0)
                {
                    // Each active sequencer adds two entries, its A and B outputs with their
                    // switch names.
                    vsourceMap.Add(sequencerAVsourceIds[i], sequencerAIds[i]);
                    vsourceMap.Add(sequencerBVsourceIds[i], sequencerBIds[i]);
                }
            }
            return vsourceMap;
        }

        /// <summary>
        /// Looks for a servo whose name is still the default sail name for its index. Index 0 is
        /// checked first, then indices from 5 upward. For index 7 a match means the servo is still
        /// named SPOILRSONLY.
        /// </summary>
        private static IServo _getNextAvailableChannelForSailMotor()
        {
            var index = 0;
            // Index 0 is read once, outside the loop, and compared with its default name from the
            // table.
            var servo = Globals.CPCache.GetServo((uint)index);
            // SingleOrDefault on a missing key yields a pair whose Value is default(ChName). The
            // index-0 servo is returned when it still carries its default sail name (NONE).
            var defaultName = _defaultSailChannelName.SingleOrDefault(x => x.Key == index);
            // When servo 0 still has its default name it is returned at once and the scan is
            // skipped.
            if (servo.Name == defaultName.Value)
            {
                return servo;
            }

            IServo availableServo = null;
            // The scan starts at index 5, skipping the fixed flight-control slots, and takes the
            // first servo that still has its default sail name. Only indices 0 to 13 have
            // defaults, so higher indices compare against default(ChName). It returns null when
            // none matches.
            for (index = 5; index < Globals.CPCache.NumServos; index++)
            {
                servo = Globals.CPCache.GetServo((uint)index);
                if (servo != null)
                {
                    defaultName = _defaultSailChannelName.SingleOrDefault(x => x.Key == index);
                    // A servo whose default name would be AUX8 is passed over even if its name
                    // matches.
                    if (defaultName.Value != ChName.AUX8 && servo.Name == defaultName.Value)
                    {
                        availableServo = servo;
                        break;
                    }
                }
            }
            return availableServo;
        }

        /// <summary>
        /// Public entry point, a plain pass-through to the private search with the same null result
        /// when nothing matches.
        /// </summary>
        public static IServo GetNextAvailableChannelForSailMotor()
        {
            return _getNextAvailableChannelForSailMotor();
        }

        /// <summary>
        /// Returns display short name to ChName value for the channels the container offers to
        /// sequencers. A channel whose short name is already a key is left out. If two channels
        /// both resolve to a given short name, only the one listed first is offered.
        /// </summary>
        public static Dictionary<string, int> GetAvailableChannelsForSequencer(Resources resources)
        {
            var channels = Globals.CmContainer.GetAvailableChannelsForSequencer();
            var result = new Dictionary<string, int>();
            // NONE is always offered as the first choice, with value 0, even when the container
            // does not list it.
            if (!channels.Contains(ChName.NONE))
            {
                // The explicit 0 is the value stored for NONE in this branch. When the container
                // does list NONE, it is added in the loop with (int)ChName.NONE instead.
                result.Add(GetShortNameById(resources, ChName.NONE), 0);
            }
            foreach (var channel in channels)
            {
                var shortName = GetShortNameById(resources, channel);
                // Channels whose short names collide (custom servo names can repeat) are kept only
                // once: the first one listed wins and later ones are dropped, because dictionary
                // keys must be unique.
                if (!result.ContainsKey(shortName))
                {
                    result.Add(shortName, (int)channel);
                }
            }
            return result;
        }

        /// <summary>
        /// Same shape as GetAvailableChannelsForSequencer, but the channel set comes from
        /// GetAvailableChannelsInclusive, which is given inclusiveChannelNameId. Short names come
        /// from GetShortNameById, so user-set servo names take part in the key collisions.
        /// </summary>
        public static Dictionary<string, int> GetAvailableChannelsInclusive(Resources resources, ChName inclusiveChannelNameId = ChName.NONE)
        {
            var channels = Globals.CmContainer.GetAvailableChannelsInclusive(inclusiveChannelNameId);
            var result = new Dictionary<string, int>();
            if (!channels.Contains(ChName.NONE))
            {
                result.Add(GetShortNameById(resources, ChName.NONE), 0);
            }
            foreach (var channel in channels)
            {
                var shortName = GetShortNameById(resources, channel);
                if (!result.ContainsKey(shortName))
                {
                    result.Add(shortName, (int)channel);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the short names of active sequencers as set on the model, A then B for each, in
        /// sequencer index order. When none are active the list is empty.
        /// </summary>
        public static List<string> GetActiveSequencerChannelNames()
        {
            var names = new List<string>();
            for (uint i = 0; i < Globals.Features.NumSequencersDisplayed; i++)
            {
                var sequencer = Globals.CPCache.GetSequencer(i);
                // A sequencer with ConditionId 0 counts as inactive. Each active sequencer adds
                // two names, A then B.
                if (sequencer.ConditionId != 0)
                {
                    names.Add(sequencer.ShortNameA);
                    names.Add(sequencer.ShortNameB);
                }
            }
            return names;
        }

        /// <summary>
        /// Call this after a language or channel-count change so the lookups are rebuilt on the
        /// next name request.
        /// </summary>
        public static void ResetNameLookups()
        {
            // Nulling both fields makes the next GetDefaultShortName or GetDefaultFullName call
            // rebuild its table, including the wide-display remap of AUX9 and AUX10.
            _shortNameLookup = null;
            _fullNameLookup = null;
        }

        /// <summary>
        /// Both lookups map ChName to Android string resource IDs, not to strings;
        /// resources.GetString resolves them on each request.
        /// </summary>
        static Dictionary<ChName,int> _shortNameLookup;
        static Dictionary<ChName,int> _fullNameLookup;

        /// <summary>
        /// Builds the short-name table once per reset. Channels absent from it, or from the special
        /// cases in GetDefaultShortName, get an empty string.
        /// </summary>
        private static void BuildShortNameLookup()
        {
            _shortNameLookup = new Dictionary<ChName, int>
            {
                { ChName.NONE, Resource.String.AirWare_7187_10248 },
                { ChName.RUDDER, Resource.String.AirWare_19754_23619 },
                { ChName.ELEVATOR, Resource.String.AirWare_7192_10253 },
                { ChName.BAL, Resource.String.AirWare_14992_10439 },
                { ChName.CYC, Resource.String.AirWare_10692_10259 },
                { ChName.CYR, Resource.String.AirWare_10693_10260 },
                { ChName.THROT, Resource.String.AirWare_20822_26283 },
                { ChName.LELEV, Resource.String.AirWare_7228_10269 },
                { ChName.RELEV, Resource.String.AirWare_7229_10270 },
                { ChName.FLAP, Resource.String.AirWare_19761_23654 },
                { ChName.RFLAP, Resource.String.AirWare_7196_10262 },
                { ChName.LFLAP, Resource.String.AirWare_7197_10263 },
                { ChName.AILERON, Resource.String.AirWare_19757_23634 },
                { ChName.CYCFLAPS, Resource.String.AirWare_14993_10441 },
                { ChName.CYRFLAPS, Resource.String.AirWare_14994_10443 },
                { ChName.RAIL, Resource.String.AirWare_7198_10264 },
                { ChName.LAIL, Resource.String.AirWare_7199_10265 },
                { ChName.DAIL, Resource.String.AirWare_19016_21449 },
                { ChName.LTAIL, Resource.String.AirWare_7200_10266 },
                { ChName.RTAIL, Resource.String.AirWare_7201_10267 },
                { ChName.LAIL1, Resource.String.AirWare_19017_21454 },
                { ChName.APTH, Resource.String.AirWare_18489_19306 },
                { ChName.APTHA, Resource.String.AirWare_7230_10271 },
                { ChName.APTHB, Resource.String.AirWare_7231_10272 },
                { ChName.BRAKE, Resource.String.AirWare_18486_19285 },
                { ChName.ENGINE, Resource.String.AirWare_22070_28661 },
                { ChName.GEAR, Resource.String.AirWare_22068_28651 },
                { ChName.AUX5, Resource.String.AirWare_20341_24916 },
                { ChName.SWITCHSA, Resource.String.AirWare_21109_26817 },
                { ChName.SWITCHSB, Resource.String.AirWare_21109_26818 },
                { ChName.SWITCHSC, Resource.String.AirWare_21111_26822 },
                { ChName.SWITCHSD, Resource.String.AirWare_21109_26819 },
                { ChName.SWITCHSE, Resource.String.AirWare_21192_26968 },
                { ChName.SWITCHSF, Resource.String.AirWare_21193_26973 },
                { ChName.SWITCHSG, Resource.String.AirWare_21194_26978 },
                { ChName.SWITCHSH, Resource.String.AirWare_21195_26983 },
                { ChName.PORTA, Resource.String.AirWare_21196_26988 },
                { ChName.PORTB, Resource.String.AirWare_21197_26993 },
                { ChName.PORTC, Resource.String.AirWare_21198_26998 },
                { ChName.PORTD, Resource.String.AirWare_21199_27003 },
                { ChName.PORTE, Resource.String.AirWare_21200_27008 },
                { ChName.PORTF, Resource.String.AirWare_21195_26983_2 },
                { ChName.PORTG, Resource.String.AirWare_21196_26988_2 },
                { ChName.PORTH, Resource.String.AirWare_21216_27088 },
                { ChName.LTHRTLREV, Resource.String.AirWare_7193_10254 },
                { ChName.UTHRLTRREV, Resource.String.AirWare_7194_10255 },
                { ChName.SPOILRSONLY, Resource.String.AirWare_7195_10256 },
                { ChName.THRLTAIL, Resource.String.AirWare_10690_10257 },
                { ChName.LTAILSONLY, Resource.String.AirWare_18494_19340 },
                { ChName.RTAILSONLY, Resource.String.AirWare_18495_19345 },
                { ChName.THRRTAIL, Resource.String.AirWare_18496_19350 },
                { ChName.SWITCHA, Resource.String.AirWare_31164_88200 },
                { ChName.SWITCHB, Resource.String.AirWare_31165_88215 },
                { ChName.SWITCHC, Resource.String.AirWare_31166_88230 },
                { ChName.SWITCHD, Resource.String.AirWare_31167_88245 },
                { ChName.SWITCHE, Resource.String.AirWare_31168_88260 },
                { ChName.SWITCHF, Resource.String.AirWare_31169_88275 },
                { ChName.SWITCHG, Resource.String.AirWare_31170_88290 },
                { ChName.SWITCHH, Resource.String.AirWare_31171_88305 },
                { ChName.SWITCHI, Resource.String.AirWare_31172_88320 },
                { ChName.SWITCHJ, Resource.String.AirWare_31173_88335 },
                { ChName.SWITCHK, Resource.String.AirWare_31172_88321 },
                { ChName.SWITCHL, Resource.String.AirWare_31173_88336 },
                { ChName.SWITCHM, Resource.String.AirWare_31172_88322 },
                { ChName.SWITCHN, Resource.String.AirWare_31173_88337 },
                { ChName.SWITCHO, Resource.String.AirWare_31172_88323 },
                { ChName.SWITCHP, Resource.String.AirWare_31173_88338 },
                { ChName.AUX8, Resource.String.AirWare_31666_93318 },
                { ChName.CGAIL, Resource.String.AirWare_14996_10447 },
                { ChName.CGAILTAIL, Resource.String.AirWare_10691_53886 },
                { ChName.ENGINERPM, Resource.String.AirWare_18493_19326 },
                { ChName.MOTOR, Resource.String.AirWare_18492_19321 },
                { ChName.GVAR3, Resource.String.AirWare_19756_23629 },
                { ChName.GVAR1, Resource.String.AirWare_31174_88350 },
                { ChName.GVAR2, Resource.String.AirWare_31175_88365 },
                { ChName.GVAR4, Resource.String.AirWare_31176_88380 },
                { ChName.AUX9, Resource.String.AirWare_19021_21474 },
                { ChName.AUX10, Resource.String.AirWare_19022_21479 },
                { ChName.AUX11, Resource.String.AirWare_19023_21484 },
                { ChName.AUX12, Resource.String.AirWare_19024_21489 },
                { ChName.AUX13, Resource.String.AirWare_19025_21494 },
                { ChName.AUX14, Resource.String.AirWare_19026_21499 },
                { ChName.AUX15, Resource.String.AirWare_19027_21504 },
                { ChName.AUX16, Resource.String.AirWare_19028_21509 },
            };
            
            // On a wide display AUX9 and AUX10 show the AUX8 and AUX9 strings. Remove is called
            // first because Add would throw on the existing keys.
            if(Utils.MaxChannelsDisplayed > 12)
            {
                // Removing before adding replaces the two resource IDs; the indexer would do the
                // same without throwing.
                _shortNameLookup.Remove(ChName.AUX9);
                _shortNameLookup.Remove(ChName.AUX10);
                _shortNameLookup.Add(ChName.AUX9, Resource.String.Short_Name_AUX8);
                _shortNameLookup.Add(ChName.AUX10, Resource.String.Short_Name_AUX9); 
            }
        }

        /// <summary>
        /// For NONE this goes straight to the resource default without a servo lookup. For other
        /// names a servo that carries the name takes over, so a user-set short name is shown.
        /// </summary>
        public static string GetShortNameById(Resources resources, ChName name)
        {
            if (name.Equals(ChName.NONE))
            {
                return GetDefaultShortName(resources, name);
            }
            
            IServo servo;
            // A failing FindServo is treated the same as no servo, so the default name is used.
            try
            {
                var index = 0;
                // The out index is not used; only whether a servo was found matters.
                servo = Globals.CPCache.FindServo(name, out index);
            }
            catch (Exception)
            {
                servo = null;
            }

            // A servo that is found but has no user-set short name still falls through to the
            // default name for its own ChName in GetShortName.
            return servo != null? GetShortName(resources, servo):GetDefaultShortName(resources, name);
        }

        /// <summary>
        /// A null servo is shown with the default name for NONE, not an empty string.
        /// </summary>
        public static string GetShortName(Resources resources, IServo servo)
        {
            if (servo == null)
            {
                return GetDefaultShortName(resources, ChName.NONE);
            }

            // A user-set short name takes precedence. When it is null or empty, the default for
            // the servo's ChName is used.
            return !string.IsNullOrEmpty(servo.NameShort) 
                ? servo.NameShort 
                : GetDefaultShortName(resources, servo.Name);
        }

        /// <summary>
        /// Resolves a name in this order: sequencer names, gyro names, the resource table, then an
        /// empty string. Before that it builds the table if needed and writes the model-dependent
        /// IDs for the four primary channels.
        /// </summary>
        public static string GetDefaultShortName(Resources resources, ChName name)
        {
            // This caches the model type in the static field, which ApplyVsourceOverrides reads
            // later.
            AircraftType = Globals.CPCache.AircraftType;
            if (_shortNameLookup == null)
            {
                BuildShortNameLookup();
            }
            // Rotory models rename the four primary channels. The shared lookup is rewritten on
            // every call, so switching model type takes effect without a rebuild.
            if (AircraftType == ModelType.Rotory)
            {
                // The Rotory FLAP short name uses the same resource ID as the AUX8 entry in the
                // table.
                _shortNameLookup[ChName.RUDDER] = Resource.String.AirWare_31332_89728;
                _shortNameLookup[ChName.AILERON] = Resource.String.AirWare_31665_93303;
                _shortNameLookup[ChName.FLAP] = Resource.String.AirWare_31666_93318;
                _shortNameLookup[ChName.THROT] = Resource.String.AirWare_31667_93333;
            }
            else
            {
                // These are the same IDs as in BuildShortNameLookup, written back so a table
                // patched for a Rotory model returns to the normal strings.
                _shortNameLookup[ChName.RUDDER] = Resource.String.AirWare_19754_23619;
                _shortNameLookup[ChName.AILERON] = Resource.String.AirWare_19757_23634;
                _shortNameLookup[ChName.FLAP] = Resource.String.AirWare_19761_23654;
                _shortNameLookup[ChName.THROT] = Resource.String.AirWare_20822_26283;
            }

            // The copy is compared against the sequencer and gyro ids. Sequencer channels beyond
            // NumSequencersDisplayed fall through to the resource table.
            var sequencerName = name;
      
            // Sequencer channel names come from the model, not from resources. The loop must stay
            // within the eight-entry sequencer tables.
            for (var i = 0; i < Globals.Features.NumSequencersDisplayed; i++)
            {
                // A and B ids are checked for each sequencer in turn, and the first match returns
                // that sequencer's model-held short name, even when it is empty.
                if(sequencerName == sequencerAIds[i])
                {
                    return Globals.CPCache.GetSequencer((uint)i).ShortNameA;
                }

                if (sequencerName == sequencerBIds[i])
                {
                    return Globals.CPCache.GetSequencer((uint)i).ShortNameB;
                }
            }
            // Gyro channels use the acro gyro names (indices 0, 1 and 2 for GVAR1, GVAR2 and
            // GVAR4) where set and fall back to fixed strings otherwise.
            if (sequencerName == ChName.GVAR1)
            {
                // The GVAR1 fallback uses the same resource ID that the table gives CGAIL.
                if (Globals.CPCache.AircraftType == ModelType.Acro && !string.IsNullOrEmpty(Globals.CPCache.Acro.GetGyro(0).ChanName))
                    return Globals.CPCache.Acro.GetGyro(0).ChanName;
                return resources.GetString(Resource.String.AirWare_14996_10447);
            }

            if (sequencerName == ChName.GVAR2)
            {
                if (Globals.CPCache.AircraftType == ModelType.Acro && !string.IsNullOrEmpty(Globals.CPCache.Acro.GetGyro(1).ChanName))
                    return Globals.CPCache.Acro.GetGyro(1).ChanName;
                return resources.GetString(Resource.String.AirWare_31175_88365);
            }

            if (sequencerName == ChName.GVAR4)
            {
                if (Globals.CPCache.AircraftType == ModelType.Acro && !string.IsNullOrEmpty(Globals.CPCache.Acro.GetGyro(2).ChanName))
                    return Globals.CPCache.Acro.GetGyro(2).ChanName;
                return resources.GetString(Resource.String.AirWare_31176_88380);
            }
            // ContainsKey comes first, so an unmapped name returns an empty string rather than
            // reaching the indexer's exception.
            if(_shortNameLookup.ContainsKey(name))
            {
                return resources.GetString(_shortNameLookup[name]);
            }
            // An unmapped name yields an empty string, not an exception.
            return string.Empty;
        }

        /// <summary>
        /// Unlike the short table, this one has no entries for APTH, BRAKE, AUX5, SWITCHSA to
        /// SWITCHSH or PORTA to PORTH, so their full names resolve to an empty string.
        /// </summary>
        private static void BuildFullNameLookup()
        {
            _fullNameLookup = new Dictionary<ChName, int>
            {
                { ChName.NONE, Resource.String.AirWare_16853_13370 },
                { ChName.RUDDER, Resource.String.AirWare_7203_10303 },
                { ChName.ELEVATOR, Resource.String.AirWare_7207_10307 },
                { ChName.BAL, Resource.String.AirWare_16629_13021 },
                { ChName.CYC, Resource.String.AirWare_7213_10313 },
                { ChName.CYR, Resource.String.AirWare_7214_10314 },
                { ChName.THROT, Resource.String.AirWare_20830_26323 },
                { ChName.LELEV, Resource.String.AirWare_14900_10330 },
                { ChName.RELEV, Resource.String.AirWare_14901_10332 },
                { ChName.FLAP, Resource.String.AirWare_20824_26293 },
                { ChName.RFLAP, Resource.String.AirWare_7216_10316 },
                { ChName.LFLAP, Resource.String.AirWare_14894_10318 },
                { ChName.AILERON, Resource.String.AirWare_20827_26308 },
                { ChName.CYCFLAPS, Resource.String.AirWare_15464_11110 },
                { ChName.CYRFLAPS, Resource.String.AirWare_15465_11112 },
                { ChName.RAIL, Resource.String.AirWare_14895_10320 },
                { ChName.LAIL, Resource.String.AirWare_14896_10322 },
                { ChName.DAIL, Resource.String.AirWare_19030_21519 },
                { ChName.LTAIL, Resource.String.AirWare_14897_10324 },
                { ChName.RTAIL, Resource.String.AirWare_14898_10326 },
                { ChName.LAIL1, Resource.String.AirWare_19031_21524 },
                { ChName.APTHA, Resource.String.AirWare_16418_53701 },
                { ChName.APTHB, Resource.String.AirWare_15471_11124 },
                { ChName.ENGINE, Resource.String.AirWare_30389_76575 },
                { ChName.GEAR, Resource.String.AirWare_30390_76590 },
                { ChName.LTHRTLREV, Resource.String.AirWare_7208_10308 },
                { ChName.UTHRLTRREV, Resource.String.AirWare_7209_10309 },
                { ChName.SPOILRSONLY, Resource.String.AirWare_7210_10310 },
                { ChName.THRLTAIL, Resource.String.AirWare_7211_10311 },
                { ChName.LTAILSONLY, Resource.String.AirWare_18511_19458 },
                { ChName.RTAILSONLY, Resource.String.AirWare_18512_19463 },
                { ChName.THRRTAIL, Resource.String.AirWare_18513_19468 },
                { ChName.AUX8, Resource.String.AirWare_32579_101719 },
                { ChName.CGAIL, Resource.String.AirWare_32281_99199 },
                { ChName.CGAILTAIL, Resource.String.AirWare_7212_10312 },
                { ChName.ENGINERPM, Resource.String.AirWare_18510_19441 },
                { ChName.MOTOR, Resource.String.AirWare_18509_19436 },
                { ChName.GVAR3, Resource.String.AirWare_7215_10315 },
                { ChName.GVAR1, Resource.String.AirWare_18516_19483 },
                { ChName.GVAR2, Resource.String.AirWare_18517_19488 },
                { ChName.GVAR4, Resource.String.AirWare_30375_76365 },
                { ChName.SWITCHA, Resource.String.AirWare_30364_76200 },
                { ChName.SWITCHB, Resource.String.AirWare_30362_76170 },
                { ChName.SWITCHC, Resource.String.AirWare_30365_76215 },
                { ChName.SWITCHD, Resource.String.AirWare_31167_88245 },
                { ChName.SWITCHE, Resource.String.AirWare_31168_88260 },
                { ChName.SWITCHF, Resource.String.AirWare_31169_88275 },
                { ChName.SWITCHG, Resource.String.AirWare_31170_88290 },
                { ChName.SWITCHH, Resource.String.AirWare_31171_88305 },
                { ChName.SWITCHI, Resource.String.AirWare_31172_88320 },
                { ChName.SWITCHJ, Resource.String.AirWare_31173_88335 },
                { ChName.SWITCHK, Resource.String.AirWare_31172_88321 },
                { ChName.SWITCHL, Resource.String.AirWare_31173_88336 },
                { ChName.SWITCHM, Resource.String.AirWare_31172_88322 },
                { ChName.SWITCHN, Resource.String.AirWare_31173_88337 },
                { ChName.SWITCHO, Resource.String.AirWare_31172_88323 },
                { ChName.SWITCHP, Resource.String.AirWare_31173_88338 },
                { ChName.AUX9, Resource.String.AirWare_19034_21539 },
                { ChName.AUX10, Resource.String.AirWare_19035_21544 },
                { ChName.AUX11, Resource.String.AirWare_19036_21549 },
                { ChName.AUX12, Resource.String.AirWare_19037_21554 },
                { ChName.AUX13, Resource.String.AirWare_19038_21559 },
                { ChName.AUX14, Resource.String.AirWare_19039_21564 },
                { ChName.AUX15, Resource.String.AirWare_19040_21569 },
                { ChName.AUX16, Resource.String.AirWare_20342_24921 },
            };
            // Same wide-display remap as in the short name lookup.
            if(Utils.MaxChannelsDisplayed > 12)
            {
                _fullNameLookup.Remove(ChName.AUX9);
                _fullNameLookup.Remove(ChName.AUX10);
                _fullNameLookup.Add(ChName.AUX9, Resource.String.Full_Name_AUX8);
                _fullNameLookup.Add(ChName.AUX10, Resource.String.Full_Name_AUX9);
            }
        }

        /// <summary>
        /// Same flow as GetShortNameById: NONE skips the servo search, a thrown exception counts as
        /// no servo, and a found servo's own long name comes before the resource default.
        /// </summary>
        public static string GetFullNameById(Resources resources, ChName name)
        {
            if (name.Equals(ChName.NONE))
            {
                return GetDefaultFullName(resources, name);
            }
            
            IServo servo;
            try
            {
                var index = 0;
                servo = Globals.CPCache.FindServo(name, out index);
            }
            catch (Exception)
            {
                servo = null;
            }

            return servo != null ? GetFullName(resources, servo) : GetDefaultFullName(resources, name);
        }

        /// <summary>
        /// A null servo gets the default full name for NONE, keeping the result non-empty wherever
        /// that resource has text.
        /// </summary>
        public static string GetFullName(Resources resources, IServo servo)
        {
            if (servo == null)
            {
                return GetDefaultFullName(resources, ChName.NONE);
            }

            // A user-set long name takes precedence, with the default full name as fallback.
            return !string.IsNullOrEmpty(servo.NameLong) 
                ? servo.NameLong 
                : GetDefaultFullName(resources, servo.Name);
        }

        /// <summary>
        /// Unlike GetDefaultShortName, this has no sequencer or gyro special cases. SWITCHA to
        /// SWITCHP and GVAR1, GVAR2 and GVAR4 always come from resources.
        /// </summary>
        public static string GetDefaultFullName(Resources resources, ChName name)
        {
            AircraftType = Globals.CPCache.AircraftType;
            if (_fullNameLookup == null)
            {
                BuildFullNameLookup();
            }
            
            // These mirror the Rotory renames in GetDefaultShortName and must be kept in step with
            // them.
            if (AircraftType == ModelType.Rotory)
            {
                _fullNameLookup[ChName.RUDDER] = Resource.String.AirWare_31332_89728;
                _fullNameLookup[ChName.AILERON] = Resource.String.AirWare_31665_93303;
                _fullNameLookup[ChName.FLAP] = Resource.String.AirWare_31666_93318;
                _fullNameLookup[ChName.THROT] = Resource.String.AirWare_31667_93333;
            }
            else
            {
                // Restores the table IDs after a Rotory model, matching the values in
                // BuildFullNameLookup.
                _fullNameLookup[ChName.RUDDER] = Resource.String.AirWare_7203_10303;
                _fullNameLookup[ChName.AILERON] = Resource.String.AirWare_20827_26308;
                _fullNameLookup[ChName.FLAP] = Resource.String.AirWare_20824_26293;
                _fullNameLookup[ChName.THROT] = Resource.String.AirWare_20830_26323;
            }

            // Names with no entry, including those missing from the full table, return an empty
            // string.
            if (_fullNameLookup.ContainsKey(name))
            {
                return resources.GetString(_fullNameLookup[name]);
            }
            // An unmapped name yields an empty string.
            return string.Empty;
        }
    }
}
