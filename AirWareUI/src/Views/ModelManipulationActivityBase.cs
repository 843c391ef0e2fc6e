/*
 * An abstract Android activity that lists the cached models in a grid and narrows the list by
 * category tab, subcategory tab and a text search. OnCreate and OnResume load the stored category
 * and system settings, rebuild the tab rows and then call ReloadGridViewAndValues. That method
 * runs every cached model through _customModelFilterCondition (MatchCategory and MatchSearch),
 * sorts by SortOrder and puts new menu items into a fresh adapter. Tab handlers, search input, the
 * grid-type toggle and swipe gestures all change shared filter state, persist it when needed and
 * reload the grid.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Views;
using Android.Widget;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using Google.Android.Material.Tabs;
using IXInterface;
using ModelLib;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Obderex.Toolbox.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using AirWare.UI.Views.Adapters;
using UseCases;
using IXInterface.Constants;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public abstract class ModelManipulationActivityBase : AirWare.UI.BaseClass.AirWareActivity, GestureDetector.IOnGestureListener
    {

        /// <summary>
        /// Filled from the model cache on each OnResume; ConvertModelToMenuItem marks the grid item
        /// with the same slot number as selected.
        /// </summary>
        protected Model _selectedModel = default;

        protected GridView _modelListGridView = default;
        private ImageButton _gridTypeButton;
        /// <summary>
        /// One count per model category, indexed by the category cast to int; GetAllModels rebuilds
        /// it on every call. ReloadFilterTabs reads it to hide empty categories.
        /// </summary>
        protected int[] _countOfModelCategories;
        /// <summary>
        /// Accepts every model until OnCreate replaces it with the category-and-search test.
        /// </summary>
        protected System.Func<Model, bool> _customModelFilterCondition = x => true;

        /// <summary>
        /// ConvertModelToMenuItem instantiates this type by reflection, so a derived class can set
        /// a subclass of ModelGridMenuItem that has a public parameterless constructor.
        /// </summary>
        protected Type MenuItemType = typeof(ModelGridMenuItem);
        /// <summary>
        /// Elapsed-realtime milliseconds of the last grid click that was accepted, used to drop
        /// rapid repeat clicks.
        /// </summary>
        private long mLastClickTime = 0;

        protected Dictionary<ModelType, string> _modelTabNames;
        protected TabLayout _filterTabs;
        protected TabLayout _subCategoryTabs;
        private LinearLayout _searchLayout;
        private EditText _searchEditText;
        private ImageView _searchCloseBtn;
        /// <summary>
        /// Kept in upper case so MatchSearch can compare without regard to case; empty means no
        /// search filter.
        /// </summary>
        private string _searchString = String.Empty;


        private GestureDetector _gestureDetector;
        /// <summary>
        /// Updated from the grid's Scroll event. OnDown copies it so a swipe reports the scroll
        /// position as it was when the touch began.
        /// </summary>
        private int _firstItemVisible = 0;
        private int _firstItemVisibleOnTouch = 0;
        /// <summary>
        /// Both thresholds are compared in OnFling against absolute values: distance in pixels from
        /// MotionEvent coordinates, speed from the fling velocity.
        /// </summary>
        private const int SWIPE_DISTANCE_THRESHOLD = 75;
        private const int SWIPE_VELOCITY_THRESHOLD = 75;

        public enum SwipeType
        {
            Up,
            Down,
            Left,
            Right
        }


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // If the splash has not started, all setup below is skipped.
            if (!Globals.IsSplashStarted)
                return;

            _customModelFilterCondition = (Model model) =>
            {
                return MatchCategory(model) && MatchSearch(model);
            };

            // Tab names must exist before GetCategoryConfiguration, because its sanity check
            // compares stored category names against them.
            ReloadDictionaries();
            SetupContentViewForDerivedClass();
            GetSystemConfiguration();
            GetCategoryConfiguration();
        }

        protected abstract void SetupContentViewForDerivedClass();

        protected abstract void HandleMenuItemClicked(ModelGridMenuItem menuItem);

        protected virtual void SetupEventHandlers()
        {
            _modelListGridView.ItemClick += (sender, args) =>
            {
                // Debounce: with a waiting time of 500, clicks at 1000 and 1600 are accepted and
                // one at 1300 is dropped (300 < 500). Only accepted clicks move mLastClickTime
                // forward.
                if (SystemClock.ElapsedRealtime() - mLastClickTime < Util.Utils.GetDoubleClickWaitingTime())
                {
                    return;
                }
                mLastClickTime = SystemClock.ElapsedRealtime();

                // Adapter positions line up with MenuItems because ReloadGridViewAndValues builds
                // both from the same array.
                HandleMenuItemClicked((ModelGridMenuItem)((MenuItemAdapter)_modelListGridView.Adapter).MenuItems[args.Position]);
            };

            _searchEditText.TextChanged += _searchEditText_TextChanged;
            _searchCloseBtn.Click += _searchCloseBtn_Click;


            Swiped += ModelActivity_Swiped;
            _gestureDetector = new GestureDetector(this, this);
            // Touches go through the gesture detector so flings on the grid become Swiped events.
            _modelListGridView.Touch += _modelListGridView_Touch;
            _modelListGridView.Scroll += _modelListGridView_Scroll;

            // Setting this property also sets the column count and rebuilds the grid, so the grid
            // control and the stored system configuration must already be available here.
            IsDoubleColumn = _systemConfigurationRequest.ModelViewDoubleColumn;
            if (_gridTypeButton != null)
            {
                _gridTypeButton.Click += (sender, args) =>
                {
                    ToggleGridType();
                };
            }

            _filterTabs.TabSelected += (sender, args) =>
            {
                // OnResume sets this flag while it selects tabs itself, so a restored selection
                // does not write config or reload midway.
                if (_updateInProgress)
                    return;

                // A tag of -1 (all) or -2 (favorites) produces a placeholder CategoryInfo. The
                // subcategory tabs are rebuilt for the new category, which also clears the
                // subcategory filter.
                _categoryConfiguration.FilteredCategory = GetCategoryInfoForTab((int)args.Tab.Tag);
                WriteCategoryConfiguration();
                ReloadSubFilterTabs();
                ReloadGridViewAndValues();
            };

            _subCategoryTabs.TabSelected += (sender, args) =>
            {
                if (_updateInProgress)
                    return;

                int tag = (int)args.Tab.Tag;
                // Any negative tag, such as the -1 tag of the all tab, means no subcategory
                // filter.
                if (tag >= 0)
                {
                    _categoryConfiguration.FilteredSubcategory = tag;
                }
                else
                {
                    _categoryConfiguration.FilteredSubcategory = -1;
                }
                WriteCategoryConfiguration();
                ReloadGridViewAndValues();
            };
        } // SetupEventHandlers

        private void ModelActivity_Swiped(object sender, SwipeEventArgs e)
        {
            // The search bar opens only on a downward swipe that began while the grid was scrolled
            // to its first item.
            if (e.SwType == SwipeType.Down && e.FirstItemVisible == 0
                && _searchLayout != null)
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

            // A stored value of "spit" becomes "SPIT", which MatchSearch finds in "SPITFIRE". The
            // grid is rebuilt on every text change.
            if (e.Text.ToString().Length > 0)
            {
                _searchString = e.Text.ToString().ToUpper();
            }
            else
            {
                _searchString = string.Empty;
            }
            ReloadGridViewAndValues();
        }

        bool _isDoubleColumn = false;
        /// <summary>
        /// The setter does more than store the value. It shows the icon for the other layout, sets
        /// one or two columns and rebuilds the grid so each item gets the new IsDoubleColumn flag.
        /// </summary>
        bool IsDoubleColumn
        {
            get
            {
                return _isDoubleColumn;
            }
            set
            {
                _isDoubleColumn = value;

                if(_isDoubleColumn)
                {
                    // The null-conditional allows layouts that have no grid-type button.
                    _gridTypeButton?.SetImageResource(Resource.Drawable.icon_row_single);
                    _modelListGridView.NumColumns = 2;
                }
                else
                {
                    _gridTypeButton?.SetImageResource(Resource.Drawable.icon_row_double);
                    _modelListGridView.NumColumns = 1;
                }

                ReloadGridViewAndValues();
            }
        }

        private void ToggleGridType()
        {

            if(IsDoubleColumn)
            {
                IsDoubleColumn = false;
            }
            else
            {
                IsDoubleColumn = true;
            }

            // The setter has already reloaded the grid; the preference is written only when it
            // differs from the stored one.
            if (_systemConfigurationRequest.ModelViewDoubleColumn != IsDoubleColumn)
            {
                _systemConfigurationRequest.ModelViewDoubleColumn = IsDoubleColumn;
                WriteSystemConfiguration();
            }

        }

        /// <summary>
        /// Selects the first tab whose integer tag equals the given tag and reports whether one was
        /// found. Every tab must carry a boxed int tag, or the cast throws.
        /// </summary>
        private bool SelectTabWithTag(TabLayout layout, int tag)
        {
            bool retVal = false;
            for (int i = 0; i < layout.TabCount; i++)
            {
                TabLayout.Tab tab = layout.GetTabAt(i);
                int tabTag = (int)tab.Tag;
                if (tag == tabTag)
                {
                    tab.Select();
                    retVal = true;
                    break;
                }
            }

            return retVal;
        }

        protected override void OnResume()
        {
            base.OnResume();

            int savedMainCategoryTag;
            int savedSubCategoryTag;
            // The saved selection is captured first because the reloads below replace it:
            // GetCategoryConfiguration re-reads storage, ReloadFilterTabs resets the category to
            // -1 and ReloadSubFilterTabs resets the subcategory to -1.
            if (_categoryConfiguration.FilteredCategory.CatId != -1)
            {
                savedMainCategoryTag = _categoryConfiguration.FilteredCategory.CatId;
                savedSubCategoryTag = _categoryConfiguration.FilteredSubcategory;
            }
            else
            {
                savedMainCategoryTag = -1;
                savedSubCategoryTag = -1;
            }

            GetSystemConfiguration();
            GetCategoryConfiguration();
            ReloadDictionaries();
            GetSelectedModel();
            // Tab creation uses the category counts filled by an earlier GetAllModels call.
            ReloadFilterTabs();

            // select the main category
            if (savedMainCategoryTag != -1)
            {
                // With saved category 2, this looks up category 2 again. If the tab row has no tab
                // tagged 2, for example because custom categories hide an empty category, category
                // and subcategory fall back to -1 and the saved subcategory is dropped.
                _categoryConfiguration.FilteredCategory = GetCategoryInfoForTab(savedMainCategoryTag);
                if (_categoryConfiguration.FilteredCategory.CatId != -1)
                {
                    // force a selection on the category filter tabs.
                    _updateInProgress = true;
                    if (!SelectTabWithTag(_filterTabs, _categoryConfiguration.FilteredCategory.CatId))
                    {
                        // couldnt find it. reset.
                        _categoryConfiguration.FilteredCategory = new CategoryInfo(-1);
                        _categoryConfiguration.FilteredSubcategory = -1;
                        savedSubCategoryTag = -1;
                    }
                    _updateInProgress = false;
                }
                WriteCategoryConfiguration();
            }

            // Rebuilt only after the main category is settled, because the subcategory tabs come
            // from FilteredCategory.
            ReloadSubFilterTabs();

            // select the subcategory
            if (savedSubCategoryTag != -1)
            {

                _categoryConfiguration.FilteredSubcategory = savedSubCategoryTag;
                if (_categoryConfiguration.FilteredSubcategory != -1)
                {
                    // force a selection on the sub category filter tabs.
                    _updateInProgress = true;
                    if (!SelectTabWithTag(_subCategoryTabs, _categoryConfiguration.FilteredSubcategory))
                    {
                        // couldnt find it. reset.
                        _categoryConfiguration.FilteredSubcategory = -1;
                    }
                    _updateInProgress = false;
                }
                WriteCategoryConfiguration();
            }

            // The grid reload comes last, so it filters with the restored category and
            // subcategory.
            ReloadGridViewAndValues();
        } // OnResume

        private void GetSelectedModel()
        {
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        } // GetSelectedModel

        protected virtual void FindControls()
        {
            _modelListGridView = FindViewById<GridView>(Resource.Id.ModelSelectGridView);
            _gridTypeButton = FindViewById<ImageButton>(Resource.Id.GridTypeButton);

            _filterTabs = FindViewById<TabLayout>(Resource.Id.ModelSelectTabLayout);
            _subCategoryTabs = FindViewById<TabLayout>(Resource.Id.SubCategoryTabLayout);
            // Hidden until ReloadSubFilterTabs finds subcategories to show.
            _subCategoryTabs.Visibility = ViewStates.Gone;

            _searchLayout = FindViewById<LinearLayout>(Resource.Id.ModelSearchLayout);
            _searchEditText = FindViewById<EditText>(Resource.Id.ModelSearchEditText);
            _searchCloseBtn = FindViewById<ImageView>(Resource.Id.ModelSearchCloseBtn);
            // Hidden until a downward swipe from the top of the grid opens it.
            _searchLayout.Visibility = ViewStates.Gone;
        }

        protected void ReloadGridViewAndValues()
        {
            // Filter, then sort by SortOrder, then convert. LINQ OrderBy is stable, so models with
            // equal SortOrder keep the cache's order.
            ModelGridMenuItem[] modelItems =
                GetAllModels()
                .Where(_customModelFilterCondition)
                .OrderBy(x => x.SortOrder)
                .Select(ConvertModelToMenuItem)
                .ToArray();

            // A new adapter is built on every call rather than updating the old one.
            MenuItemAdapter adapter = new MenuItemAdapter(this, modelItems);
            _modelListGridView.Adapter = adapter;
            adapter.NotifyDataSetChanged();
        }

        protected IEnumerable<Model> GetAllModels()
        {
            var models = Globals.GlobalModelCache.getAllModels();
            UpdateCountOfModelTypes(models);
            return models;
        }

        private void UpdateCountOfModelTypes(IEnumerable<Model> models)
        {
            // A model whose category, cast to int, lies outside 0 to 3 would index past this
            // four-slot array and throw.
            _countOfModelCategories = new int[4];
            foreach (var model in models)
            {
                _countOfModelCategories[(int)model.Category]++;
            }
        }

        protected virtual ModelGridMenuItem ConvertModelToMenuItem(Model m)
        {
            var mi = (ModelGridMenuItem)Activator.CreateInstance(MenuItemType);
            mi.Id = m.ModelSlotNumber;
            mi.Title = m.Name;
            mi.Image = m.Image;
            mi.context = this;

            mi.LeftDrawable = ModelImageResourceNames.FindImage(m.Image);
            mi.RightDrawable = Resource.Drawable.icon_chevron;
            // Selection is matched by slot number and not by object reference, so a fresh
            // selected-model object from the cache still matches.
            mi.IsSelected = (_selectedModel != null && _selectedModel.ModelSlotNumber == m.ModelSlotNumber);
            mi.IsDoubleColumn = IsDoubleColumn;

            return mi;
        }

        public bool OnDown(MotionEvent e)
        {
            // Records the scroll position when the touch begins; OnSwipe reports this value.
            _firstItemVisibleOnTouch = _firstItemVisible;
            return false;
        }

        /// <summary>
        /// Example: diffX 30, diffY -120, velocityY -400. The vertical move dominates, 120 &gt; 75
        /// and 400 &gt; 75, and diffY is negative, so the swipe is Up. Moves at or under either
        /// threshold raise nothing. Every path returns false.
        /// </summary>
        public bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY)
        {
            float diffX = e2.GetX() - e1.GetX();
            float diffY = e2.GetY() - e1.GetY();
            if (Math.Abs(diffY) > Math.Abs(diffX) &&
                Math.Abs(diffY) > SWIPE_DISTANCE_THRESHOLD &&
                Math.Abs(velocityY) > SWIPE_VELOCITY_THRESHOLD)
            {
                if (diffY < 0)
                {
                    OnSwipe(SwipeType.Up);
                }
                else
                {
                    OnSwipe(SwipeType.Down);
                }
                return false;
            }
            else if (Math.Abs(diffX) > Math.Abs(diffY) &&
                    Math.Abs(diffX) > SWIPE_DISTANCE_THRESHOLD &&
                    Math.Abs(velocityX) > SWIPE_VELOCITY_THRESHOLD)
            {
                if (diffX > 0)
                {
                    OnSwipe(SwipeType.Right);
                }
                else
                {
                    OnSwipe(SwipeType.Left);
                }
                return false;
            }

            return false;
        }

        public void OnLongPress(MotionEvent e)
        {
            //nop
        }

        public bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY)
        {
            return false;
        }

        public void OnShowPress(MotionEvent e)
        {
            //nop
        }

        public bool OnSingleTapUp(MotionEvent e)
        {
            return false;
        }

        public event EventHandler<SwipeEventArgs> Swiped;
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

        /// <summary>
        /// After any swipe other than Up, the snapshot becomes -1, so later swipes before the next
        /// OnDown cannot pass the first-item test in ModelActivity_Swiped.
        /// </summary>
        private void OnSwipe(SwipeType swType)
        {
            Swiped?.Invoke(this, new SwipeEventArgs(swType, _firstItemVisibleOnTouch));
            if (swType != SwipeType.Up)
            {
                _firstItemVisibleOnTouch = -1;
            }
        }

        private void _modelListGridView_Touch(object sender, View.TouchEventArgs e)
        {
            if (_gestureDetector != null)
            {
                // The detector's result is overwritten below, so the GridView still runs its own
                // scrolling and item clicks.
                e.Handled = _gestureDetector.OnTouchEvent(e.Event);
            }
            e.Handled = false;
        }

        private void _modelListGridView_Scroll(object sender, AbsListView.ScrollEventArgs e)
        {
            _firstItemVisible = e.FirstVisibleItem;
        }

        protected SystemConfigurationRequest _systemConfigurationRequest = default;
        private void GetSystemConfiguration()
        {
            // Loads the stored system settings by their fixed id, or uses defaults when there are
            // none.
            _systemConfigurationRequest = Globals.Storage.GetEntity<SystemConfigurationRequest>(c => c.Id == "XYZ");

            if (_systemConfigurationRequest == null)
            {
                _systemConfigurationRequest = new SystemConfigurationRequest();
            }
        }

        private void WriteSystemConfiguration()
        {

            Globals.Storage.AddOrUpdate(_systemConfigurationRequest);
        }


        protected CategoryConfiguration _categoryConfiguration = default;
        private void GetCategoryConfiguration()
        {
            try
            {
                // A failed read is treated like a missing record.
                _categoryConfiguration = Globals.Storage.GetEntity<CategoryConfiguration>(c => c.Id == CategoryConfiguration.TAG);
            }
            catch (Exception)
            {
                _categoryConfiguration = null;
            }

            if (_categoryConfiguration == null)
            {
                // The default configuration lists the four model types in this order and is
                // persisted right away.
                _categoryConfiguration = new CategoryConfiguration();

                _categoryConfiguration.Categories.Add(new CategoryInfo((int)ModelType.GlidingFixedWing));
                _categoryConfiguration.Categories.Add(new CategoryInfo((int)ModelType.PoweredFixedWing));
                _categoryConfiguration.Categories.Add(new CategoryInfo((int)ModelType.Helicopter));
                _categoryConfiguration.Categories.Add(new CategoryInfo((int)ModelType.Multirotor));

                WriteCategoryConfiguration();
            }

            // Runs on both stored and freshly made configurations.
            SanityCheckCategoryConfig();
        }

        private void SanityCheckCategoryConfig()
        {
            bool doUpdate = false;
            try
            {
                // Make sure that all the category entries conform to the languge and ModelTypes
                foreach (var category in _categoryConfiguration.Categories)
                {
                    // Brings stored category names in line with the current localized tab names,
                    // so a language change renames the tabs.
                    string defaultName = GetDefaultTabName((ModelType)category.CatId);
                    if (!defaultName.Equals(category.Name))
                    {
                        category.Name = defaultName;
                        doUpdate = true;
                    }
                }

                // Make sure that the Favorites exist as valid model ids
                // we have to delete it if its not.
                List<string> delList = new List<string>();
                var favs = _categoryConfiguration.Favorites;
                foreach (var model in favs)
                {
                    var testModel = Globals.GlobalModelCache.getModelByID(model);
                    if (testModel == null)
                    {
                        // Favorites are collected first and removed after the loop, because
                        // removing from a list while enumerating it throws.
                        delList.Add(model);
                        doUpdate = true;
                    }
                }

                foreach (var model in delList)
                {
                    _categoryConfiguration.Favorites.Remove(model);
                }
            }
            catch (Exception)
            {
                // nop
            }

            // Fixes made before any swallowed exception are still written.
            if (doUpdate)
            {
                WriteCategoryConfiguration();
            }
        }
        /// <summary>
        /// Write failures are ignored; the in-memory configuration stays in effect for this
        /// session.
        /// </summary>
        private void WriteCategoryConfiguration()
        {
            try
            {
                Globals.Storage.AddOrUpdate(_categoryConfiguration);
            }
            catch(Exception)
            {
                //nop
            }

        }

        private string GetDefaultTabName(ModelType catId)
        {
            string retVal = string.Empty;
            if (_modelTabNames.ContainsKey(catId))
            {
                retVal = _modelTabNames[catId];
            }
            else
            {
                // A type without a dictionary entry gets the text of the enum value as its name.
                retVal = $"{catId}";
            }

            return retVal;
        }

        /// <summary>
        /// Tab tags: -1 shows every category, -2 shows favorites and appears only when there is at
        /// least one favorite, and each other tag is a category's CatId. The category filter is
        /// reset to -1 and persisted, so callers must reselect a category afterwards.
        /// </summary>
        private void ReloadFilterTabs()
        {
            _filterTabs.RemoveAllTabs();
            _categoryConfiguration.FilteredCategory = new CategoryInfo(-1);

            TabLayout.Tab allTab = _filterTabs.NewTab();
            allTab.SetText(Resources.GetText(Resource.String.Untranslated_19));
            allTab.SetTag(-1);
            _filterTabs.AddTab(allTab);

            if (_categoryConfiguration.Favorites.Count > 0)
            {
                TabLayout.Tab favTab = _filterTabs.NewTab();
                favTab.SetText(Resources.GetText(Resource.String.Label_Favorites).ToUpper());
                favTab.SetTag(-2);
                _filterTabs.AddTab(favTab);
            }

            foreach (var item in _categoryConfiguration.Categories)
            {
                bool addTab = true;
                // Only with custom categories enabled are categories that currently have no models
                // left out.
                if (Globals.Features.CustomCategoriesSupported)
                {
                    if (_countOfModelCategories[item.CatId] == 0)
                    {
                        addTab = false;
                    }
                }


                if (addTab)
                {
                    TabLayout.Tab tab = _filterTabs.NewTab();
                    tab.SetText(item.Name);
                    tab.SetTag(item.CatId);
                    _filterTabs.AddTab(tab);
                }
            }

            WriteCategoryConfiguration();
        }

        /// <summary>
        /// Clears the subcategory filter and shows subcategory tabs only when custom categories are
        /// enabled and the current category has subcategories. The all tab comes first with tag -1.
        /// </summary>
        private void ReloadSubFilterTabs()
        {
            _subCategoryTabs.RemoveAllTabs();
            _categoryConfiguration.FilteredSubcategory = -1;

            if (Globals.Features.CustomCategoriesSupported)
            {

                if (_categoryConfiguration.FilteredCategory.SubCategories.Count > 0)
                {
                    _subCategoryTabs.Visibility = ViewStates.Visible;
                    TabLayout.Tab allTab = _subCategoryTabs.NewTab();
                    allTab.SetText(Resources.GetText(Resource.String.Label_All));
                    allTab.SetTag(-1);
                    _subCategoryTabs.AddTab(allTab);
                    foreach (var item in _categoryConfiguration.FilteredCategory.SubCategories)
                    {
                        TabLayout.Tab subCategoryTab = _subCategoryTabs.NewTab();
                        subCategoryTab.SetText(item.Name);
                        subCategoryTab.SetTag(item.CatId);
                        _subCategoryTabs.AddTab(subCategoryTab);
                    }
                }
                else
                {
                    _subCategoryTabs.Visibility = ViewStates.Gone;
                }
            }
            else
            {
                _subCategoryTabs.Visibility = ViewStates.Gone;
            }

            WriteCategoryConfiguration();
        }

        /// <summary>
        /// Negative ids become placeholders (-1 for all, -2 for favorites). A non-negative id
        /// returns a copy of the matching configured category, or a CatId of -1 when none matches,
        /// which later reads as "all".
        /// </summary>
        private CategoryInfo GetCategoryInfoForTab(int catId)
        {
            CategoryInfo retVal;
            if (catId < 0)
            {
                // special tabs. Favorites or ALL
                retVal = new CategoryInfo(catId);
            }
            else
            {
                retVal = new CategoryInfo(-1); // a blank "category" until we find a real group.

                // search categorys for one that matches
                foreach (var cat in _categoryConfiguration.Categories)
                {
                    if (cat.CatId == catId)
                    {
                        retVal = cat.Copy();
                        break;
                    }
                }
            }
            return retVal;
        }



        private void ReloadDictionaries()
        {
            _modelTabNames = new Dictionary<ModelType, string>() {
                {ModelType.GlidingFixedWing,Resources.GetText(Resource.String.AirWare_3444_10072) },
                {ModelType.PoweredFixedWing,Resources.GetText(Resource.String.AirWare_3445_10073)},
                {ModelType.Helicopter,Resources.GetText(Resource.String.AirWare_3448_10074)},
                {ModelType.Multirotor ,Resources.GetText(Resource.String.AirWare_30460_77640)}
            };
        }

        /// <summary>
        /// Case-insensitive substring match on the model name; an empty search matches every model.
        /// </summary>
        protected virtual bool MatchSearch(Model model)
        {
            bool retVal = true;

            if (_searchString.Length > 0)
            {
                retVal = model.Name.ToUpper().Contains(_searchString);
            }

            return retVal;
        }

        /// <summary>
        /// A CatId of -1 matches every model, -2 matches models whose Id is in Favorites, and any
        /// other value must equal the model's category. The subcategory test applies only with
        /// custom categories enabled, where -1 accepts any subcategory.
        /// </summary>
        protected virtual bool MatchCategory(Model model)
        {
            bool catMatch = false;
            if (_categoryConfiguration.FilteredCategory.CatId == -1)
            {
                // ignore category
                catMatch = true;
            }
            else if (_categoryConfiguration.FilteredCategory.CatId == -2)
            {
                // favorites
                catMatch = _categoryConfiguration.Favorites.Contains(model.Id);
            }
            else
            {
                // filter matches
                catMatch = (_categoryConfiguration.FilteredCategory.CatId == (int)model.Category);
            }

            bool subCategoryMatch = true;
            if (Globals.Features.CustomCategoriesSupported)
            {
                subCategoryMatch = (_categoryConfiguration.FilteredSubcategory == -1) ||
                    (_categoryConfiguration.FilteredSubcategory == model.SubCategory);
            }

            return catMatch && subCategoryMatch;
        }

        /// <summary>
        /// True only while OnResume selects tabs itself; the TabSelected handlers do nothing while
        /// it is set.
        /// </summary>
        private bool _updateInProgress = false;

    } // ModelManipulationActivityBase
}
