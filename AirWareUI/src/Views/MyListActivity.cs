/*
 * Shows the selected model's chosen shortcut menu entries in a two-column RecyclerView grid and
 * opens the screen each entry maps to. The shown list is a copy of the model's
 * MenuModelSetup.MyListCheckedItems, filtered in RecheckMenuList by the aircraft, wing, tail and
 * sub-type values in Globals.CPCache. That list is rebuilt in OnResume and whenever
 * MyListConfigurationActivity raises its static save event. A tap looks up the entry's Id in the
 * static TargetActivityDict, built from DashboardActivity.MenuItemsDict, and may first switch the
 * CP processing state or ask through a dialog before starting the activity. OnPause closes any
 * open dialog and hands the selected model to Utils.HandleUpdateModelFile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using AirWare.UI.BaseClass;
using Android.Content;
using Android.Widget;
using AirWare.UI.Util;
using ModelLib.GenericModel;
using AirWare.UI.Views.Adapters;
using Shared;
using Shared.ViewModels;
using Utils = AirWare.UI.Util.Utils;
using AirWare.UI.Controls;
using Android.Content.Res;
using Android.Runtime;
using Android.Media;
using IXInterface.Constants;
using AndroidX.RecyclerView.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.RecyclerView.Widget;
using IXInterface;

namespace AirWare.UI.Views
{
    [Activity(Label = "MyListActivity", ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class MyListActivity : AirWareActivity, IItemTouchHelper
    {
        /// <summary>
        /// True while a dialog-type item may be handled. It is reset to true once a dialog tap has
        /// been handled or ignored.
        /// </summary>
        bool secondClick = true;
        /// <summary>
        /// Filtered copy shown in the grid. MAdapter_ItemClick indexes it with the adapter
        /// position, so it must be the same list the adapter holds; OnResume and the save handler
        /// reassign mAdapter.list after rebuilding it.
        /// </summary>
        private List<MyListItems> _checkedMenuItems;
        private Button _configutrButton;
        private Model _selectedModel;
        public WingType WingType { get; set; }
        public TailType TailType { get; set; }
        /// <summary>
        /// SubTypeA and SubTypeB reinterpreted as the sailplane enums: the numeric value is kept
        /// and only the enum type changes.
        /// </summary>
        public SailPlaneWingType SailWingType { get; set; }
        public SailPlaneTailType SailTailType { get; set; }
        private MenuModelSetup menuModelSetup;
        private RecyclerViewAdapter mAdapter;
        private RecyclerView _recycleView;
        RecyclerView.LayoutManager mLayoutManager;
        /// <summary>
        /// Set from Globals.CPCache on each RecheckMenuList call, as are the wing and tail
        /// properties; the Is... and show... helpers read these cached copies.
        /// </summary>
        public ModelType AircraftType;
        private Dialog CurrentDialog;
        /// <summary>
        /// ElapsedRealtime of the last dialog tap that got through. It is set only in the dialog
        /// branch of MAdapter_ItemClick but read by both branches.
        /// </summary>
        private long mLastClickTime = 0;
        /// <summary>
        /// Static and rebuilt from scratch by every SetTargetActivityDict call, so all instances
        /// share the last one built.
        /// </summary>
        public static Dictionary<MenuActivityID, Type> TargetActivityDict;

        /// <summary>
        /// Returns a new list of item.Copy() results, so removing entries from the result leaves
        /// srcList untouched; a null srcList throws in the foreach.
        /// </summary>
        protected List<MyListItems> CloneListItems(List<MyListItems> srcList)
        {
            List<MyListItems> clonedList = new List<MyListItems>();
            foreach (var item in srcList)
            {
                clonedList.Add(item.Copy());
            }
            return (clonedList);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without a started splash the activity returns with no layout or adapter. OnDestroy
            // still removes the save handler, which is a no-op for a handler never added.
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            SetContentView(Resource.Layout.MyList);
            FindControls();
            _configutrButton.Click += _configutrButton_Click;
            _selectedModel = GetSelectedModel();
            menuModelSetup = _selectedModel.MenuModelSetup;

            SetTargetActivityDict();
            _checkedMenuItems = CloneListItems(menuModelSetup.MyListCheckedItems);
            mLayoutManager = new GridLayoutManager(this, 2);
            _recycleView.SetLayoutManager(mLayoutManager);
            // The adapter gets this unfiltered clone. RecheckMenuList below assigns a new list to
            // _checkedMenuItems, and the adapter only receives the filtered one when OnResume,
            // which follows OnCreate, sets mAdapter.list.
            mAdapter = new RecyclerViewAdapter(this, _checkedMenuItems);
            ItemTouchHelper.Callback callback = new SimpleItemTouchHelperCallback(mAdapter);
            ItemTouchHelper touchHelper = new ItemTouchHelper(callback);
            touchHelper.AttachToRecyclerView(_recycleView);
            mAdapter.ItemClick += MAdapter_ItemClick;
            _recycleView.SetAdapter(mAdapter);
            RecheckMenuList();
            // Static event, so the subscription is removed in OnDestroy.
            MyListConfigurationActivity._saveClicked += MyListConfigurationActivity__saveClicked;
        }

        protected override void OnDestroy()
        {
            MyListConfigurationActivity._saveClicked -= MyListConfigurationActivity__saveClicked;
            base.OnDestroy();
        }

        private void FindControls()
        {
            _recycleView = FindViewById<RecyclerView>(Resource.Id.recyclerView);
            _configutrButton = FindViewById<Button>(Resource.Id.ConfigureButton);
        }

        private void MyListConfigurationActivity__saveClicked(List<MyListItems> _checkedItems)
        {
            _checkedMenuItems = CloneListItems(_checkedItems);
            // The model gets its own clone, separate from the list the grid shows and edits.
            menuModelSetup.MyListCheckedItems = CloneListItems(_checkedItems);
            // Rebuilds from menuModelSetup.MyListCheckedItems, so the clone made above
            // is replaced.
            RecheckMenuList();
            // Reassigning is needed because RecheckMenuList replaced _checkedMenuItems with a new
            // instance that the adapter does not yet hold.
            mAdapter.list = _checkedMenuItems;
            mAdapter.NotifyDataSetChanged();
        }

        private void _configutrButton_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(MyListConfigurationActivity));
            this.StartActivity(intent);
        }

        private Model GetSelectedModel()
        {
            return Globals.GlobalModelCache.getSelectedModel();
        }

        /// <summary>
        /// True for airplane wings with dual ailerons or flaperons, or for standard and T-stab
        /// tails. RecheckMenuList consults it only for airplanes, where false removes the
        /// Differential entry.
        /// </summary>
        private bool showDifferential()
        {
            return WingType == WingType.DualAilerons ||
                WingType == WingType.DualAileronsFlap ||
                WingType == WingType.DualAileronsFlapAileron ||
                WingType == WingType.DualAileronsFlaps ||
                WingType == WingType.DualAileronsFlaperon ||
                WingType == WingType.DualFlaperons ||
                WingType == WingType.DualFlaperonsAileron ||
                WingType == WingType.DualFlaperonsFlapAileron ||
                WingType == WingType.DualFlaperonsFlaps ||
                TailType == TailType.Standard ||
                TailType == TailType.TstabAileron ||
                TailType == TailType.TstabFlap ||
                TailType == TailType.TstabFlapAileron;
        }

        /// <summary>
        /// Only these two V-tail types keep the VTailDifferential entry for sailplanes and
        /// airplanes.
        /// </summary>
        private bool showVTailDifferential()
        {
            return TailType == TailType.VtailRudderElevon ||
                   TailType == TailType.VtailRudder;
        }

        /// <summary>
        /// Reads SailWingType, which is SubTypeA cast to SailPlaneWingType in RecheckMenuList.
        /// </summary>
        private bool IsTwoPlusAilron()
        {
            return SailWingType == SailPlaneWingType.TwoPlusAileron ||
                    SailWingType == SailPlaneWingType.TwoPlusAileronWithFlaperons ||
                    SailWingType == SailPlaneWingType.TwoPlusFlaps ||
                    SailWingType == SailPlaneWingType.TwoPlusFlaperons;
        }

        private bool showFlapSystem()
        {
            var showFlapSystem = (WingType == WingType.DualAileronsFlap ||
                                    WingType == WingType.DualFlaperons ||
                                    WingType == WingType.DualAileronsFlapAileron ||
                                    WingType == WingType.DualFlaperonsAileron ||
                                    WingType == WingType.DualFlaperonsFlap ||
                                    WingType == WingType.DualAileronsFlaps ||
                                    WingType == WingType.DualAileronsFlaperon ||
                                    WingType == WingType.DualFlaperonsFlapAileron ||
                                    WingType == WingType.DualFlaperonsFlaps);
            // Requiring an airplane means FlapSetupActivity is removed for every other model type,
            // whatever its wing value.
            return showFlapSystem && IsAcroType();
        }

        private bool IsAcroType()
        {
            return AircraftType == ModelType.Airplane;
        }

        private bool IsSail()
        {
            return AircraftType == ModelType.Sailplane;
        }

        private bool IsHelicopter()
        {
            return AircraftType == ModelType.Helicopter;
        }

        private bool IsMultirotor()
        {
            return AircraftType == ModelType.Multirotor;
        }

        /// <summary>
        /// Tests only bit value 8 of SubTypeC. For example, SubTypeC 9 gives 9 &amp; 8 = 8, so
        /// true, while 7 gives 0, so false.
        /// </summary>
        private bool IsAcroPitchActive()
        {
            return (Globals.CPCache.SubTypeC & 8u) == 8u;
        }

        private bool IsSailMotorActive()
        {
            // True when SubTypeC, cast to DEVID, is not zero.
            return ((DEVID)Globals.CPCache.SubTypeC) != 0;
        }

        /// <summary>
        /// Starts from a fresh clone of the stored list on each call, so entries removed earlier
        /// come back once the cached types allow them again. Each rule below drops at most the
        /// first entry with its Id, through List.Find and Remove.
        /// </summary>
        private void RecheckMenuList()
        {
            _checkedMenuItems = CloneListItems(menuModelSetup.MyListCheckedItems);
            // All type values are re-read from Globals.CPCache here, so the helpers see the
            // current model's setup.
            AircraftType = Globals.CPCache.AircraftType;
            WingType = (WingType)Globals.CPCache.SubTypeA;
            TailType = (TailType)Globals.CPCache.SubTypeB;
            SailWingType = (SailPlaneWingType)WingType;
            SailTailType = (SailPlaneTailType)TailType;

            // Sailplane-type settings stay only for sailplanes whose wing is one of the TwoPlus
            // types; the same test at the next such rule also drops SmaxMixer and FAil_Elevon.
            if (!IsSail() || !IsTwoPlusAilron())
            {
                var mixer = _checkedMenuItems.Find(t => t.Id == MenuActivityID.SailPlaneTypeActivity);
                if (mixer != null)
                {
                    _checkedMenuItems.Remove(mixer);
                }
            }

            // ChannelInputConfig, and below esc_settings, stay only for sailplanes with a nonzero
            // SubTypeC as tested by IsSailMotorActive.
            if(!IsSail() || !IsSailMotorActive())
            {
                var sailConfiguratino = _checkedMenuItems.Find(t => t.Id == MenuActivityID.ChannelInputConfig);
                if (sailConfiguratino != null)
                {
                    _checkedMenuItems.Remove(sailConfiguratino);
                }
            }

            if (!IsSail() || !IsTwoPlusAilron())
            {
                var mixer = _checkedMenuItems.Find(t => t.Id == MenuActivityID.SmaxMixer);
                if (mixer != null)
                {
                    _checkedMenuItems.Remove(mixer);
                }
                var fAil_elevon = _checkedMenuItems.Find(t => t.Id == MenuActivityID.FAil_Elevon);
                if(fAil_elevon != null)
                {
                    _checkedMenuItems.Remove(fAil_elevon);
                }
            }
            if (IsAcroType() && !showDifferential())
            {
                var diff = _checkedMenuItems.Find(t => t.Id == MenuActivityID.Differential);
                if (diff != null)
                {
                    _checkedMenuItems.Remove(diff);
                }
            }

            // Helicopters and multirotors skip this rule, so they keep VTailDifferential.
            if (IsSail() || IsAcroType())
            {
                if (!showVTailDifferential())
                {
                    var vtailDiff = _checkedMenuItems.Find(t => t.Id == MenuActivityID.VTailDifferential);
                    if (vtailDiff != null)
                    {
                        _checkedMenuItems.Remove(vtailDiff);
                    }
                }
            }

            if(!IsSail() || !IsSailMotorActive())
            {
                var sailCont = _checkedMenuItems.Find(t => t.Id == MenuActivityID.esc_settings);
                if(sailCont !=null)
                {
                    _checkedMenuItems.Remove(sailCont);
                }
            }

            // acro_settings needs bit value 8 of SubTypeC on airplanes; other model types keep it.
            if (IsAcroType() && !IsAcroPitchActive())
            {
                var acroCont = _checkedMenuItems.Find(t => t.Id == MenuActivityID.acro_settings);
                if (acroCont != null)
                {
                    _checkedMenuItems.Remove(acroCont);
                }
            }
            // SubTypeC & 7u is unsigned, so <= 0 means the low three bits are all zero. With
            // SubTypeC 8 it gives 0, and ThrottleCutActivity goes; 8 also passes
            // IsAcroPitchActive, so acro_settings stays.
            if (IsAcroType() && (Globals.CPCache.SubTypeC & 7u) <= 0)
            {
                var thCont = _checkedMenuItems.Find(t => t.Id == MenuActivityID.ThrottleCutActivity);
                if (thCont != null)
                {
                    _checkedMenuItems.Remove(thCont);
                }
            }
            // Helicopters with SubTypeA 0 lose the swash plate entry.
            if (IsHelicopter() && Globals.CPCache.SubTypeA == 0)
            {
                var heli = _checkedMenuItems.Find(t => t.Id == MenuActivityID.SwashPlateTypeActivity);
                if (heli != null)
                {
                    _checkedMenuItems.Remove(heli);
                }
            }

            if (!showFlapSystem())
            {
                var gear = _checkedMenuItems.Find(t => t.Id == MenuActivityID.FlapSetupActivity);
                if (gear != null)
                {
                    _checkedMenuItems.Remove(gear);
                }
            }


            // DiffMixerSetup is kept only when the MenuModelAdjust list of
            // DashboardActivity.MenuItemsDict contains it. The indexer throws KeyNotFoundException
            // if that key is missing, and each entry must cast to MenuItemWithTitlesAndDrawables.
            var diffElevon = true;
            var options = DashboardActivity.MenuItemsDict[MenuItems.MenuModelAdjust];
            foreach (var item in options)
            {
                var menuItem = (MenuItemWithTitlesAndDrawables)item;
                if (menuItem.MenuId == MenuActivityID.DiffMixerSetup)
                {
                    diffElevon = false;
                    break;
                }
            }
            if (diffElevon)
            {
                var diffMixer = _checkedMenuItems.Find(t => t.Id == MenuActivityID.DiffMixerSetup);
                if (diffMixer != null)
                {
                    _checkedMenuItems.Remove(diffMixer);
                }
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // OnResume runs after OnCreate and after returning from any opened screen. The filter
            // is therefore rebuilt from current CPCache values, and the filtered list reaches the
            // adapter here.
            RecheckMenuList();

            SetTargetActivityDict();
            mAdapter.list = _checkedMenuItems;
            mAdapter.NotifyDataSetChanged();
        }

        /// <summary>
        /// Scrolls to the target only when the jump spans more than five positions either way. From
        /// 2 to 9 gives -7, below -5, so it scrolls; from 2 to 6 gives -4 and does nothing.
        /// </summary>
        public void onItemMove(int fromPosition, int toPosition)
        {
            int maxClick = 5;
            if (fromPosition - toPosition > maxClick || fromPosition - toPosition < -maxClick)
            {
                _recycleView.SmoothScrollToPosition(toPosition);
            }
        }

        public void onItemDismiss(int position) { }

        /// <summary>
        /// Screens listed here are opened under CPPOLL and, when RF is enabled, only through the
        /// RF-off dialog; all others are opened under CPDEFAULT.
        /// </summary>
        internal static readonly Type[] TurnOffCPProcessingMenus =
        {
            typeof(CalibrateActivity), typeof(FrameRateActivity), typeof(AircraftTypeActivity), typeof(SailPlaneTypeActivity),
            typeof(FlightModeSetupActivity), typeof(ChannelInputConfig), typeof(MultiRotorChannelInputConfig),
            typeof(ChannelAssignActivity), typeof(ModelMatchID), typeof(SwashPlateTypeActivity),
            typeof(SerialPortSetUpActivity), typeof(TrimSetupActivity), typeof(TrimSetUpHeliActivity)
        };

        private void MAdapter_ItemClick(object sender, int e)
        {
            // Dialog entries are handled in place by Manual.HandleMenuClick instead of starting an
            // activity, at most once per 1000 ms. secondClick is cleared around the call and set
            // back afterwards, including on the early return.
            if (_checkedMenuItems[e].IsDialog && secondClick)
            {
                secondClick = false;
                if (SystemClock.ElapsedRealtime() - mLastClickTime < 1000)
                {
                    secondClick = true;
                    return;
                }
                mLastClickTime = SystemClock.ElapsedRealtime();
                Manual.HandleMenuClick(this);
                secondClick = true;
            }
            else
            {
                // Non-dialog taps are dropped within Utils.GetDoubleClickWaitingTime() of
                // mLastClickTime. Only the dialog branch sets that value, so this wait counts from
                // the last handled dialog tap.
                if (SystemClock.ElapsedRealtime() - mLastClickTime < Utils.GetDoubleClickWaitingTime())
                {
                    return;
                }

                // Ids missing from TargetActivityDict do nothing.
                if (TargetActivityDict.ContainsKey(_checkedMenuItems[e].Id))
                {
                    var targetActivity = TargetActivityDict[_checkedMenuItems[e].Id];
                    var menuItemWithTitlesAndDrawables = _checkedMenuItems[e];

                    var turnOffCPProcessingMenus = TurnOffCPProcessingMenus.Contains(targetActivity);
                    if (targetActivity != null)
                    {
                        if (turnOffCPProcessingMenus)
                        {
                            if (Utils.IsRFEnabled())
                            {
                                ShowRFOffDialog(targetActivity, menuItemWithTitlesAndDrawables, false);
                            }
                            else
                            {
                                // With RF already off, the flag and the CPPOLL state are set
                                // directly; these are the same steps the RF-off dialog's long
                                // click takes after turning the RF deck off.
                                Globals.IsRFStateSelectionDisabled = true;
                                Globals.ixCp.SetProcessingState(ProcessingState.CPPOLL);
                                StartActivity(targetActivity);
                            }
                        }
                        else
                        {
                            Globals.ixCp.SetProcessingState(ProcessingState.CPDEFAULT);
                            // When the selected model's lap timer is enabled, the lap timer screen
                            // opens only after confirmation.
                            if (targetActivity == typeof(ModelAdjustLapTimerActivity) && Globals.GlobalModelCache.getSelectedModel().LapTimer.Enable)
                            {
                                ShowConfirmationDialog(targetActivity, menuItemWithTitlesAndDrawables, false);
                            }
                            else StartActivity(targetActivity);
                        }
                    }
                    else
                    {
                        Globals.ixCp.SetProcessingState(ProcessingState.CPDEFAULT);
                        StartActivity(targetActivity);
                    }
                }
            }
        }

        /// <summary>
        /// Built from the same RFOffOnDialog layout as ShowRFOffDialog, with its texts overwritten.
        /// No dismisses; Continue starts the target without dismissing, so OnPause closes the
        /// dialog held in CurrentDialog once the new screen covers this one.
        /// </summary>
        public void ShowConfirmationDialog(Type targetActivity, MyListItems menuItemWithTitlesAndDrawables, bool turnOffCPProcessing)
        {
            CurrentDialog = new AirWareDialog(this);
            CurrentDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            var v = LayoutInflater.From(this).Inflate(Resource.Layout.RFOffOnDialog, null);
            CurrentDialog.SetContentView(v);
            Utils.SetWindowLayout(CurrentDialog.Window, 367, 200);
            var dialogTitle = CurrentDialog.FindViewById<TextView>(Resource.Id.DialogTitle);
            var dialogMessage = CurrentDialog.FindViewById<TextView>(Resource.Id.DialogMessage);
            var leftButton = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonLeft);
            var rightButton = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonRight);
            // Clears the right button's compound drawables so only its text shows.
            rightButton.SetCompoundDrawablesWithIntrinsicBounds(0, 0, 0, 0);
            dialogMessage.Text = "This will reset Lap Timer. Are you sure, you want to continue?";
            rightButton.Text = "Continue";
            leftButton.Text = "No";
            dialogTitle.Text = "Lap Timer";
            leftButton.Click += (object sender, EventArgs e) =>
            {
                CurrentDialog.Dismiss();
            };
            rightButton.Click += (object sender, EventArgs e) =>
            {
                if (targetActivity != null)
                    this.StartActivity(targetActivity);
            };
            CurrentDialog.SetCanceledOnTouchOutside(false);
            CurrentDialog.SetCancelable(true);
            CurrentDialog.Show();
        }

        /// <summary>
        /// Only a long click on the right button proceeds: it turns the RF deck off, sets the RF
        /// flags, switches to CPPOLL and opens the target. The left button just dismisses.
        /// </summary>
        public void ShowRFOffDialog(Type targetActivity, MyListItems menuItemWithTitlesAndDrawables, bool turnOffCPProcessing)
        {
            CurrentDialog = new AirWareDialog(this);
            CurrentDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            var v = LayoutInflater.From(this).Inflate(Resource.Layout.RFOffOnDialog, null);
            CurrentDialog.SetContentView(v);
            Utils.SetWindowLayout(CurrentDialog.Window, 367, 200);
            var leftButton = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonLeft);
            var rightButton = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonRight);
            leftButton.Click += (object sender, EventArgs e) =>
            {
                CurrentDialog.Dismiss();
            };
            rightButton.LongClick += (object sender, View.LongClickEventArgs e) =>
            {
                Globals.IsRFStateSelectionDisabled = true;
                Utils.TurnOffRfDeck();
                Globals.IsAutoRFOn = true;
                Globals.ixCp.SetProcessingState(ProcessingState.CPPOLL);
                if (targetActivity != null)
                    this.StartActivity(targetActivity);
            };
            // Touches outside the dialog don't close it, but the back key does.
            CurrentDialog.SetCanceledOnTouchOutside(false);
            CurrentDialog.SetCancelable(true);
            CurrentDialog.Show();
        }

        protected override void OnPause()
        {
            base.OnPause();
            // CurrentDialog holds only the most recently shown dialog, which may already be
            // dismissed; Dismiss is called regardless.
            if (CurrentDialog != null)
            {
                CurrentDialog.Dismiss();
            }
            // Runs on every pause, including when a menu entry opens another screen.
            Utils.HandleUpdateModelFile(this, GetSelectedModel());
        }

        private void SetTargetActivityDict()
        {
            // Entries come from every DashboardActivity menu list. When a MenuId appears in more
            // than one list, the first one met keeps its TargetActivity, and a null TargetActivity
            // is stored as is.
            TargetActivityDict = new Dictionary<MenuActivityID, Type>();
            foreach (KeyValuePair<MenuItems, List<AirWare.UI.Controls.MenuItem>> item in DashboardActivity.MenuItemsDict)
            {
                List<AirWare.UI.Controls.MenuItem> list = item.Value;
                foreach (var menuI in list)
                {
                    var menuItem = (MenuItemWithTitlesAndDrawables)menuI;
                    if (!TargetActivityDict.ContainsKey(menuItem.MenuId))
                    {
                        TargetActivityDict.Add(menuItem.MenuId, menuItem.TargetActivity);
                    }
                }
            }
        }
    }
}
