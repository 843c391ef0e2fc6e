/*
 * Lets the user edit up to four model categories, each in its own CatInfoControl, and saves every
 * change straight to storage. OnCreate loads the stored CategoryConfiguration, finds the four
 * controls, wires their change events, then fills the controls from the stored list. The
 * Categories list is indexed by control position, from Acro at 0 to Multi at 3. Each change
 * handler pads the list to its position and then writes its control's info into the matching slot.
 */
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using Android.App;
using Android.OS;
using Android.Widget;
using IXInterface.Constants;
using Microsoft.AppCenter.Analytics;
using ModelLib;
using System;
using System.Linq;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, Exported = false)]
    public class EditCategoriesActivity: AirWareActivity
    {
        /// <summary>
        /// Shared by all four handlers: it is loaded once in OnCreate, and the whole object is
        /// written back after each edit.
        /// </summary>
        protected CategoryConfiguration _categoryConfiguration;
        private   CatInfoControl _catCtrlAcro;
        private   CatInfoControl _catCtrlHeli;
        private   CatInfoControl _catCtrlSail;
        private   CatInfoControl _catCtrlMulti;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted) return;

            SetContentView(Resource.Layout.EditCategoriesActivity);

            // The configuration and controls must exist before the handlers reference them and
            // before ApplyConfiguration reads the list.
            GetCategoryConfiguration();
            FindControls();
            SetupEventHandlers();
            ApplyConfiguration();
        }

        protected override void OnResume()
        {
            base.OnResume();
        }

        private void GetCategoryConfiguration()
        {
            // Fetches the single configuration entity keyed by CategoryConfiguration.TAG; no
            // default is created here.
            _categoryConfiguration = Globals.Storage.GetEntity<CategoryConfiguration>(c => c.Id == CategoryConfiguration.TAG);
        }

        private void WriteCategoryConfiguration()
        {
            // Storage errors are swallowed, so an edit stays in memory and on screen even when it
            // is not persisted.
            try
            {
                Globals.Storage.AddOrUpdate(_categoryConfiguration);
            }
            catch (System.Exception)
            {
            }

        }






        #region === UI Methods ===

        protected void FindControls()
        {
            _catCtrlAcro    = FindViewById<CatInfoControl>(Resource.Id.CatInfoCtrl_0);
            _catCtrlHeli    = FindViewById<CatInfoControl>(Resource.Id.CatInfoCtrl_1);
            _catCtrlSail    = FindViewById<CatInfoControl>(Resource.Id.CatInfoCtrl_2);
            _catCtrlMulti   = FindViewById<CatInfoControl>(Resource.Id.CatInfoCtrl_3);
        }


        protected void SetupEventHandlers()
        {
            _catCtrlAcro.CatInfoChanged += (s, e) =>
            {
                // Missing entries up to this index are first added from the controls, so the
                // assignment by index always has a slot.
                EnsureCategoryCount(1);
                _categoryConfiguration.Categories[0] = _catCtrlAcro.GetCatInfo();
                WriteCategoryConfiguration();
            };

            _catCtrlHeli.CatInfoChanged += (s, e) =>
            {
                EnsureCategoryCount(2);
                _categoryConfiguration.Categories[1] = _catCtrlHeli.GetCatInfo();
                WriteCategoryConfiguration();
            };

            _catCtrlSail.CatInfoChanged += (s, e) =>
            {
                EnsureCategoryCount(3);
                _categoryConfiguration.Categories[2] = _catCtrlSail.GetCatInfo();
                WriteCategoryConfiguration();
            };

            _catCtrlMulti.CatInfoChanged += (s, e) =>
            {
                EnsureCategoryCount(4);
                _categoryConfiguration.Categories[3] = _catCtrlMulti.GetCatInfo();
                WriteCategoryConfiguration();
            };
        }

        /// <summary>
        /// Pads Categories up to count by appending the info each missing position's control
        /// currently shows; a list that is already long enough is left as it is. For example, with
        /// one stored entry, an edit on the Sail control calls this with 3, which appends Heli's
        /// and Sail's info as entries 1 and 2 before slot 2 is overwritten.
        /// </summary>
        private void EnsureCategoryCount(int count)
        {
            var controls = new[] { _catCtrlAcro, _catCtrlHeli, _catCtrlSail, _catCtrlMulti };
            while (_categoryConfiguration.Categories.Count < count)
            {
                _categoryConfiguration.Categories.Add(controls[_categoryConfiguration.Categories.Count].GetCatInfo());
            }
        }

        
        /// <summary>
        /// A control gets its stored entry only when the list reaches its index, so with a shorter
        /// list the later controls are left for the loop below.
        /// </summary>
        protected void ApplyConfiguration()
        {
            if (_categoryConfiguration.Categories.Count >= 1)
            {
                _catCtrlAcro.SetCatInfo(_categoryConfiguration.Categories[0]);
            }
            if (_categoryConfiguration.Categories.Count >= 2)
            {
                _catCtrlHeli.SetCatInfo(_categoryConfiguration.Categories[1]);
            }
            if (_categoryConfiguration.Categories.Count >= 3)
            {
                _catCtrlSail.SetCatInfo(_categoryConfiguration.Categories[2]);
            }
            if (_categoryConfiguration.Categories.Count >= 4)
            {
                _catCtrlMulti.SetCatInfo(_categoryConfiguration.Categories[3]);
            }
            // A control without a stored entry gets an empty category of a type the list lacks,
            // in the default order, so the entry its edit adds has a real category id.
            var controls = new[] { _catCtrlAcro, _catCtrlHeli, _catCtrlSail, _catCtrlMulti };
            // Keeps the default order of the four model types and drops any id already used; for
            // example, stored Helicopter and PoweredFixedWing leave GlidingFixedWing, then
            // Multirotor.
            var missingIds = new[] { ModelType.GlidingFixedWing, ModelType.PoweredFixedWing, ModelType.Helicopter, ModelType.Multirotor }
                .Select(t => (int)t).Except(_categoryConfiguration.Categories.Select(c => c.CatId)).ToArray();
            for (int i = _categoryConfiguration.Categories.Count; i < controls.Length; i++)
            {
                // Offsetting i by the stored count makes the first control without an entry take
                // missingIds[0]: with two stored entries, Sail gets the first missing id and Multi
                // the second.
                controls[i].SetCatInfo(new CategoryInfo(missingIds[i - _categoryConfiguration.Categories.Count]));
            }

        }
        #endregion -- UI Methods

    } // END: class
} // END: ns
