/*
 * Lists the importable models of the fleet configuration in a grid, with one tab per configuration
 * group, and imports the tapped model into the model cache. OnCreate finds the controls, loads the
 * stored system configuration and builds the tabs. OnResume applies the column setting and
 * rebuilds the grid, which is also rebuilt whenever the tab or the search text changes. A gesture
 * detector watches touches on the grid and raises Swiped, and a downward fling that began with the
 * first item at the top shows the search bar. A tap is debounced, checked against the model limit
 * and imported on a background thread, then the activity hands off to the model selection screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Util.BNF;
using AirWare.UI.Views.Adapters;
using Google.Android.Material.Tabs;
using ModelLib.GenericModel;
using IXInterface.Constants;
using ModelLib.Audio_Events;
using Shared;

namespace AirWare.UI.Views
{
    [Activity(Label = "SelectBnfModelActivity", Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class SelectBnfModelActivity : AirWareActivity, GestureDetector.IOnGestureListener
    {        
        protected GridView _modelListGridView;
        protected SystemConfigurationRequest _systemConfigurationRequest;

        private GestureDetector _gestureDetector;
        /// <summary>
        /// Updated on every grid scroll event with the index of the first visible cell.
        /// </summary>
        private int _firstItemVisible;
        /// <summary>
        /// Snapshot of _firstItemVisible taken when a gesture starts, so a swipe reports where the
        /// grid was before it scrolled; set to -1 after a reported non-Up swipe.
        /// </summary>
        private int _firstItemVisibleOnTouch;

        /// <summary>
        /// Compared with GestureDetector fling values: pixels of travel and pixels per second of
        /// velocity.
        /// </summary>
        private const int SWIPE_DISTANCE_THRESHOLD = 75;
        private const int SWIPE_VELOCITY_THRESHOLD = 75;

        public event EventHandler<SwipeEventArgs> Swiped;

        /// <summary>
        /// Lets every item through until OnCreate replaces it with Filter.
        /// </summary>
        protected System.Func<BnfConfig.Item, bool> _customModelFilterCondition = (x) => { return true; };
        /// <summary>
        /// Kept in upper case by the text-changed handler, so Filter can compare it directly.
        /// </summary>
        String _searchString = String.Empty;
        public enum SwipeType { Up, Down, Left, Right }

        public class SwipeEventArgs : EventArgs
        {
            public SwipeEventArgs(SwipeType swType, int firstVisible)
            {
                SwType = swType;
                FirstItemVisible = firstVisible;
            }

            public SwipeType SwType { get; }

            public int FirstItemVisible { get; }
        }

        private TabLayout _filterTabs;
        private LinearLayout _searchLayout;
        private EditText _searchEditText;
        private ImageView _searchCloseBtn;
        private long mLastClickTime;
        private bool _isDoubleColumn = true;

        protected bool _isModelLoaded;
        protected int _srcSlot;
        protected int _dstSlot;
        protected int _position;

        /// <summary>
        /// Instantiated once per grid entry by ConvertBnfItemToMenuItem, so it must be BnfMenuItem
        /// or a subclass with a public parameterless constructor.
        /// </summary>
        protected Type MenuItemType = typeof(BnfMenuItem);

        //********************  STANDARD METHODS *******************************
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without the splash having run, the activity returns before inflating its layout, so
            // no controls or handlers exist.
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.SelectBnfModelActivity);
            FindControls();
            GetSystemConfiguration();
            SetupEventHandlers();
            // Handlers are attached before the tabs are built, so a tab selection raised while
            // adding tabs already reloads the grid.
            ReloadFilterTabs();

            _customModelFilterCondition = (x) => { return Filter(x); };
        }

        protected bool Filter(BnfConfig.Item itm)
        {
            // Case-insensitive substring match, because both sides are upper case; for example,
            // typing "cub" matches an item named "Cub Trainer". An empty search keeps every item.
            return _searchString.Length == 0 || itm.Name.ToUpper().Contains(_searchString);
        }

        private void FindControls()
        {
            _modelListGridView = FindViewById<GridView>(Resource.Id.BnfGridView);
            _filterTabs = FindViewById<TabLayout>(Resource.Id.BnfTabLayout);
            _searchLayout = FindViewById<LinearLayout>(Resource.Id.BnfSearchLayout);
            _searchEditText = FindViewById<EditText>(Resource.Id.BnfSearchEditText);
            _searchCloseBtn = FindViewById<ImageView>(Resource.Id.BnfSearchCloseBtn);
            // The search bar stays hidden until a downward swipe at the top of the list reveals
            // it.
            _searchLayout.Visibility = ViewStates.Gone;
        }

        protected virtual void SetupEventHandlers()
        {
            _modelListGridView.ItemClick += (object sender, AdapterView.ItemClickEventArgs args) =>
            {
                // Ignores a tap that comes sooner after the last accepted tap than the
                // double-click wait, so a quick double tap cannot start two imports.
                if ((SystemClock.ElapsedRealtime() - this.mLastClickTime) < Utils.GetDoubleClickWaitingTime())
                    return;

                this.mLastClickTime = SystemClock.ElapsedRealtime();                
                // The position indexes the adapter's current array, which is the filtered and
                // sorted list, not the raw group.
                HandleMenuItemClicked((BnfMenuItem)((MenuItemAdapter)(_modelListGridView.Adapter)).MenuItems[args.Position]);
            };

            _gestureDetector = new GestureDetector(this, this);
            _modelListGridView.Touch += _modelListGridView_Touch;
            _modelListGridView.Scroll += _modelListGridView_Scroll;
            _filterTabs.TabSelected += (sender, args) =>
            {
                ReloadGridViewAndValues();
            };

            _searchEditText.TextChanged += _searchEditText_TextChanged;
            _searchCloseBtn.Click += _searchCloseBtn_Click;

            Swiped += ModelSwitchActivity_Swiped;
        }

        private void ModelSwitchActivity_Swiped(object sender, SwipeEventArgs e)
        {
            // Only a downward swipe that started with the first item visible (index 0) opens the
            // search bar.
            if (e.SwType == SwipeType.Down && e.FirstItemVisible == 0 && _searchLayout != null)
            {
                _searchLayout.Visibility = ViewStates.Visible;
            }
        }

        private void _searchCloseBtn_Click(object sender, EventArgs e)
        {
            if (_searchLayout != null)
                _searchLayout.Visibility = ViewStates.Gone;
            _searchEditText.Text = string.Empty;
            _searchString = string.Empty;
            ReloadGridViewAndValues();
        }

        private void _searchEditText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Stores the text in upper case to match Filter; clearing the box empties the search
            // and shows the whole group again.
            if (e.Text.ToString().Length > 0)
                _searchString = e.Text.ToString().ToUpper();
            else
                _searchString = string.Empty;

            ReloadGridViewAndValues();
        }

        private void ReloadFilterTabs()
        {
            // Clearing first keeps repeated calls from adding duplicate tabs.
            _filterTabs.RemoveAllTabs();

            foreach(BnfConfig.Group group in BnfFleet.Instance.Config.Groups)
            {
                TabLayout.Tab tab = _filterTabs.NewTab().SetText(group.Name);
                _filterTabs.AddTab(tab);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            // The setter sets the column count and reloads the grid, so each menu item picks up
            // the current column flag.
            IsDoubleColumn = _systemConfigurationRequest.ModelViewDoubleColumn;
            ReloadGridViewAndValues();
        }

        protected void ReloadGridViewAndValues()
        {
            // The tab text is used as the group name to look up in the fleet configuration.
            string filterTabName = _filterTabs.GetTabAt(_filterTabs.SelectedTabPosition).Text;

            // Builds the grid contents: items of the selected group, kept by the current filter,
            // sorted by name, then converted to menu items. A new adapter is created each time
            // rather than mutating the old one.
            BnfMenuItem[] bnfMenuItems = GetGroupItems(filterTabName).Where(_customModelFilterCondition).OrderBy(x => x.Name).Select(ConvertBnfItemToMenuItem).ToArray();

            MenuItemAdapter adapter = new MenuItemAdapter(this, bnfMenuItems);
            _modelListGridView.Adapter = adapter;

            adapter.NotifyDataSetChanged();
        }

        protected IEnumerable<BnfConfig.Item> GetGroupItems(string grpName)
        {
            return BnfFleet.Instance.Config.GroupItems(grpName);
        }
        
        protected virtual BnfMenuItem ConvertBnfItemToMenuItem(BnfConfig.Item itm)
        {
            // Created by reflection from MenuItemType, so a subclass can supply its own menu item
            // type; the cast fails if that type is not a BnfMenuItem.
            BnfMenuItem mnItm = (BnfMenuItem)Activator.CreateInstance(MenuItemType);

            mnItm.Id = 0;
            mnItm.Title = itm.Name;
            mnItm.ISPMPath = itm.ISPMPath;
            mnItm.Image = itm.Image;
            mnItm.context = this;
            mnItm.LeftDrawable = ModelImageResourceNames.FindImage(mnItm.Image);
            mnItm.RightDrawable = 0;
            mnItm.IsSelected = false;
            mnItm.IsDoubleColumn = IsDoubleColumn;

            // Extra-high density screens get a 17 title size and all other densities get 15.
            if (Resources.DisplayMetrics.DensityDpi == global::Android.Util.DisplayMetricsDensity.Xhigh)
            {
                mnItm.TitleTextSize = 17;
            }
            else
            {
                mnItm.TitleTextSize = 15;
            }

            return mnItm;
        }

        #region -----------GestureDetector.IOnGestureListener methods-----------
        public bool OnDown(MotionEvent e)
        {
            // Records the first visible cell at the moment the finger goes down, before any
            // scrolling this gesture causes.
            _firstItemVisibleOnTouch = _firstItemVisible;
            return false;
        }

        public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            float distanceX = e2.GetX() - e1.GetX();
            float distanceY = e2.GetY() - e1.GetY();

            // The larger axis decides the direction, and both thresholds must be passed. For
            // example, dy = +120, dx = 30 and vy = 400 gives Down, because screen Y grows
            // downward. A fling of dy = 60 gives nothing.
            if (Math.Abs(distanceY) > Math.Abs(distanceX)
                && Math.Abs(distanceY) > SWIPE_DISTANCE_THRESHOLD
                && Math.Abs(velocityY) > SWIPE_VELOCITY_THRESHOLD)
            {
                if (distanceY < 0)
                    this.OnSwipe(SwipeType.Up);
                else
                    this.OnSwipe(SwipeType.Down);

                return false;
            }
            else if (Math.Abs(distanceX) > Math.Abs(distanceY)
                    && Math.Abs(distanceX) > SWIPE_DISTANCE_THRESHOLD
                    && Math.Abs(velocityX) > SWIPE_VELOCITY_THRESHOLD)
            {
                if (distanceX > 0)
                    this.OnSwipe(SwipeType.Right);
                else
                    this.OnSwipe(SwipeType.Left);

                return false;
            }

            return false;
        }

        public void OnLongPress(MotionEvent e)
        {
        }

        public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            return false;
        }

        public void OnShowPress(MotionEvent e)
        {
        }

        public bool OnSingleTapUp(MotionEvent e)
        {
            return false;
        }
        #endregion

        private void OnSwipe(SwipeType swType)
        {
            Swiped?.Invoke(this, new SwipeEventArgs(swType, _firstItemVisibleOnTouch));

            // Invalidating the snapshot after Down, Left or Right keeps a later fling without a
            // fresh OnDown from reading as starting at the top.
            if (swType != SwipeType.Up)
                _firstItemVisibleOnTouch = -1;
        }

        private void _modelListGridView_Touch(object sender, View.TouchEventArgs e)
        {
            if (_gestureDetector != null)
                e.Handled = _gestureDetector.OnTouchEvent(e.Event);

            e.Handled = false;
        }

        private void _modelListGridView_Scroll(object sender, AbsListView.ScrollEventArgs e)
        {
            _firstItemVisible = e.FirstVisibleItem;
        }

        protected async void HandleMenuItemClicked(BnfMenuItem menuItem)
        {
            // At 250 or more cached models the import is refused and the screen closes. This also
            // keeps the new slot number within a byte.
            if (Globals.GlobalModelCache.getAllModels().ToList().Count >= 250)
            {
                Toast.MakeText(this, GetString(Resource.String.Max_alert_message), ToastLength.Short).Show();
                this.Finish();
            }
            else
            {
                BusyIndicator.showBusyIndicator(this, Application.Context.Resources.GetString(Resource.String.Import_in_progress));

                //import the model
                await Task.Run(() => { ImportBnfModel(menuItem.ISPMPath); });
                // Runs back on the UI thread after the import. ImportBnfModel catches its own
                // exceptions, so this also runs when the import failed.
                AfterBackgroundFinished();
            }
        }

        private void ImportBnfModel(String bnfPath)
        {
            try
            {
                string path = System.IO.Path.Combine(Globals.BNFDataPath, bnfPath);

                using (System.IO.StreamReader sr = new StreamReader(path))
                {
                    string fileContents = sr.ReadToEnd();

                    // The new slot is the current model count; for example, with 12 models the
                    // import goes to slot 12.
                    byte newSlotId = Convert.ToByte(Globals.GlobalModelCache.getModelCount());
                    ModelDesc desc = ModelUtils.GetDescFromISPM(fileContents);
                    ModelUtils.ImgFileContents img = new ModelUtils.ImgFileContents();

                    // A default model is created from the file's name and type, filled from the
                    // full ISPM text, and marked inactive before it is copied into the new slot.
                    Model mdl = Globals.GlobalModelCache.createDefaultModel(desc.Name, desc.Type, -1);
                    ModelUtils.FromISPM(mdl, ref img, fileContents);
                    mdl.IsActive = false;

                    int newId = Globals.GlobalModelCache.copyModel(mdl.Name, 0, (int)newSlotId, mdl);

                    if (img.Data != null)
                    {
                        Model cacheMdl = Globals.GlobalModelCache.getModel(newId);
                        bool isUserImage = Utils.InternalizeImage(this, img, cacheMdl.Id);
                        // If the embedded image was stored as a user image, the model's id names
                        // the image; otherwise the default image for its category is used.
                        string imageResource = isUserImage ? cacheMdl.Id : Model.GetDefaultImageResource(cacheMdl.Category);
                        cacheMdl.Image = imageResource;
                        Utils.HandleUpdateModelFile(this, cacheMdl);
                    }

                    if (Globals.Features.AdvancedModelRecoverySupported)
                    {
                        var cacheMdl = Globals.GlobalModelCache.getModel(newId);
                        //save it to central cache
                        BackupManager.GetInstance().QueueIdToSave(cacheMdl.Id);
                    }
                }
            }
            catch (Exception e)
            {
                SollazaLogger.WriteLine("File Processing Error :" + e);

                // This method runs on a pool thread, so the error toast is posted to the
                // application's UI context.
                Application.SynchronizationContext.Post(_ =>
                {
                    Toast.MakeText(this, "File Parsing Error... " + e.Message, ToastLength.Short).Show();
                }, null);
            }
        }

        private void AfterBackgroundFinished()
        {
            // ClearTop brings back an existing model selection screen instead of stacking a new
            // one, and the busy indicator is dismissed only after that hand-off.
            this.Finish();
            Globals.IsFromModelUtilityActions = true;
            var intent = new Intent(this.ApplicationContext, typeof(ModelSelectActivity));
            intent.AddFlags(ActivityFlags.ClearTop);
            this.StartActivity(intent);
            BusyIndicator.DismissBusyIndicator();            
        }

        private bool IsDoubleColumn
        {
            get { return _isDoubleColumn; }
            set
            {
                _isDoubleColumn = value;
                // Two grid columns when true, one when false.
                _modelListGridView.NumColumns = _isDoubleColumn ? 2 : 1;

                ReloadGridViewAndValues();
            }
        }

        private void GetSystemConfiguration()
        {
            // Falls back to a default configuration when none is stored, so OnResume can always
            // read the column setting.
            this._systemConfigurationRequest = Globals.Storage.GetEntity<SystemConfigurationRequest>(c => c.Id == "XYZ");

            if (this._systemConfigurationRequest == null)
            {
                this._systemConfigurationRequest = new SystemConfigurationRequest();
            }
        }
    }
}
