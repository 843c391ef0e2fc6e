/*
 * Shows the selected model's preflight checklist as a dialog that the back button cannot close.
 * The checklist is built from the enabled report entries of the model's audio events.
 * PreflightDialogActivity calls GetDialogConfiguration to get the list to display.
 */
using System.Collections.Generic;
using Android.App;
using AirWare.UI.Views.Audio_Events;
using Android.Content.PM;
using Android.Media;
using ModelLib;
using Android.OS;
using Android.Widget;
using AirWare.UI.Util;
using Android.Speech.Tts;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Android.Views;

namespace AirWare.UI.Views.Dialogs
{
    [Activity(Theme = "@android:style/Theme.Dialog", ScreenOrientation = ScreenOrientation.Landscape, Exported =false)]
    class CreateModelPreflightsActivity : PreflightDialogActivity
    {
        /// <summary>
        /// Turns each enabled report into an unchecked entry. The entry carries the report's text
        /// and the report itself as its voice event. Disabled reports are skipped, so no enabled
        /// reports yields an empty list.
        /// </summary>
        protected override PreflightDialogConfiguration GetDialogConfiguration()
        {
            List<ReportContent> reportContent = Globals.GlobalModelCache.getSelectedModel().AudioEvent.PreflightCheckLists.CReports;
            List<Preflights> preflights = new List<Preflights>();
            
            foreach (var item in (reportContent))
            {
                if (item._Enabled)
                {
                    Preflights preflight = new Preflights
                    {
                        PreflightsText = item._IContent.data,
                        VoiceEvent = item._IContent,
                        IsChecked = false
                    };
                    preflights.Add(preflight);
                }
            }
          
            return new PreflightDialogConfiguration
            {
                DataList = preflights   
            };

        }

        public override void OnBackPressed()
        {
            //Do not allow them back to exit
        }
    }


}
