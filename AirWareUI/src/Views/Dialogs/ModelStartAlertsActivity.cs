/*
 * Shows a three-tab pager of model-start warning lists (analog inputs, servo outputs, switches)
 * and a sound button that opens VolumeActivity for a shared volume. OnCreate finds the views,
 * builds the pager and wires the button, but only after the splash has started. OnResume then
 * decides whether the sound button stays visible. The static volume field carries the chosen value
 * between the button click, the volume result and the list update. When VolumeActivity returns OK
 * for request 1, the new value is parsed into volume and written into every distinct warning entry
 * of the selected model.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AndroidX.ViewPager.Widget;
using AirWare.UI.Views.Adapters;
using Google.Android.Material.Tabs;
using Android.Widget;
using ModelLib.Audio_Events;
using Android.Content;
using Android.Views;
using Shared;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using Shared.StorageModels;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class ModelStartAlertsActivity : AirWareActivity
    {
        /// <summary>
        /// Shared by every instance for the life of the process; -1 means no volume has been chosen
        /// or read yet. It is only changed by a volume result or by updateListOfTabs.
        /// </summary>
        public static double volume = -1;
        private TabLayout _tabLayout;
        private AndroidX.ViewPager.Widget.ViewPager _viewPager;
        private ImageButton SoundButton;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if(!Globals.IsSplashStarted)
            {
                return;
            }
            SetContentView(Resource.Layout.ModelStartAlertsActivity);

            // The order matters: SetupViewPager and HandleClickEvent use the views that
            // FindControls looks up.
            FindControls();
            SetupViewPager();
            HandleClickEvent();
        }

        protected override void OnResume()
        {
            base.OnResume();
            VolumeStorageModel volume = Utils.GetVolumeModel();
            // SoundButton is still null when OnCreate returned early because the splash had not
            // started, so the null check keeps OnResume from throwing.
            if (volume != null && SoundButton!=null)
            {
                // OnResume runs after OnCreate, so this overrides the Visible set in FindControls;
                // the button shows only when the stored AnalogId is 0.
                SoundButton.Visibility = volume.AnalogId == 0 ? ViewStates.Visible : ViewStates.Gone;
            }
        }

        protected void FindControls()
        {
            _tabLayout = FindViewById<TabLayout>(Resource.Id.ModelSelectTabLayout);
            _viewPager = FindViewById<AndroidX.ViewPager.Widget.ViewPager>(Resource.Id.viewpager);
            SoundButton = FindViewById<ImageButton>(Resource.Id.SoundButton);
            SoundButton.Visibility = ViewStates.Visible;
            // ViewPager keeps this many pages alive on each side of the current one, so all three
            // tab fragments stay created while the user switches tabs.
            _viewPager.OffscreenPageLimit = 3;
        }

        private void SetupViewPager()
        {
            var adapter = new ModelStartAlertsAdapter(SupportFragmentManager);
            adapter.AddFragment(new AnalogInputListFragment(), Resources.GetString(Resource.String.AirWare_30543_78885));
            adapter.AddFragment(new ServoOutputListFragment(), Resources.GetString(Resource.String.AirWare_0124_01245)); //"Output"
            adapter.AddFragment(new SwitchListFragment(), Resources.GetString(Resource.String.AirWare_30408_76860));
           
            _viewPager.Adapter = adapter;
            // The tabs are built from the pager's adapter, so the fragments must be added before
            // this call.
            _tabLayout.SetupWithViewPager(_viewPager);
        }

        private void HandleClickEvent()
        {
            SoundButton.Click += (object sender, EventArgs args) =>
            {
                Intent intent = new Intent(this, typeof(VolumeActivity));
                intent.PutExtra("IS_UPDATE_SYSTEM_VOLUME", false);
                // With no volume chosen yet, VolumeActivity starts at 1.0; otherwise it gets the
                // last value as a string.
                if (volume == -1)
                {
                    intent.PutExtra("VOLUME_VALUE", "1.0");
                }
                else
                {
                    intent.PutExtra("VOLUME_VALUE", volume.ToString());
                }
                // Request code 1 is the value that OnActivityResult checks to recognise this
                // volume result.
                StartActivityForResult(intent, 1);
            };
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            if (resultCode == Result.Canceled) return;
            if (resultCode == Result.Ok && requestCode == 1) //Volume request code
            {
                try
                {
                    volume = Convert.ToDouble(data.GetStringExtra("VOLUME"));
                    updateListOfTabs();
                }
                catch (Exception ex)
                {
                    SollazaLogger.WriteLine(ex);
                }
            }

        }

        private void updateListOfTabs()
        {
            // Distinct collapses repeated entries by the element type's equality, so each
            // remaining entry is visited once.
            var analogList = Globals.GlobalModelCache.getSelectedModel().AudioEvent.ModelStartWarningList.AnalogInputList.Distinct().ToList();
            var servoList = Globals.GlobalModelCache.getSelectedModel().AudioEvent.ModelStartWarningList.ServoOutputList.Distinct().ToList();
            var switchList = Globals.GlobalModelCache.getSelectedModel().AudioEvent.ModelStartWarningList.SwitchList.Distinct().ToList();

            // When volume is set, every entry gets it. When volume is -1, the first entry's value
            // is read into volume, and the entries after it then receive that value. For example,
            // with volume -1 and analog volumes 0.5 and 0.8, volume becomes 0.5 and the second
            // entry is set to 0.5.
            for (int i = 0; i < analogList.Count; i++)
            {
                if (volume != -1)
                {
                    analogList[i].AnalogInputContent.Volume = volume;
                }
                else
                {
                    volume = analogList[i].AnalogInputContent.Volume;
                }
            }
            for (int i = 0; i < servoList.Count; i++)
            {
                if (volume != -1)
                {
                    servoList[i].ServoOutputContent.Volume = volume;
                }
                else
                {
                    volume = servoList[i].ServoOutputContent.Volume;
                }
            }
            for (int i = 0; i < switchList.Count; i++)
            {
                if (volume != -1)
                {
                   
                    // A switch entry holds several contents, and each one gets the same volume.
                    foreach (IContent content in switchList[i].ModelStartSwitchContent)
                    {
                        content.Volume = volume;
                    }
                }
                else
                {
                    // When volume is still -1, this reads the volume from the first content.
                    foreach (IContent content in switchList[i].ModelStartSwitchContent)
                    {
                        volume = content.Volume;
                    }
                }
            }
        }
    }
}
