/*
 * Drives two independent modal progress dialogs. One is a plain busy dialog with a status line.
 * The other is a horizontal dialog with a title, message, progress bar and two progress labels.
 * Each show method dismisses any earlier dialog of its kind and keeps its views in static fields.
 * The update methods write to those fields from any thread by posting to the UI thread, and the
 * dismiss methods null them so late updates do nothing. UpdateMessage and UpdateProgressBar depend
 * on _activity, which is set only by ShowHorizontalBusyIndicator.
 */
using System;
using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;

namespace AirWare.UI.Util
{
  public class BusyIndicator
  {
    /// <summary>
    /// Non-null only while the plain busy dialog is shown.
    /// </summary>
    private static BusyDialog CurrentDialog = null;
    private static TextView RightProgressBarCalculation;
    private static TextView LeftProgressBarCalculation;
    private static ProgressBar progressBar;
    /// <summary>
    /// Activity from the last ShowHorizontalBusyIndicator call. UpdateMessage and UpdateProgressBar
    /// post through it, so they need that call to have happened first.
    /// </summary>
    private static Activity _activity;
    private static BusyDialog CurrentHorizontalDialog = null;


    private static TextView DialogMessage;
    private static TextView TextStatusMessage;

    /// <summary>
    /// Each call first dismisses a dialog already shown, then replaces CurrentDialog with the new
    /// one.
    /// </summary>
    public static void showBusyIndicator(Activity activity, string message)
    {
      DismissBusyIndicator();
      CurrentDialog = new BusyDialog(activity);
      // Android requires window features to be requested before SetContentView.
      CurrentDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);

      var view = LayoutInflater.From(activity)
        .Inflate(Resource.Layout.loading, null);
      CurrentDialog.SetContentView(view);

      // Fixed width of 333 dp; the height wraps the content.
      CurrentDialog.Window.SetLayout(Utils.dpToPx(333), ViewGroup.LayoutParams.WrapContent);
      TextStatusMessage = CurrentDialog.FindViewById<TextView>(Resource.Id.TextViewStatus);
      TextStatusMessage.Text = message;
      // Neither an outside touch nor back closes it; only DismissBusyIndicator does.
      CurrentDialog.SetCanceledOnTouchOutside(false);
      CurrentDialog.SetCancelable(false);
      CurrentDialog.Show();
    }

    public static void DismissBusyIndicator()
    {
      if (CurrentDialog != null)
      {
        CurrentDialog.Dismiss();
        CurrentDialog = null;
        // Nulling this turns UpdateStatusMessage posts that are still pending into no-ops.
        TextStatusMessage = null;
      }
    }


    public static void ShowHorizontalBusyIndicator(Activity activity, string message,
      string title = "Please wait...")
    {
      // The default title text acts as a marker and is replaced by the localized wait_msg string.
      // Any other title is shown as given.
      if (title == "Please wait...") title = Application.Context.Resources.GetString(Resource.String.wait_msg);
      _activity = activity;
      DismissHorizontalBusyIndicator();
      CurrentHorizontalDialog = new BusyDialog(activity);

      CurrentHorizontalDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
      var view = LayoutInflater.From(activity)
        .Inflate(Resource.Layout.HorizontalProgressbar, null);
      CurrentHorizontalDialog.SetContentView(view);
      CurrentHorizontalDialog.Window.SetLayout(Utils.dpToPx(333), ViewGroup.LayoutParams.WrapContent);
      progressBar = CurrentHorizontalDialog.FindViewById<ProgressBar>(Resource.Id.progressBar);
      progressBar.ProgressDrawable.SetColorFilter(Color.ParseColor("#c24400"), PorterDuff.Mode.SrcIn);
      RightProgressBarCalculation =
        CurrentHorizontalDialog.FindViewById<TextView>(Resource.Id.RightProgressBarCalculation);
      // The right label starts at "0/100"; the left label keeps its inflated text until the first
      // UpdateProgressBar call.
      RightProgressBarCalculation.Text = "0/100";
      LeftProgressBarCalculation =
        CurrentHorizontalDialog.FindViewById<TextView>(Resource.Id.LeftProgressBarCalculation);

      var DialogSubtitle = CurrentHorizontalDialog.FindViewById<TextView>(Resource.Id.DialogSubtitle);
      DialogMessage = CurrentHorizontalDialog.FindViewById<TextView>(Resource.Id.DialogMessage);
      DialogMessage.Text = message;
      DialogSubtitle.Text = title;
      CurrentHorizontalDialog.SetCanceledOnTouchOutside(false);
      CurrentHorizontalDialog.SetCancelable(false);
      CurrentHorizontalDialog.Show();
    }

    public static void DismissHorizontalBusyIndicator()
    {
      // DialogMessage, not the dialog itself, marks whether the horizontal dialog is shown. If
      // Dismiss throws, the exception is swallowed and the references stay set.
      if (DialogMessage != null)
        try
        {
          CurrentHorizontalDialog.Dismiss();
          CurrentHorizontalDialog = null;
          DialogMessage = null;
          RightProgressBarCalculation = null;
          LeftProgressBarCalculation = null;
        }
        catch (Exception ex)
        {
        }
    }

    public static void UpdateMessage(string message)
    {
      _activity.RunOnUiThread(() =>
      {
        // Checked on the UI thread, so a message posted after dismissal is dropped.
        if (DialogMessage != null) DialogMessage.Text = message;
      });
    }


    public static void UpdateProgressBar(int e)
    {
      // The bar is set on the calling thread, and only the labels are posted; for example e = 42
      // gives "42/100" and "42%".
      progressBar.Progress = e;
      _activity.RunOnUiThread(() =>
      {
        if (RightProgressBarCalculation != null)
          RightProgressBarCalculation.Text = e + "/100";
        if (LeftProgressBarCalculation != null)
          LeftProgressBarCalculation.Text = e + "%";
      });
    }

    public static void UpdateStatusMessage(string message)
    {
      // Checked again inside the post because the dialog may be dismissed before it runs. The
      // application context is used, so this works without _activity.
      if (TextStatusMessage != null)
        Application.SynchronizationContext.Post(_ =>
        {
          if (TextStatusMessage != null)
            TextStatusMessage.Text = message;
        }, null);
    }
  }
}
