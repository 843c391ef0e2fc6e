/*
 * Shows a grid of four default model images and, when one is tapped, opens AddNewModelActivity
 * with that item's id as the model type. OnCreate reads the slot number from the launching intent,
 * then finds the views before building the grid adapter, because the adapter setup uses the grid
 * view found first.
 */
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Views.Adapters;
using ModelLib.GenericModel;

namespace AirWare.UI.Views
{
    [Android.App.Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape, Label = "SelectModelTypeActivity")]
    public class SelectModelTypeActivity : AirWareActivity
    {
        private GridView _gridView;
        private HeaderBarControl _headerBarControl;
        private int _modelSlotNumber;

        public static readonly string MODEL_SLOT_NUMBER_EXTRA_INTENT_LABEL = "ModelId";

        /// <summary>
        /// called when activity is created
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Returning here when the splash has not run leaves the layout unset and every view
            // field null.
            if (!Globals.IsSplashStarted) return;
            SetContentView(Resource.Layout.SelectModelTypeActivity);
            // A launching intent without this extra gives slot 0.
            _modelSlotNumber = Intent.GetIntExtra(MODEL_SLOT_NUMBER_EXTRA_INTENT_LABEL, 0);
            FindControls();
            SetupGridAdapter();
        }

        /// <summary>
        /// find and store references to views
        /// </summary>
        private void FindControls()
        {
            _gridView = FindViewById<GridView>(Resource.Id.GridView);
            _headerBarControl = FindViewById<HeaderBarControl>(Resource.Id.HeaderBar);
        }

        /// <summary>
        /// create and setup the grid adapter
        /// </summary>
        private void SetupGridAdapter()
        {
            // FindControls must have run first, since _gridView is null until then.
            _gridView.Adapter = new MenuItemAdapter(this, GetImages());
            _gridView.ItemClick += (sender, args) =>
            {
                // args.Id is the id the adapter reports for the tapped cell, which need not equal
                // its position.
                CreateNewModel(args.Id);
            };
        }

        private void CreateNewModel(long id)
        {
            var i = new Intent(this.ApplicationContext, typeof(AddNewModelActivity));
            // The id goes out as a string under "ModelType", so the receiving activity must read a
            // string extra, not a long.
            i.PutExtra("ModelType", id.ToString());
            this.StartActivity(i);
        }

        /// <summary>
        /// Adds an ImageName tag beside the drawable resource id that the base item carries.
        /// </summary>
        class ModelImageGridMenuItem : ImageGridMenuItem
        {
            public string ImageName { get; set; }
        }

        /// <summary>
        /// The array order is the order the adapter receives the four items in.
        /// </summary>
        private ModelImageGridMenuItem[] GetImages()
        {
            return new ModelImageGridMenuItem[]
            {
                new ModelImageGridMenuItem(){ImageResourceId = Resource.Drawable.DefaultAirplane, ImageName = "defaultmodel_1" },
                new ModelImageGridMenuItem(){ImageResourceId = Resource.Drawable.DefaultHelicopter, ImageName = "defaultmodel_2"},
                new ModelImageGridMenuItem(){ImageResourceId = Resource.Drawable.DefaultSailplane, ImageName = "defaultmodel_3"},
                new ModelImageGridMenuItem(){ImageResourceId = Resource.Drawable.DefaultMultirotor, ImageName = "defaultmodel_4"},
            };
        }
    }
}
