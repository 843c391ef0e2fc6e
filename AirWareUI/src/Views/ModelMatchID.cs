/*
 * Lets the user pick a model match number from 1 to 250 with long-pressable minus and plus
 * buttons, and shows how many cached models already use that number. The seek bar holds the chosen
 * value and is made non-clickable, so the buttons are the only input. Each button tick and each
 * resume recounts through BindControl and writes the count to the label. OnCreate must find the
 * controls before wiring handlers, since the handlers close over those fields.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Util;
using System.Collections.Generic;
using System.Linq;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using ModelLib.Common;
using AirWare.UI.Views.Dialogs;
using IXInterface.Constants;
using AirWare.UI.Util;

namespace AirWare.UI.Views
{
  [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
  public class ModelMatchID : AirWareActivity
  {
    TextView _lblHeading;
    TextView _lblCount;
    ExpandableSettingRowSeekBar _seekbar;

    LongPressableButton _minusBtn;
    LongPressableButton _plusBtn;

    protected override void OnCreate(Bundle savedInstanceState)
    {
      base.OnCreate(savedInstanceState);

      // If the splash has not started, the method returns before the layout is inflated, so no
      // controls are found and no handlers are attached.
      if (!Globals.IsSplashStarted)
        return;

      SetContentView(Resource.Layout.ModelMatchID);
      FindControls();
      SetUpHandlers();
    }

    void FindControls()
    {
      _lblHeading = FindViewById<TextView>(Resource.Id.txtHeading);
      _seekbar = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.expandableSeekBar);
      // The range 1 to 250 matches the bounds checked in the minus and plus tick handlers.
      _seekbar.SetFirstRange(1, 250);

      _lblCount = FindViewById<TextView>(Resource.Id.txtOtherModelsOfSameId);

      _minusBtn = FindViewById<LongPressableButton>(Resource.Id.MinusButtonModelMatch);
      _plusBtn = FindViewById<LongPressableButton>(Resource.Id.PlusButtonModelMatch);
    }

    protected override void OnResume()
    {
      base.OnResume();

      // Recounting on resume keeps the label current if models changed while another screen was in
      // front.
      int i = BindControl();
      _lblCount.Text = i.ToString();
     }

    void SetUpHandlers()
    {
      Utils.MakeViewClickable(_seekbar, false);
  
      // Ticks arrive on timer threads, so they are run on the UI thread.
      _minusBtn.LongPressTick += (sender, args) => RunOnUiThread(() =>
      {
        // At 1 a minus tick does nothing, so the value and the count stay as they are.
        if (_seekbar.FirstValue > 1)
        {
          _seekbar.FirstValue -= 1;
          int i = BindControl();
          _lblCount.Text = i.ToString();
        }
      });

     _plusBtn.LongPressTick += (sender, args) => RunOnUiThread(() =>
      {
        // At 250 a plus tick does nothing, matching the seek bar's upper bound.
        if (_seekbar.FirstValue < 250)
        {
          _seekbar.FirstValue += 1;

          int i = BindControl();
          _lblCount.Text = i.ToString();
        }
      });
    }

    /// <summary>
    /// Counts every model in the global cache whose modelMatch equals the seek bar value. For
    /// example, with value 3 and two models set to 3 it returns 2, and with an empty cache it
    /// returns 0.
    /// </summary>
    int BindControl()
    {
      int modelsOfSameID = 0;

      List<ModelLib.GenericModel.Model> modelList = Globals.GlobalModelCache.getAllModels().ToList();

      foreach (ModelLib.GenericModel.Model model in modelList)
      {
        if (_seekbar.FirstValue == model.ModelInfoCache.modelMatch)
          {
            modelsOfSameID++;
          }
      }
      return modelsOfSameID;
    }

    protected override void OnDestroy()
    {
      base.OnDestroy();

      Globals.IsRFStateSelectionDisabled = false;
    }

}
}
