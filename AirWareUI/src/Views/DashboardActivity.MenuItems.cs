/*
 * Builds the dashboard's menu lists and stores them in MenuItemsDict, one list per MenuItems key.
 * SetMenuItems is the entry point and blocks on setMenuItemsDictAsynk. That method first copies
 * the aircraft type and the two sub-type values from Globals.CPCache into fields. It then runs a
 * fixed sequence of checks on aircraft kind, sub-type bits, feature flags and received telemetry
 * or AS3X data, appending one MenuItemWithTitlesAndDrawables per visible screen. Each entry ties a
 * string resource title to a target activity type and a MenuActivityID that identifies the row.
 */
using System.Threading.Tasks;
using ModelLib.GenericModel;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Runtime;
using AirWare.UI.Controls;
using Shared;
using Shared.ViewModels;
using MenuItem = AirWare.UI.Controls.MenuItem;
using IXInterface.Constants;
using AirWare.UI.Views.Model_Start_Warnings;
using AirWare.UI.Views.Dialogs;

namespace AirWare.UI.Views
{
    public partial class DashboardActivity : TimerContentActivity, Application.IActivityLifecycleCallbacks, MediaPlayer.IOnPreparedListener
    {
        /// <summary>
        /// Rebuilds the three dashboard menus (model adjustment, model setup, system settings) from
        /// scratch, using the current aircraft type, sub-types, feature flags and bind/telemetry
        /// state. Each list's order is the order the entries appear on screen, so where an Add call
        /// sits decides where its entry shows up. Nothing in the body is awaited, so the work runs
        /// synchronously up to the end.
        /// </summary>
        /// <summary>
        /// Rebuilds the menus now; the builder awaits nothing, so they are ready on return.
        /// </summary>
        private void SetMenuItems()
        {
            // GetResult blocks until the task finishes; because the builder never awaits, the task
            // is already complete here. Any exception thrown while building is rethrown directly
            // from this call rather than wrapped in an AggregateException.
            setMenuItemsDictAsynk().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Being async with no await, this runs on the caller's thread to the end. An exception
        /// inside is stored in the returned task instead of propagating, which is why SetMenuItems
        /// must call GetResult to surface it.
        /// </summary>
        private async Task setMenuItemsDictAsynk()
        {
            Model Model = Globals.GlobalModelCache.getSelectedModel();

            bool updateBindInfo = false;

            // A new dictionary is created on every rebuild. Because Dictionary.Add throws on a
            // duplicate key, refilling the old instance with the Add calls below would fail on the
            // second rebuild; replacing it also drops entries that no longer apply.
            MenuItemsDict = new Dictionary<MenuItems, List<MenuItem>>();
            // The cache values are copied into fields here, at the top, so they are set before any
            // of the aircraft checks below run.
            AircraftType = Globals.CPCache.AircraftType;
            // SubTypeA and SubTypeB are each read once and viewed through both the plane and the
            // sailplane wing and tail types. Those views are filled whatever the aircraft kind.
            WingType = (WingType)Globals.CPCache.SubTypeA;
            TailType = (TailType)Globals.CPCache.SubTypeB;
            SailWingType = (SailPlaneWingType)WingType;
            SailTailType = (SailPlaneTailType)TailType;

            //Model Adjust
            List<MenuItem> ModelAjst = new List<MenuItem>()
            {
                new MenuItemWithTitlesAndDrawables(){RightDrawable = Resource.Drawable.icon_chevron,
                    Title =this.Resources.GetString(Resource.String.Servo_Setup), TargetActivity = typeof(ChannelReverseActivity),
                    MenuId = MenuActivityID.ServoSetup} ,
            };

            // Dual Rates and Expo always follows Servo Setup, so these two are the first rows of
            // the adjust menu for every aircraft.
            ModelAjst.Add(new MenuItemWithTitlesAndDrawables()
            {
                RightDrawable = Resource.Drawable.icon_chevron,
                Title = this.Resources.GetString(Resource.String.Dual_Rates_and_Expo),
                TargetActivity = typeof(DualRatesExponentialActivity),
                MenuId = MenuActivityID.DualRatesExpo
            });
            // Sailplane is tested first, so a sailplane with an active motor gets Motor Cut here,
            // whatever the later checks return. A sailplane whose motor is inactive gets an entry
            // from this chain only if one of the other aircraft checks also holds.
            if (IsSail() && IsSailMotorActive())
            {
                // All three cut entries open ThrottleCutActivity; only the title and MenuId
                // differ, so the MenuId is what tells the sailplane, throttle and multirotor
                // variants apart.
                ModelAjst.Add(new MenuItemWithTitlesAndDrawables()
                {
                    RightDrawable = Resource.Drawable.icon_chevron,
                    Title = this.Resources.GetString(Resource.String.Motor_Cut),
                    TargetActivity = typeof(ThrottleCutActivity),
                    MenuId = MenuActivityID.SailMotorCut
                });
            }
            else if (IsAcroType() || IsHelicopter())
            {
                // Acro and helicopter models share one cut entry, with the Throttle_Cut title and
                // the ThrottleCut id.
                ModelAjst.Add(new MenuItemWithTitlesAndDrawables()
                {
                    RightDrawable = Resource.Drawable.icon_chevron,
                    Title = this.Resources.GetString(Resource.String.Throttle_Cut),
                    TargetActivity = typeof(ThrottleCutActivity),
                    MenuId = MenuActivityID.ThrottleCut
                });
            }
            else if (IsMultirotor())
            {
                // For a multirotor the title is Motor_Cut and the id is MultiMotorCut, while the
                // activity is the same one used for throttle cut.
                ModelAjst.Add(new MenuItemWithTitlesAndDrawables()
                {
                    RightDrawable = Resource.Drawable.icon_chevron,
                    Title = this.Resources.GetString(Resource.String.Motor_Cut),
                    TargetActivity = typeof(ThrottleCutActivity),
                    MenuId = MenuActivityID.MultiMotorCut
                });
            }

            // This chain has the same conditions and order as the cut chain above, so a model that
            // shows a cut entry also shows the matching curve entry, placed right after the cut
            // rows.
            if (IsSail() && IsSailMotorActive())
            {
                // Sailplane with an active motor: the curve screen is titled Motor_Crve and tagged
                // SailMotorCurve.
                ModelAjst.Add(new MenuItemWithTitlesAndDrawables()
                {
                    RightDrawable = Resource.Drawable.icon_chevron,
                    Title = this.Resources.GetString(Resource.String.Motor_Crve),
                    TargetActivity = typeof(ThrottleCurveActivity),
                    MenuId = MenuActivityID.SailMotorCurve
                });
            }
            else if (IsAcroType() || IsHelicopter())
            {
                // Acro and helicopter share the Throttle_Curve title and the ThrottleCurve id.
                ModelAjst.Add(new MenuItemWithTitlesAndDrawables()
                {
                    RightDrawable = Resource.Drawable.icon_chevron,
                    Title = this.Resources.GetString(Resource.String.Throttle_Curve),
                    TargetActivity = typeof(ThrottleCurveActivity),
                    MenuId = MenuActivityID.ThrottleCurve
                });
            }
            else if (IsMultirotor())
            {
                // Multirotor uses the same Motor_Crve title as the sailplane but a separate
                // MultiMotorCurve id.
                ModelAjst.Add(new MenuItemWithTitlesAndDrawables()
                {
                    RightDrawable = Resource.Drawable.icon_chevron,
                    Title = this.Resources.GetString(Resource.String.Motor_Crve),
                    TargetActivity = typeof(ThrottleCurveActivity),
                    MenuId = MenuActivityID.MultiMotorCurve
                });
            }
            // The helicopter test wins inside this block. An acro model only gets a pitch curve
            // when IsAcroPitchActive is true, and it then opens a different activity with the
            // AcroPitchCurve id.
            if (IsHelicopter() || IsAcroType())
            {
                if (IsHelicopter())
                {
                    // The helicopter pitch curve opens HeliPitchCurveActivity.
                    ModelAjst.Add(new MenuItemWithTitlesAndDrawables()
                    {
                        RightDrawable = Resource.Drawable.icon_chevron,
                        Title = this.Resources.GetString(Resource.String.Pitch_curve),
                        TargetActivity = typeof(HeliPitchCurveActivity),
                        MenuId = MenuActivityID.PitchCurve
                    });
                }
                else if (IsAcroPitchActive())
                {
                    // This is the acro-only pitch curve, reached only when the model is not a
                    // helicopter.
                    ModelAjst.Add(new MenuItemWithTitlesAndDrawables()
                    {
                        RightDrawable = Resource.Drawable.icon_chevron,
                        Title = this.Resources.GetString(Resource.String.Pitch_curve),
                        TargetActivity = typeof(AcroPitchCurveActivity),
                        MenuId = MenuActivityID.AcroPitchCurve
                    });
                }
            }

            // SubTypeA is the same raw value cast to WingType above. For a helicopter, a SubTypeA
            // of 0 leaves the Swash Plate row out, and any other value adds it.
            if (IsHelicopter() && Globals.CPCache.SubTypeA != 0)
            {
                ModelAjst.Add(new MenuItemWithTitlesAndDrawables()
                {
                    RightDrawable = Resource.Drawable.icon_chevron,
                    Title = this.Resources.GetString(Resource.String.SwashPlate),
                    TargetActivity = typeof(SwashPlateActivity),
                    MenuId = MenuActivityID.SwashPlate
                });
            }

            // Whether the flap system row shows is decided entirely by showFlapSystem. The row
            // sits after the swash plate row when both are present.
            if (showFlapSystem())
            {
                ModelAjst.Add(
                    new MenuItemWithTitlesAndDrawables()
                    {
                        RightDrawable = Resource.Drawable.icon_chevron,
                        Title = this.Resources.GetString(Resource.String.Flap_System),
                        TargetActivity = typeof(FlapSystemActivity),
                        MenuId = MenuActivityID.FlapSystem
                    });
            }

            // The two camber rows are added together under one condition, presets first and then
            // system.
            if (IsSail() && IsTwoPlusAilron())
            {
                ModelAjst.Add(
                    new MenuItemWithTitlesAndDrawables()
                    {
                        RightDrawable = Resource.Drawable.icon_chevron,
                        Title = this.Resources.GetString(Resource.String.Camber_Presets),
                        TargetActivity = typeof(CamberPresetActivity),
                        MenuId = MenuActivityID.CamberPreset
                    });

                // Camber System always directly follows Camber Presets.
                ModelAjst.Add(
                    new MenuItemWithTitlesAndDrawables()
                    {
                        RightDrawable = Resource.Drawable.icon_chevron,
                        Title = this.Resources.GetString(Resource.String.Camber_System),
                        TargetActivity = typeof(CamberSystemActivity),
                        MenuId = MenuActivityID.CamberSystem
                    });
            }

            // The acro test comes first, so the sailplane differential branch is reached only for
            // models that are not acro. An acro model with showDifferential false gets no
            // differential row, even if the sailplane checks would hold.
            if (IsAcroType())
            {
                if (showDifferential())
                {
                    ModelAjst.Add(
                    new MenuItemWithTitlesAndDrawables()
                    {
                        RightDrawable = Resource.Drawable.icon_chevron,
                        Title = this.Resources.GetString(Resource.String.Diffrential),
                        TargetActivity = typeof(AcroDifferentialActivity),
                        MenuId = MenuActivityID.AcroDiff
                    });
                }
            }
            else if (IsSail() && IsTwoPlusAilron())
            {
                // The sailplane differential opens SailDifferential with the SailDiff id. It needs
                // the same conditions as the camber rows above.
                ModelAjst.Add(
                    new MenuItemWithTitlesAndDrawables()
                    {
                        RightDrawable = Resource.Drawable.icon_chevron,
                        Title = this.Resources.GetString(Resource.String.Diffrential),
                        TargetActivity = typeof(SailDifferential),
                        MenuId = MenuActivityID.SailDiff
                    });
            }

            // Sailplane and acro share one V-tail differential entry, with the same activity and
            // the AcroRudderDiff id. Whether it shows is left to showVTailDifferential.
            if (IsSail() || IsAcroType())
            {
                if (showVTailDifferential())
                {
                    ModelAjst.Add(
                        new MenuItemWithTitlesAndDrawables()
                        {
                            RightDrawable = Resource.Drawable.icon_chevron,
                            Title = this.Resources.GetString(Resource.String.V_Tail_Diffrential),
                            TargetActivity = typeof(AcroRudderDiffActivity),
                            MenuId = MenuActivityID.AcroRudderDiff
                        });
                }
            }

            //AS3X
            if (IsHelicopter() || IsAcroType())
            {
                // Acro is tested before helicopter, so an acro model never gets the helicopter
                // gyro row from this block.
                if (IsAcroType())
                {
                    // The low three bits of SubTypeC take precedence over bit 0x10. With SubTypeC
                    // = 0x12, 0x12 & 0x7 = 2, so the Gyros row is chosen. With SubTypeC = 0x10,
                    // 0x10 & 0x7 = 0, so the check falls to the 0x10 test and the ThreeAxisGyro
                    // row is chosen. With neither set, no gyro row is added.
                    if ((Globals.CPCache.SubTypeC & 0x7) > 0)
                    {
                        // Both acro gyro rows use MenuActivityID.FlightTuning. Only the title and
                        // target activity distinguish them.
                        ModelAjst.Add(
                        new MenuItemWithTitlesAndDrawables()
                        {
                            RightDrawable = Resource.Drawable.icon_chevron,
                            Title = this.Resources.GetString(Resource.String.Gyros),
                            TargetActivity = typeof(GyroActivity),
                            MenuId = MenuActivityID.FlightTuning
                        });
                    }
                    else if ((Globals.CPCache.SubTypeC & 0x10) > 0)
                    {
                        // Reached only when none of the low three bits is set but bit 0x10 is.
                        ModelAjst.Add(
                        new MenuItemWithTitlesAndDrawables()
                        {
                            RightDrawable = Resource.Drawable.icon_chevron,
                            Title = this.Resources.GetString(Resource.String.ThreeAxisGyro),
                            TargetActivity = typeof(GyroThreeAxisActivity),
                            MenuId = MenuActivityID.FlightTuning
                        });
                    }
                }
                else if (IsHelicopter())
                {
                    // Helicopter gyro has its own activity and the GyroHeli id, with no SubTypeC
                    // check.
                    ModelAjst.Add(
                        new MenuItemWithTitlesAndDrawables()
                        {
                            RightDrawable = Resource.Drawable.icon_chevron,
                            Title = this.Resources.GetString(Resource.String.GyroText),
                            TargetActivity = typeof(HeliGyroActivity),
                            MenuId = MenuActivityID.GyroHeli
                        });
                }
            }

            //helicopter only
            if (IsHelicopter())
            {
                // Governor is added before Tail Curve, so for helicopters these two rows always
                // appear in that order, just before Mixing.
                ModelAjst.Add(
                    new MenuItemWithTitlesAndDrawables()
                    {
                        RightDrawable = Resource.Drawable.icon_chevron,
                        Title = this.Resources.GetString(Resource.String.Governor),
                        TargetActivity = typeof(GovernorActivity),
                        MenuId = MenuActivityID.Governor
                    });

                ModelAjst.Add(new MenuItemWithTitlesAndDrawables()
                {
                    RightDrawable = Resource.Drawable.icon_chevron,
                    Title = this.Resources.GetString(Resource.String.Tail_Curve),
                    TargetActivity = typeof(TailCurveActivity),
                    MenuId = MenuActivityID.Tail_Curve
                });
            }

            // Mixing is added for every aircraft. Its position depends only on how many
            // conditional rows were added above it.
            ModelAjst.Add(
                new MenuItemWithTitlesAndDrawables()
                {
                    RightDrawable = Resource.Drawable.icon_chevron,
                    Title = this.Resources.GetString(Resource.String.Mixing),
                    TargetActivity = typeof(MixingListView),
                    MenuId = MenuActivityID.Mixing
                });


            // The flag starts true and is cleared by either blocking condition. Forward
            // Programming needs telemetry to have been received at least once and a bind protocol
            // other than DSM2. For example, telemetry received with a DSM2 protocol gives false
            // and hides the row.
            updateBindInfo = true;
            // UpdateBindInfo is called on every rebuild, before the telemetry flag is checked, and
            // its Protocol is read straight away.
            BindType bindInfo = UpdateBindInfo();
            if (!_isRecievedTelemetryDataFirstTime || bindInfo.Protocol == BindProtocol.DSM2)
            {
                updateBindInfo = false;
            }
            if (updateBindInfo)
            {
                ModelAjst.Add(
                    new MenuItemWithTitlesAndDrawables()
                    {
                        RightDrawable = Resource.Drawable.icon_chevron,
                        Title = this.Resources.GetString(Resource.String.Forward_Programming),
                        TargetActivity = typeof(FwdPgm.FwdPgmEditActivity),
                        MenuId = MenuActivityID.FwdProgramming
                    });
            }


            // Sequencer is always present, placed after Forward Programming when that row is
            // shown.
            ModelAjst.Add(
                new MenuItemWithTitlesAndDrawables()
                {
                    RightDrawable = Resource.Drawable.icon_chevron,
                    Title = this.Resources.GetString(Resource.String.Sequencer),
                    TargetActivity = typeof(SequencerListView),
                    MenuId = MenuActivityID.Sequencer
                });

            //sailplane and acro
            if (IsSail() || IsAcroType())
            {
                // The same local flag is reused, now for AS3X state. It is reset to true here so
                // the bind result above has no effect on this block.
                updateBindInfo = true;
                if (!_isRecievedAS3XDataFirstTime)
                    updateBindInfo = false;

                // The AS3X Legacy row needs AS3X data to have arrived at least once and
                // _isAS6XData to be false. Once _isAS6XData is set, the row is hidden even though
                // AS3X data was received.
                if (updateBindInfo && !_isAS6XData)
                {
                    ModelAjst.Add(
                        new MenuItemWithTitlesAndDrawables()
                        {
                            RightDrawable = Resource.Drawable.icon_chevron,
                            Title = this.Resources.GetString(Resource.String.AS3X_Legacy),
                            TargetActivity = typeof(AS3XLegacyActivity),
                            MenuId = MenuActivityID.Legacy
                        });
                }
            }

            // Video Tx is added unconditionally and is always the last adjust row.
            ModelAjst.Add(
            new MenuItemWithTitlesAndDrawables()
            {
                RightDrawable = Resource.Drawable.icon_chevron,
                Title = this.Resources.GetString(Resource.String.Video_Tx),
                TargetActivity = typeof(VtxActivity),
                MenuId = MenuActivityID.Vtx
            });

            // The finished adjust list is stored under MenuModelAdjust. Later Adds to ModelAjst
            // would still change this stored list, since the dictionary holds the same list
            // object.
            MenuItemsDict.Add(MenuItems.MenuModelAdjust, ModelAjst);

            // The setup menu always opens with Frame Rate and then Range Test, for every aircraft.
            List<MenuItem> ModelTest = new List<MenuItem>()
            {
                new MenuItemWithTitlesAndDrawables(){RightDrawable = Resource.Drawable.icon_chevron,
                    Title = this.Resources.GetString(Resource.String.Frame_Rate), TargetActivity = typeof(FrameRateActivity),
                    MenuId = MenuActivityID.FrameRate},
                new MenuItemWithTitlesAndDrawables(){RightDrawable = Resource.Drawable.icon_chevron,
                    Title = this.Resources.GetString(Resource.String.Range_Test), TargetActivity = typeof(RangeTestActivity),
                    MenuId = MenuActivityID.RangeTest},
            };

            // One item is created up front and filled by whichever branch matches. If
            // ShowAirCraftType is true but none of acro, sailplane or multirotor holds, the item
            // is built and then dropped without being added.
            if (ShowAirCraftType())
            {
                var airCraftSet = new MenuItemWithTitlesAndDrawables() { RightDrawable = Resource.Drawable.icon_chevron };
                if (IsAcroType())
                {
                    // Acro and multirotor use the same Aircraft_type title. The target activity
                    // and MenuId decide which type screen opens.
                    airCraftSet.Title = this.Resources.GetString(Resource.String.Aircraft_type);
                    airCraftSet.TargetActivity = typeof(AircraftTypeActivity);
                    airCraftSet.MenuId = MenuActivityID.AircraftType;
                    ModelTest.Add(airCraftSet);
                }
                else if (IsSail())
                {
                    // A sailplane gets its own type screen and a different title.
                    airCraftSet.Title = this.Resources.GetString(Resource.String.Sail_Plane_Type);
                    airCraftSet.TargetActivity = typeof(SailPlaneTypeActivity);
                    airCraftSet.MenuId = MenuActivityID.SailPlaneType;
                    ModelTest.Add(airCraftSet);
                }
                else if (IsMultirotor())
                {
                    // MenuId is set before TargetActivity here, unlike the other branches; the
                    // assignment order has no effect because the item is only added afterwards.
                    airCraftSet.Title = this.Resources.GetString(Resource.String.Aircraft_type);
                    airCraftSet.MenuId = MenuActivityID.AircraftMultiMotor;
                    airCraftSet.TargetActivity = typeof(AircraftTypeMultiMotorActivity);
                    ModelTest.Add(airCraftSet);
                }
            }

            if (IsHelicopter())
            {
                // Helicopters get Swash Plate Type in the slot where other aircraft get their type
                // row.
                ModelTest.Add(new MenuItemWithTitlesAndDrawables()
                {
                    RightDrawable = Resource.Drawable.icon_chevron,
                    Title = this.Resources.GetString(Resource.String.Swash_Plate_Type),
                    TargetActivity = typeof(SwashPlateTypeActivity),
                    MenuId = MenuActivityID.SwashPlateType
                });
            }

            // Timer, Telemetry, Trainer and Audio Events are added for every aircraft, in this
            // order.
            ModelTest.Add(
                 new MenuItemWithTitlesAndDrawables()
                 {
                     RightDrawable = Resource.Drawable.icon_chevron,
                     Title = this.Resources.GetString(Resource.String.Timer),
                     TargetActivity = typeof(TimerActivity),
                     MenuId = MenuActivityID.Timer
                 });
            ModelTest.Add(
                 new MenuItemWithTitlesAndDrawables()
                 {
                     RightDrawable = Resource.Drawable.icon_chevron,
                     Title = this.Resources.GetString(Resource.String.Telemetry),
                     TargetActivity = typeof(Telemetry.TelemetryConfigurationActivity),
                     MenuId = MenuActivityID.Telemetry
                 });

            ModelTest.Add(
                 new MenuItemWithTitlesAndDrawables()
                 {
                     RightDrawable = Resource.Drawable.icon_chevron,
                     Title = this.Resources.GetString(Resource.String.Trainer),
                     TargetActivity = typeof(TrainerListView),
                     MenuId = MenuActivityID.Trainer
                 });

            ModelTest.Add(
                 new MenuItemWithTitlesAndDrawables()
                 {
                     RightDrawable = Resource.Drawable.icon_chevron,
                     Title = this.Resources.GetString(Resource.String.Audio_Events),
                     TargetActivity = typeof(AudioEventsActivity),
                     MenuId = MenuActivityID.AudioEvents
                 });

            //trim setup

            if (IsHelicopter())
            {
                // The helicopter trim screen is a separate activity from the plane one, though
                // both share the Trim_Setup title. The MenuId, TrimHeli or TrimPlane, separates
                // them.
                ModelTest.Add(
                     new MenuItemWithTitlesAndDrawables()
                     {
                         RightDrawable = Resource.Drawable.icon_chevron,
                         Title = this.Resources.GetString(Resource.String.Trim_Setup),
                         TargetActivity = typeof(TrimSetUpHeliActivity),
                         MenuId = MenuActivityID.TrimHeli,
                     });
            }

            if (IsAcroType() || IsSail() || IsMultirotor())
            {
                // Acro, sailplane and multirotor share TrimSetupActivity.
                ModelTest.Add(
                 new MenuItemWithTitlesAndDrawables()
                 {
                     RightDrawable = Resource.Drawable.icon_chevron,
                     Title = this.Resources.GetString(Resource.String.Trim_Setup),
                     TargetActivity = typeof(TrimSetupActivity),
                     MenuId = MenuActivityID.TrimPlane
                 });
            }
            if (IsMultirotor())
            {
                // A multirotor also gets Trim Config, placed directly after its Trim Setup row.
                ModelTest.Add(
                 new MenuItemWithTitlesAndDrawables()
                 {
                     RightDrawable = Resource.Drawable.icon_chevron,
                     Title = this.Resources.GetString(Resource.String.TrimConfig),
                     TargetActivity = typeof(TrimChannelConfig),
                     MenuId = MenuActivityID.TrimMulti
                 });
            }

            // Flight Mode Setup is always present, after the trim rows.
            ModelTest.Add(
                 new MenuItemWithTitlesAndDrawables()
                 {
                     RightDrawable = Resource.Drawable.icon_chevron,
                     Title = this.Resources.GetString(Resource.String.Flight_Mode_Setup),
                     TargetActivity = typeof(FlightModeSetupActivity),
                     MenuId = MenuActivityID.FlightMode
                 });

            //channel input config

            if (IsMultirotor())
            {
                // Both channel input rows use the same title resource; only a multirotor gets the
                // multirotor-specific activity and id.
                ModelTest.Add(
                    new MenuItemWithTitlesAndDrawables()
                    {
                        RightDrawable = Resource.Drawable.icon_chevron,
                        Title = this.Resources.GetString(Resource.String.AirWare_30309_75375),
                        TargetActivity = typeof(MultiRotorChannelInputConfig),
                        MenuId = MenuActivityID.MultirotorChannelInputConfig
                    });
            }
            else
            {
                // Every aircraft that is not a multirotor, helicopters included, gets the standard
                // channel input screen.
                ModelTest.Add(
                        new MenuItemWithTitlesAndDrawables()
                        {
                            RightDrawable = Resource.Drawable.icon_chevron,
                            Title = this.Resources.GetString(Resource.String.AirWare_30309_75375),
                            TargetActivity = typeof(ChannelInputConfig),
                            MenuId = MenuActivityID.ChannelInputConfig
                        });
            }

            // Analog and then Digital Switch Setup are always present.
            ModelTest.Add(
                new MenuItemWithTitlesAndDrawables()
                {
                    RightDrawable = Resource.Drawable.icon_chevron,
                    Title = this.Resources.GetString(Resource.String.Analog_Switch_Setup),
                    TargetActivity = typeof(AnalogSwitchSetupActivity),
                    MenuId = MenuActivityID.AnalogSwitchMapping
                });

            ModelTest.Add(
                 new MenuItemWithTitlesAndDrawables()
                 {
                     RightDrawable = Resource.Drawable.icon_chevron,
                     Title = this.Resources.GetString(Resource.String.Digital_Switch_Setup),
                     TargetActivity = typeof(DigitalSwitchSetupActivity),
                     MenuId = MenuActivityID.DigitalSwitchMapping
                 });

            // Combo and logical switch rows depend only on Globals.Features, not on the aircraft
            // type. Combo comes first when both are supported.
            if (Globals.Features.ComboSwitchesSupported)
            {
                ModelTest.Add(
                    new MenuItemWithTitlesAndDrawables()
                    {
                        RightDrawable = Resource.Drawable.icon_chevron,
                        Title = this.Resources.GetString(Resource.String.Title_ComboSwitchSetup),
                        TargetActivity = typeof(ComboSwitchSetupActivity),
                        MenuId = MenuActivityID.ComboSwitchSetup
                    });
            }
            if (Globals.Features.LogicalSwitchesSupported)
            {
                ModelTest.Add(
                    new MenuItemWithTitlesAndDrawables()
                    {
                        RightDrawable = Resource.Drawable.icon_chevron,
                        Title = this.Resources.GetString(Resource.String.Title_LogicalSwitchSetup),
                        TargetActivity = typeof(LogicalSwitchSetupActivity),
                        MenuId = MenuActivityID.LogicalSwitchSetup
                    });
            }

            // The last four setup rows are unconditional and always end the list in this order:
            // Model Start Warnings, Serial Port Setup, Bind and Sleep mode.
            ModelTest.Add(
                 new MenuItemWithTitlesAndDrawables()
                 {
                     RightDrawable = Resource.Drawable.icon_chevron,
                     Title = this.Resources.GetString(Resource.String.Model_Start_Warnings),
                     TargetActivity = typeof(ModelStartWarningActivity),
                     MenuId = MenuActivityID.ModelStartWarnings
                 });

            ModelTest.Add(
                 new MenuItemWithTitlesAndDrawables()
                 {
                     RightDrawable = Resource.Drawable.icon_chevron,
                     Title = this.Resources.GetString(Resource.String.Serial_Port_Setup),
                     TargetActivity = typeof(SerialPortSetUpActivity),
                     MenuId = MenuActivityID.SerialPort
                 });

            ModelTest.Add(
                 new MenuItemWithTitlesAndDrawables()
                 {
                     RightDrawable = Resource.Drawable.icon_chevron,
                     Title = this.Resources.GetString(Resource.String.Bind),
                     TargetActivity = typeof(BindDialogActivity),
                     MenuId = MenuActivityID.Binding
                 });

            // The Sleep_mode title opens RFStateActivity under the RFState id.
            ModelTest.Add(
                 new MenuItemWithTitlesAndDrawables()
                 {
                     RightDrawable = Resource.Drawable.icon_chevron,
                     Title = this.Resources.GetString(Resource.String.Sleep_mode),
                     TargetActivity = typeof(RFStateActivity),
                     MenuId = MenuActivityID.RFState
                 });


            // The setup list is stored under MenuModelSetUp. It is independent of the bind and
            // AS3X flags used for the adjust list.
            MenuItemsDict.Add(MenuItems.MenuModelSetUp, ModelTest);

            //Setting Item
            List<MenuItem> Setting = new List<MenuItem>()
            {
                new MenuItemWithTitlesAndDrawables(){RightDrawable = Resource.Drawable.icon_chevron,
                    Title = this.Resources.GetString(Resource.String.System_Configuration), TargetActivity = typeof(SystemSettingsActivity),
                    MenuId = MenuActivityID.SystemSettings},
                new MenuItemWithTitlesAndDrawables(){RightDrawable = Resource.Drawable.icon_chevron,
                    Title = this.Resources.GetString(Resource.String.Product_Information), TargetActivity = typeof(SerialNumberActivity),
                    MenuId = MenuActivityID.ProductInformation},
                new MenuItemWithTitlesAndDrawables(){RightDrawable = Resource.Drawable.icon_chevron,
                    Title = this.Resources.GetString(Resource.String.Calibration), TargetActivity = typeof(CalibrateActivity),
                    MenuId = MenuActivityID.Calibration},
                new MenuItemWithTitlesAndDrawables(){RightDrawable = Resource.Drawable.icon_chevron,
                    Title = this.Resources.GetString(Resource.String.Volume_Controls), TargetActivity = typeof(VolumeControlsActivity),
                    MenuId = MenuActivityID.VolumeControls},
               new MenuItemWithTitlesAndDrawables(){RightDrawable = Resource.Drawable.icon_chevron,
                    Title = this.Resources.GetString(Resource.String.AirWare_82797_103813), isDialog = true,
                    MenuId = MenuActivityID.PairedUnits},
            };

            // The regulatory row is added only when ELabelResourceId is not -1. It is then always
            // last in the settings list.
            if (Globals.ELabelResourceId != -1)
            {
                Setting.Add(
                    new MenuItemWithTitlesAndDrawables()
                    {
                        RightDrawable = Resource.Drawable.icon_chevron,
                        Title = this.Resources.GetString(Resource.String.ELabel_Regulatory),
                        TargetActivity = typeof(ELableRegulatoryActivity),
                        MenuId = MenuActivityID.ELabelRegulatoryActivity
                    }); ;
            }

            // The settings list is stored last. The dictionary then holds exactly the three keys
            // added in this method.
            MenuItemsDict.Add(MenuItems.SystemSettings, Setting);
        }
    }
}
