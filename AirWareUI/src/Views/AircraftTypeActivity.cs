/*
 * Shows the wing and tail type stored in Globals.CPCache as a label and an image each, and opens
 * AircraftTypeSelectActivity when either one is tapped. OnCreate builds the label tables, finds
 * the views and wires the handlers. OnResume then reads both types from the cache and redraws
 * them, so a change made on the selection screen appears when the user comes back. The tab texts
 * switch to sibling screens and close this one. The multi-engine and throttle-name tabs appear
 * only for a supported setup with more than one engine.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using Shared;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class AircraftTypeActivity : AirWareActivity
    {
        /// <summary>
        /// View references filled by FindControls; they stay null if OnCreate returns early.
        /// </summary>
        private LinearLayout _wingLayout;
        private ImageView _wingImage;
        private TextView _wingTypeLabel;
        private TextView _optionsTab;
        private TextView _multiTab;
        private TextView _namesTab;
        private LinearLayout _tailLayout;
        private ImageView _tailImage;
        private TextView _tailTypeLabel;
        
        /// <summary>
        /// Current wing and tail type, reloaded from the cache on every resume and sent as ints to
        /// the selection screen.
        /// </summary>
        public WingType WingType { get; set; }
        public TailType TailType { get; set; }
        
        /// <summary>
        /// Display text for each known type; any type missing from these maps is shown as "-".
        /// </summary>
        private Dictionary<WingType, string> _wingTypeLabels;
        private Dictionary<TailType, string> _tailTypeLabels;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            
            // When the splash has not started, it returns before the layout is set, so no views
            // are found and no handlers are attached.
            if (!Globals.IsSplashStarted) return;
            
            SetContentView(Resource.Layout.AircraftTypeActivity);
            
            // Order matters: the click handlers and the visibility step use the view fields that
            // FindControls assigns.
            InitializeLabelDictionaries();
            FindControls();
            InitializeNavBar();
            SetupEventHandlers();
            SetMultiEngVisibility();
        }

        private void InitializeLabelDictionaries()
        {
            // String lookups are done once per OnCreate through Resources, so the labels follow
            // the device's current locale resources.
            _wingTypeLabels = new Dictionary<WingType, string>
            {
                { WingType.Normal, Resources.GetString(Resource.String.AirWare_18406_19113) },
                { WingType.Delta, Resources.GetString(Resource.String.AirWare_3699_12255) },
                { WingType.Biwing, Resources.GetString(Resource.String.AirWare_3700_12256) },
                { WingType.Canard, Resources.GetString(Resource.String.AirWare_3701_12257) },
                { WingType.Flyingwing, Resources.GetString(Resource.String.AirWare_18939_21107) },
                { WingType.Dualaileron, Resources.GetString(Resource.String.AirWare_3703_12259) },
                { WingType.Announniaca, Resources.GetString(Resource.String.AirWare_17438_15479) },
                { WingType.Quadailerons, Resources.GetString(Resource.String.AirWare_21799_27939) },
                { WingType.QuadaileronsNoElevFlaps, Resources.GetString(Resource.String.AirWare_22834_30909) },
                { WingType.SelectableFlaps, Resources.GetString(Resource.String.AirWare_18056_17416) },
                { WingType.AutoFlaps, Resources.GetString(Resource.String.AirWare_20278_24774) }
            };

            _tailTypeLabels = new Dictionary<TailType, string>
            {
                { TailType.StraightTail, Resources.GetString(Resource.String.AirWare_3698_12254) },
                { TailType.Vtail, Resources.GetString(Resource.String.AirWare_31003_85785) },
                { TailType.Ntail, Resources.GetString(Resource.String.AirWare_31004_85800) },
                { TailType.Canardrudder, Resources.GetString(Resource.String.AirWare_3706_12262) },
                { TailType.Tailless, Resources.GetString(Resource.String.AirWare_6798_12263) },
                { TailType.Sailplane, Resources.GetString(Resource.String.AirWare_7319_12264) },
                { TailType.Fullflyelevator, Resources.GetString(Resource.String.AirWare_31008_85860) },
                { TailType.TwoAil, Resources.GetString(Resource.String.AirWare_22832_30899) },
                { TailType.TwoAilLeftRight, Resources.GetString(Resource.String.AirWare_22833_30904) },
                { TailType.DualRudd, Resources.GetString(Resource.String.AirWare_3698_12254) },
                { TailType.SafeSailplane, Resources.GetString(Resource.String.AirWare_6798_12263) },
                { TailType.Taileron, Resources.GetString(Resource.String.Taileron) },
                { TailType.TaileronB, Resources.GetString(Resource.String.TaileronB) },
                { TailType.TaileronTwoRud, Resources.GetString(Resource.String.TaileronTwoRud) },
                { TailType.TaileronBTwoRud, Resources.GetString(Resource.String.TaileronBTwoRud) }
            };
        }

        protected override void OnResume()
        {
            base.OnResume();
            // SubTypeA and SubTypeB are cast through int to the enums, so a value with no enum
            // member still converts and shows as "-" in the label.
            WingType = (WingType)(int)Globals.CPCache.SubTypeA;
            TailType = (TailType)(int)Globals.CPCache.SubTypeB;
            UpdateWingAndTailTypeControls();
        }

        private void UpdateWingAndTailTypeControls()
        {
            // ContainsKey guards the indexer, which would otherwise throw for an unmapped type.
            _wingTypeLabel.Text = _wingTypeLabels.ContainsKey(WingType) ? _wingTypeLabels[WingType] : "-";
            // The wing image comes from the menu item whose Value equals the wing type's int
            // value.
            _wingImage.SetImageResource(WingAndTailTypeMenuItemFactory.GetWingTypes(Resources).First(x => x.Value == (int)WingType).ImageResourceId);
            _tailTypeLabel.Text = _tailTypeLabels.ContainsKey(TailType) ? _tailTypeLabels[TailType] : "-";
            
            // Tail menu items depend on the current wing type, so a tail type may have no item for
            // that wing.
            int tailImageId = Resource.Drawable.tail_normal;
            try
            {
                // First throws InvalidOperationException when no item matches. The catch turns
                // that into the default tail_normal drawable instead of failing the resume.
                tailImageId = WingAndTailTypeMenuItemFactory.GetTailTypes(Resources, WingType)
                    .First(x => x.Value == (int)TailType).ImageResourceId;
            }
            catch (System.Exception)
            {
                tailImageId = Resource.Drawable.tail_normal;
            }
            
            _tailImage.SetImageResource(tailImageId);
        }

        private void FindControls()
        {
            _wingLayout = FindViewById<LinearLayout>(Resource.Id.WingLayout);
            _wingImage = FindViewById<ImageView>(Resource.Id.WingImage);
            _wingTypeLabel = FindViewById<TextView>(Resource.Id.WingTypeLabel);
            _tailLayout = FindViewById<LinearLayout>(Resource.Id.TailLayout);
            _tailImage = FindViewById<ImageView>(Resource.Id.TailImage);
            _tailTypeLabel = FindViewById<TextView>(Resource.Id.TailTypeLabel);
            _optionsTab = FindViewById<TextView>(Resource.Id.AircraftOptionsText);
            _multiTab = FindViewById<TextView>(Resource.Id.MultiEngineText);
            _namesTab = FindViewById<TextView>(Resource.Id.ThrottleNamesText);
        }

        private void InitializeNavBar()
        {
            // Each tab starts its screen and then calls Finish, so this activity is not left on
            // the back stack behind it.
            _optionsTab.Click += (s, e) => 
            { 
                StartActivity(typeof(AircraftOption));
                Finish();
            };
            
            _multiTab.Click += (s, e) => 
            { 
                StartActivity(typeof(MultiEngineActivity));
                Finish();
            };
            
            _namesTab.Click += (s, e) => 
            { 
                StartActivity(typeof(ThrottleNamesActivity));
                Finish();
            };
        }

        private void SetMultiEngVisibility()
        {
            var multiEng = Globals.CPCache.Acro.GetMultiEngine();
            // Both conditions must hold: the feature flag and an engine count above one. A
            // single-engine model hides both tabs even when the feature is supported.
            bool isMultiEngineConfiguration = Globals.Features.MultiEngineSupported && multiEng.NumEngines > 1;
            _multiTab.Visibility = isMultiEngineConfiguration ? ViewStates.Visible : ViewStates.Gone;
            _namesTab.Visibility = isMultiEngineConfiguration ? ViewStates.Visible : ViewStates.Gone;
        }

        private void SetupEventHandlers()
        {
            // Both layouts open the same selection screen; only the configuration string tells it
            // whether to edit the wing or the tail.
            _wingLayout.Click += (sender, args) =>
                StartSelectActivity(AircraftTypeSelectActivity.WING_CONFIGURATION_VALUE);
            _tailLayout.Click += (sender, args) =>
                StartSelectActivity(AircraftTypeSelectActivity.TAIL_CONFIGURATION_VALUE);
        }

        /// <summary>
        /// Both current types are always sent, along with which one to edit, so the selection
        /// screen sees the wing type even when it is choosing a tail.
        /// </summary>
        private void StartSelectActivity(string type)
        {
            Intent intent = new Intent(this, typeof(AircraftTypeSelectActivity));
            intent.PutExtra(AircraftTypeSelectActivity.TYPE_CONFIGURATION_EXTRA_INTENT_LABEL, type);
            intent.PutExtra(AircraftTypeSelectActivity.WING_TYPE_EXTRA_INTENT_LABEL, (int)WingType);
            intent.PutExtra(AircraftTypeSelectActivity.TAIL_TYPE_EXTRA_INTENT_LABEL, (int)TailType);
            StartActivity(intent);
            
            // Runs right after StartActivity queues the selection screen, through the static
            // DashboardActivity instance.
            DashboardActivity._dashboardActivity.InvokeEvent();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Resets the RF state selection flag to false whenever this screen is destroyed,
            // including after a tab's Finish.
            Globals.IsRFStateSelectionDisabled = false;
        }
    }
}
