/*
 * Lets the user edit the selected model's servo-output start warnings as a list. On creation, it
 * pairs the cached model's ServoOutputList with the generic model's servo warning records by index
 * and binds the merged rows to a ListView through ServoOutputWarningAdapter. The add button
 * appends blank, enabled rows to the same list. When the activity pauses, the whole edited list is
 * written back: the cached list is rebuilt from copies, and each row is pushed to the generic
 * model at its list index.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using ModelLib.Audio_Events;
using Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using Constants = IXInterface.Constants;

namespace AirWare.UI.Views.Model_Start_Warnings
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class ServoOutputWarningActivity : AirWareActivity
    {
        private ListView listview;
        /// <summary>
        /// These are the working rows the adapter shows. The adapter holds this same list instance,
        /// so adding to it and then calling NotifyDataSetChanged refreshes the view without
        /// building a new adapter.
        /// </summary>
        private List<ModelStartServoOutput> lstServoOutput;
        private ImageView btnAddServo;
        private ServoOutputWarningAdapter adapter;
        private ModelStartServoOutput objServoOutput;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without a started splash, setup stops here and lstServoOutput stays null.
            // SaveServoOutputData checks for that null when the activity pauses.
            if (!Globals.IsSplashStarted)
                return;
            SetContentView(Resource.Layout.ServoOutputWarning);
            lstServoOutput = new List<ModelStartServoOutput>();
            FindControls();
        }
        protected override void OnResume()
        {
            base.OnResume();
        }

        private void FindControls()
        {
            // Index into the generic model's warning records. It advances only for non-null cached
            // items, so the n-th non-null item is paired with record n.
            int i = 0;
            listview = FindViewById<ListView>(Resource.Id.lstServoOutputWarning);
            btnAddServo = FindViewById<ImageView>(Resource.Id.imgAddServoOutputWarning);
            var _lstServos = Globals.GetGenericModel().GetAllServoWarnings(true);
            var _tmp = Globals.Theme == AppTheme.Light ? Resource.Drawable.add : Resource.Drawable.add_dark;
            btnAddServo.SetImageResource(_tmp);
            var lst = Globals.GlobalModelCache.getSelectedModel().AudioEvent.ModelStartWarningList.ServoOutputList;
            int tempInt = _lstServos.Items.Where(e => e.warningType != 0).Count();
            foreach (var item in lst)
            {
                if(item!= null)
                {
                    // These fields come from the generic model record, not from the cached item.
                    // The raw setpoint goes through MakeServoPercent before it is stored as the
                    // threshold.
                    item.ComparableState = (CompareableState)_lstServos.Items[i].warningType;
                    item.AssociatedAttributeServo.EventId = (int)_lstServos.Items[i].conditionID;
                    item.AssociatedAttributeServo.Thrashold = (float)MathUtils.MakeServoPercent(_lstServos.Items[i].setpoint);
                    lstServoOutput.Add(item);
                    i++;
                }
            }
            
            if (adapter == null)
            {
                adapter = new ServoOutputWarningAdapter(this, lstServoOutput);
                listview.Adapter = adapter;
            }
            else
                adapter.NotifyDataSetChanged();

            var localOnclickListener = new LocalOnclickListener();
            btnAddServo.SetOnClickListener(localOnclickListener);
            // The handler is assigned after the listener is registered, which works because it is
            // only read when a click arrives.
            localOnclickListener.HandleOnClick = () =>
            {
                AddNewListRow();
            };

        }
        /// <summary>
        /// A row added here has default values and exists only in lstServoOutput until OnPause
        /// saves it.
        /// </summary>
        private void AddNewListRow()
        {
            ModelStartServoOutput item = new ModelStartServoOutput();
            item.Enable = true;
            lstServoOutput.Add(item);
            adapter.NotifyDataSetChanged();
        }
        protected override void OnPause()
        {
            // Saving in OnPause stores the edits however the user leaves this screen.
            SaveServoOutputData();
            base.OnPause();
        }
        private void SaveServoOutputData()
        {
            int i = 0;
            if (lstServoOutput != null)
            {
                var _model = Globals.GlobalModelCache.getSelectedModel();
                // The cached list is cleared and refilled with copies, so it ends up holding
                // exactly the edited rows in their on-screen order.
                _model.AudioEvent.ModelStartWarningList.ServoOutputList.Clear();
                foreach (var item in lstServoOutput)
                {
                    int id = item.AssociatedAttributeServo.EventId;
                    objServoOutput = item.Copy();
                    _model.AudioEvent.ModelStartWarningList.ServoOutputList.Add(objServoOutput);
                    // Record slot i matches the row's position in the list, which is the same
                    // pairing FindControls reads back. The threshold is cast to short before
                    // conversion, so 37.6 becomes 37.
                    Globals.GetGenericModel().SetServoWarning(new IXInterface.SupportStructs.STRU_ANALOG_WARNING()
                    {
                        conditionID = (IXInterface.Constants.DEVID)objServoOutput.AssociatedAttributeServo.EventId,
                        setpoint = Shared.MathUtils.MakeServoAnalog((short)objServoOutput.AssociatedAttributeServo.Thrashold),
                        warningType = (byte)objServoOutput.ComparableState
                    }, (uint)i++);
                    Util.Utils.HandleUpdateModelFile(this, _model);
                }
            }
        }

        /// <summary>
        /// Bridges Android's click listener interface to a C# delegate. Deriving from
        /// Java.Lang.Object is needed to implement a Java interface from .NET for Android.
        /// </summary>
        private class LocalOnclickListener : Java.Lang.Object, View.IOnClickListener
        {
            public Action HandleOnClick { get; set; }

            public void OnClick(View v)
            {
                HandleOnClick.Invoke();
            }
        }
    }

     
}
