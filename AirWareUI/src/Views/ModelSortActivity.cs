/*
 * Shows the cached models in a one- or two-column grid and lets the user reorder them. The arrow
 * buttons move the highlighted row by a list offset, and the A–Z and Z–A buttons sort by title.
 * Each change writes sort orders into Globals.GlobalModelCache by position, and the grid is then
 * rebuilt from the cache ordered by SortOrder, so the cache holds the order, not the adapter. Rows
 * are recreated on every rebuild and matched back by model slot number. Model files are written
 * only when the header back button is pressed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Shared;
using AndroidX.Core.Content;

namespace AirWare.UI.Views
{
    // Model Manager / "Sort Order"
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class ModelSortActivity : AirWareActivity
    {
        /// <summary>
        /// Concrete type created for every row by ConvertModelToMenuItem; OnCreate switches it to
        /// ModelSortMenuItem before the first rebuild. It needs a parameterless constructor and
        /// must derive from ModelGridMenuItem, or the cast there fails.
        /// </summary>
        protected Type MenuItemType = typeof(ModelGridMenuItem);
        protected GridView _modelListGridView;
        protected SystemConfigurationRequest _systemConfigurationRequest;

        /// <summary>
        /// Row filter applied in ReloadGridViewAndValues; the default accepts every model. Models
        /// it excludes are not renumbered by UpdateModelSortOrders and keep their SortOrder.
        /// </summary>
        protected Func<Model, bool> _customModelFilterCondition = x => true;

        private HeaderBarControl _headerBarControl;
        /// <summary>
        /// Time of the last accepted grid click; it starts at zero, so the first click passes the
        /// debounce.
        /// </summary>
        private long mLastClickTime;

        /// <summary>
        /// Cached selected model, refreshed in OnResume; each rebuild highlights only its row,
        /// which discards highlights set by clicks.
        /// </summary>
        protected Model _selectedModel;
        private ImageButton _upButton;
        private ImageButton _downButton;
        private ImageButton _leftButton;
        private ImageButton _rightButton;
        private TextView _AtoZ;
        private TextView _ZtoA;

        private bool _isDoubleColumn;

        enum Direction
        {
            Up,
            Down,
            Left,
            Right
        }

        /// <summary>
        /// List-index shifts for two columns: a row holds two items, so Up/Down move by 2 and
        /// Left/Right by 1. Example: index 3 moved Up lands at 1; index 2 moved Left lands at 1,
        /// the end of the previous row.
        /// </summary>
        Dictionary<Direction, int> DoubleColumnMovementOffsets = new Dictionary<Direction, int>()
        {
            {Direction.Up, -2 },
            {Direction.Down, 2},
            {Direction.Left, -1 },
            {Direction.Right, 1 }
        };

        /// <summary>
        /// With one column Left and Right are 0, so those moves leave the item in place;
        /// UpdateButtons hides their buttons in this mode.
        /// </summary>
        Dictionary<Direction, int> SingleColumnMovementOffsets = new Dictionary<Direction, int>()
        {
            {Direction.Up, -1 },
            {Direction.Down, 1},
            {Direction.Left, 0 },
            {Direction.Right, 0 }
        };

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Returns before the layout is set when the splash has not started, so every control
            // field stays null.
            if (!Globals.IsSplashStarted)
                return;

            MenuItemType = typeof(ModelSortMenuItem);
            SetContentView(Resource.Layout.ModelSortActivity);
            // Must run before SetupEventHandlers, which reads ModelViewDoubleColumn from the
            // loaded configuration and triggers the first rebuild through IsDoubleColumn.
            GetSystemConfiguration();
            FindControls();
            SetupEventHandlers();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Read before the rebuild because ConvertModelToMenuItem uses it to set each row's
            // IsSelected.
            GetSelectedModel();
            ReloadGridViewAndValues();

            UpdateButtons();
        }

        void GetSelectedModel() 
        {
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
        }

        private void GetSystemConfiguration()
        {
            // Looks up the stored configuration entity with the fixed id "XYZ"; if none exists a
            // default instance is used, so the field is non-null after this call.
            _systemConfigurationRequest = Globals.Storage.GetEntity<SystemConfigurationRequest>(c => c.Id == "XYZ");

            if (_systemConfigurationRequest == null)
                _systemConfigurationRequest = new SystemConfigurationRequest();
        }

        private void UpdateButtons()
        {
            // Left/Right stay visible unless the configuration says single column; a null
            // configuration counts as double column, matching GetOffset.
            bool visibility = true;
            if (_systemConfigurationRequest != null)
            {
                if (!_systemConfigurationRequest.ModelViewDoubleColumn)
                {
                    visibility = false;
                }
            }
            _leftButton.Visibility = visibility ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            _rightButton.Visibility = visibility ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
        }

        protected void HandleMenuItemClicked(ModelGridMenuItem menuItem)
        {
            // Clears every row first so only the clicked row is highlighted, which is the row
            // ShuffleSomeDudes later picks with First(IsSelected).
            foreach (var existingMenuItem in GetMenuItems())
            {
                existingMenuItem.IsSelected = false;
            }
            menuItem.IsSelected = true;

            // Redraws the existing rows from the changed flags without replacing the adapter.
            _modelListGridView.InvalidateViews();
        }



        protected void FindControls()
        {
            _modelListGridView = FindViewById<GridView>(Resource.Id.ModelSelectGridView);

            _upButton = FindViewById<ImageButton>(Resource.Id.MoveUpButton);
            _downButton = FindViewById<ImageButton>(Resource.Id.MoveDownButton);
            _leftButton = FindViewById<ImageButton>(Resource.Id.MoveLeftButton);
            _rightButton = FindViewById<ImageButton>(Resource.Id.MoveRightButton);
            _AtoZ = FindViewById<TextView>(Resource.Id.AtoZ);
            _ZtoA = FindViewById<TextView>(Resource.Id.ZtoA);

            _headerBarControl = FindViewById<HeaderBarControl>(Resource.Id.HeaderBarControl);

            // The light theme gets button_box and BurntOrange; any other theme gets the dark
            // drawable and PumpkinOrange.
            int buttonResourceId = Globals.Theme == AppTheme.Light
                ? Resource.Drawable.button_box
                : Resource.Drawable.button_box_dark;

            int textColor = Globals.Theme == AppTheme.Light
                ? Resource.Color.BurntOrange
                : Resource.Color.PumpkinOrange;

            _upButton.SetBackgroundResource(buttonResourceId);
            _downButton.SetBackgroundResource(buttonResourceId);
            _leftButton.SetBackgroundResource(buttonResourceId);
            _rightButton.SetBackgroundResource(buttonResourceId);

            _AtoZ.SetBackgroundResource(buttonResourceId);
            _ZtoA.SetBackgroundResource(buttonResourceId);

            // ContextCompat.GetColor resolves the color resource id to an ARGB value before it is
            // wrapped in a Color.
            _AtoZ.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this, textColor)));
            _ZtoA.SetTextColor(new Android.Graphics.Color(ContextCompat.GetColor(this, textColor)));
        }

        protected void SetupEventHandlers()
        {
            _modelListGridView.ItemClick += (sender, args) => {
                // Debounce: a click within Utils.GetDoubleClickWaitingTime of the last accepted
                // click is dropped, and only accepted clicks reset the timestamp.
                if (SystemClock.ElapsedRealtime() - mLastClickTime < Util.Utils.GetDoubleClickWaitingTime())
                    return;
                mLastClickTime = SystemClock.ElapsedRealtime();
                // Adapter positions follow the MenuItems order, so args.Position indexes it
                // directly.
                HandleMenuItemClicked((ModelGridMenuItem)((MenuItemAdapter)_modelListGridView.Adapter).MenuItems[args.Position]);
            };

            // Setting double column based on POR setting
            IsDoubleColumn = _systemConfigurationRequest.ModelViewDoubleColumn;

            _upButton.Click += (sender, args) => ShuffleSomeDudes(Direction.Up);
            _downButton.Click += (sender, args) => ShuffleSomeDudes(Direction.Down);
            _leftButton.Click += (sender, args) => ShuffleSomeDudes(Direction.Left);
            _rightButton.Click += (sender, args) => ShuffleSomeDudes(Direction.Right);
            _AtoZ.Click += (sender, args) => ShuffleAscending();
            _ZtoA.Click += (sender, args) => ShuffleDescending();

            // Runs Utils.HandleUpdateModelFile for every cached model while a busy indicator is
            // shown. Sort orders changed on this screen reach the model files only here.
            _headerBarControl.backButtonClick += (sender, args) => {
                RunOnUiThread(() =>
                 {
                     BusyIndicator.showBusyIndicator(this, Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_52500_521403));
                     // Persist the sort order to the gbus.
                     foreach (var m in Globals.GlobalModelCache.getAllModels())
                     {
                         Utils.HandleUpdateModelFile(this, m);
                     }
                     BusyIndicator.DismissBusyIndicator();
                 });
            };

        }

        /// <summary>
        /// Setting this changes the grid's column count and rebuilds the adapter, so each new row
        /// copies the current value.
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
                _modelListGridView.NumColumns = _isDoubleColumn ? 2 : 1;
                ReloadGridViewAndValues();
            }
        }

        /// <summary>
        /// Starts from the two-column offsets and switches to the one-column offsets only when a
        /// loaded configuration says single column; it reads the configuration, not IsDoubleColumn.
        /// </summary>
        private int GetOffset(Direction dir)
        {
            int offset = DoubleColumnMovementOffsets[dir];

            if (_systemConfigurationRequest != null)
            {
                if (!_systemConfigurationRequest.ModelViewDoubleColumn)
                {
                    offset = SingleColumnMovementOffsets[dir];
                }
            }

            return offset;

        }


        private void ShuffleSomeDudes(Direction direction)
        {
            try
            {
                // Works on a copy of the adapter's rows, so the Move below does not reorder the
                // adapter's own array.
                ObservableCollection<ModelGridMenuItem> menuItems = new ObservableCollection<ModelGridMenuItem>(GetMenuItems());

                // Pairs each row with its index and takes the highlighted one; with no row
                // highlighted, First throws and the catch shows the select-a-model toast.
                var itemToMove = menuItems
                    .Select<ModelGridMenuItem, (int Index, ModelGridMenuItem Item)>((i, index) => (index, i))
                    .First(p => p.Item.IsSelected);

                // The target index is passed to MathUtils.BoundValue with limits 0 and Count-1.
                // Example with two columns and 6 rows: index 4 moved Up gives 4 + -2 = 2.
                int newIndex = MathUtils.BoundValue(itemToMove.Index+GetOffset(direction), 0, menuItems.Count-1);

                // Move removes the item and reinserts it at newIndex, shifting the rows between;
                // moving index 4 to 2 turns A,B,C,D,E,F into A,B,E,C,D,F.
                menuItems.Move(itemToMove.Index, newIndex);
                
                // The new positions become sort orders in the cache, and that call also rebuilds
                // the grid.
                UpdateModelSortOrders(menuItems.ToArray()); 
                
                ReloadGridViewAndValues();

                // The rebuild created new row objects and reset highlighting to the cached
                // selection, so the moved row is found again by Id, highlighted, and scrolled into
                // view.
                HandleMenuItemClicked(GetMenuItems().First(m => m.Id == itemToMove.Item.Id));
                _modelListGridView.SetSelection(newIndex);
            }
            catch (System.Exception)
            {
                Toast.MakeText(this, GetString(Resource.String.Toast_SelectAtLeaseOneModel), ToastLength.Long).Show();
            }
        }

        private void ShuffleAscending()
        {
            try
            {
                ObservableCollection<ModelGridMenuItem> menuItems = new ObservableCollection<ModelGridMenuItem>(GetMenuItems());

                // OrderBy is lazy and stable: rows with equal titles keep their current relative
                // order. The query is evaluated once by the Select below and again by ToArray.
                var sortedModelMenuItems = menuItems.OrderBy(items => items.Title);

                // Runs before anything is written, so with no row highlighted First throws, the
                // sort is not applied and the catch shows a toast.
                var itemToMove = sortedModelMenuItems
                    .Select<ModelGridMenuItem, (int Index, ModelGridMenuItem Item)>((i, index) => (index, i))
                    .First(p => p.Item.IsSelected);

                // Renumbers sort orders in title order; the rebuild then highlights the cached
                // selected model, which need not be the row found above.
                UpdateModelSortOrders(sortedModelMenuItems.ToArray());

                // Scrolls to the highlighted row's index in the sorted order, which is its grid
                // position after the rebuild.
                _modelListGridView.SetSelection(itemToMove.Index);
            }
            catch (System.Exception)
            {

                Toast.MakeText(this, GetString(Resource.String.Toast_SomethingIsWrong), ToastLength.Long).Show();
            }
            

        }

        private void ShuffleDescending()
        {
            try
            {
                ObservableCollection<ModelGridMenuItem> menuItems = new ObservableCollection<ModelGridMenuItem>(GetMenuItems());

                // Same flow as ShuffleAscending, with titles in descending order.
                var sortedModelMenuItems = menuItems.OrderByDescending(items => items.Title);

                var itemToMove = sortedModelMenuItems
                    .Select<ModelGridMenuItem, (int Index, ModelGridMenuItem Item)>((i, index) => (index, i))
                    .First(p => p.Item.IsSelected);

                UpdateModelSortOrders(sortedModelMenuItems.ToArray());

                _modelListGridView.SetSelection(itemToMove.Index);
            }
            catch (System.Exception)
            {

                Toast.MakeText(this, GetString(Resource.String.Toast_SomethingIsWrong), ToastLength.Long).Show();
            }
            
        }

        private void UpdateModelSortOrders(ModelGridMenuItem[] items)
        {
            // Position becomes sort order: for rows [B, A, C] the cache gets B=0, A=1, C=2, keyed
            // by row Id, the model slot number.
            for (var i = 0; i < items.Length; i++)
            {
                Globals.GlobalModelCache.updateModelSortOrder(items[i].Id, i);
            }
            ReloadGridViewAndValues();
        }

        private IEnumerable<ModelGridMenuItem> GetMenuItems()
        {
            // Reads the current adapter, so rows returned before a rebuild are stale afterwards.
            var adapter = (MenuItemAdapter)_modelListGridView.Adapter;
            return adapter.MenuItems.Cast<ModelGridMenuItem>();
        }

        protected void ReloadGridViewAndValues()
        {
            // Filters, orders by SortOrder and converts; a new adapter is built each time so the
            // rows show the cache's current order and selection.
            var menuItems = GetAllModels().Where(_customModelFilterCondition).OrderBy(x => x.SortOrder).Select(ConvertModelToMenuItem).ToArray();

            var adapter = new MenuItemAdapter(this, menuItems);
            _modelListGridView.Adapter = adapter;
            adapter.NotifyDataSetChanged();
        }


        protected IEnumerable<Model> GetAllModels()
        {
            var models = Globals.GlobalModelCache.getAllModels();
            return models;
        }

        protected virtual ModelGridMenuItem ConvertModelToMenuItem(Model m)
        {
            // Rows are created through MenuItemType, so this screen gets ModelSortMenuItem rows.
            ModelGridMenuItem menuItem = (ModelGridMenuItem)Activator.CreateInstance(MenuItemType);

            // The slot number is the row Id that UpdateModelSortOrders and ShuffleSomeDudes use to
            // find the model again.
            menuItem.Id = m.ModelSlotNumber;
            menuItem.Title = m.Name;
            menuItem.Image = m.Image;
            menuItem.context = this;
            
            menuItem.LeftDrawable = ModelImageResourceNames.FindImage(m.Image);
            menuItem.RightDrawable = 0;

            // Highlighted only when a cached selection exists and its slot number matches this
            // model's.
            menuItem.IsSelected = (_selectedModel != null)
                                  && _selectedModel.ModelSlotNumber == m.ModelSlotNumber;
            menuItem.IsDoubleColumn = IsDoubleColumn;

            return menuItem;
        }
    }
}
