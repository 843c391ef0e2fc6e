/*
 * Lets the user pick which dashboard menu entries appear in MyListActivity's grid. Every entry of
 * DashboardActivity.MenuItemsDict becomes a MyListItems row whose IsChecked comes from the
 * selected model's MenuModelSetup.MyListCheckedItems, and the list adapter gets both the full list
 * and the checked list. Save stores the checked list on the model, raises the static _saveClicked
 * event, which MyListActivity handles by rebuilding its grid, and finishes.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using ModelLib.GenericModel;
using Shared.ViewModels;
using Shared;
using Android.Graphics.Drawables;
using AirWare.UI.BaseClass;
using IXInterface.Constants;


namespace AirWare.UI.Views
{
    [Activity(Label = "MyListConfigurationActivity", ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class MyListConfigurationActivity : ListMenuActivity
    {
        public delegate void SaveClicked(List<MyListItems> checkedItems);
        /// <summary>
        /// Static, so its handlers outlive any one instance; MyListActivity adds its handler in
        /// OnCreate and removes it in OnDestroy.
        /// </summary>
        public static event SaveClicked _saveClicked;

        public ModelType AircraftType;
        private List<MyListItems> _myListItems = new List<MyListItems>();

        private Button saveButton;
        private List<MyListItems> _checkedItems;
        private Model _selectedModel;
        public WingType WingType { get; set; }
        public TailType TailType { get; set; }

        private MenuModelSetup menuModelSetup;

        protected override IListAdapter GetListAdapter()
        {
            return new MyListConfigurationAdapter(this, _myListItems, _checkedItems);
        }

        protected override string GetTitle()
        {
            return Resources.GetString(Resource.String.MyList);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // The model, both lists and LayoutResourceId are set before base.OnCreate so they
            // exist whenever ListMenuActivity's OnCreate uses them; without a started splash none
            // of them are set.
            if (Globals.IsSplashStarted)
            {
                _selectedModel = GetSelectedModel();
                menuModelSetup = _selectedModel.MenuModelSetup;
                Initialize();
                RebuildMenuList();
                LayoutResourceId = Resource.Layout.MyListConfiguration;
            }
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
            {
                return;
            }
            saveButton = FindViewById<Button>(Resource.Id.SaveButton);
            saveButton.Click += SaveButton_Click;
        }

        private void MyListConfigurationAdapter_CheckChanged(List<MyListItems> _checkedItems)
        {
            this._checkedItems = _checkedItems;
        }

        private void Initialize()
        {
            // A new list holding the same item references, so adding or removing entries does not
            // change the stored list.
            _checkedItems = new List<MyListItems>(menuModelSetup.MyListCheckedItems);
        }

        private void SaveButton_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(MyListActivity));
            // The model gets this list instance itself, not a copy; MyListActivity clones it when
            // handling the event.
            menuModelSetup.MyListCheckedItems = _checkedItems;
            _saveClicked?.Invoke(_checkedItems);
            this.Finish();
        }

        private Model GetSelectedModel()
        {
            return Globals.GlobalModelCache.getSelectedModel();
        }

        private void RebuildMenuList()
        {
            // A MenuId listed under several dashboard keys yields one row per occurrence. Rows
            // whose Id has no checked entry keep their default IsChecked.
            foreach (var item in DashboardActivity.MenuItemsDict)
            {
                List<AirWare.UI.Controls.MenuItem> list = item.Value;
                foreach (var i in list)
                {
                    var menuItem = (MenuItemWithTitlesAndDrawables)i;
                    var myListItem = new MyListItems
                    {
                        Id = menuItem.MenuId,
                        Title = menuItem.Title,
                        IsDialog = menuItem.isDialog
                    };

                    _myListItems.Add(myListItem);
                }
            }


            foreach (var item in _myListItems)
            {
                var checkedItem = _checkedItems.Find(t => t.Id == item.Id);
                if (checkedItem != null)
                {
                    item.IsChecked = checkedItem.IsChecked;
                }
            }
        }
    }
}
