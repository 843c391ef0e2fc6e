/*
 * Downloads a PDF manual for the device language and opens it in an external viewer.
 * HandleMenuClick and HandleDowloadRequestAsync get a language code and download link from
 * CurrentManualInfo. HandleMenuClick reuses a file already saved as manual_<code>.pdf, while
 * HandleDowloadRequestAsync always fetches one through DownloadFile. A downloaded path then goes
 * to ShowFile, which dismisses the busy indicator and calls openFile to launch a viewer. The busy
 * indicator is shown before each download and is dismissed by ShowFile on success or by
 * DownloadFile's error handler on failure.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using AndroidX.Core.Content;
using AirWare.UI;
using Android.Widget;
using AirWare.UI.Util;
using Java.Util;
using System.IO;
using Xamarin.Android.Net;
using System.Net.Http;
using System.Threading.Tasks;
	

namespace AirWare.UI.Views
{
    public class Manual
    {
        /// <summary>
        /// Built-in fallback, used by CurrentManualInfo only when Globals.ManualUrls has neither
        /// the requested language nor "en".
        /// </summary>
        public static Dictionary<string, string> _files = new Dictionary<string, string> {
                { "en","https://www.talmetor.com/pdf/52852_iX12_TX_Manual_EN.pdf" }                         
        };
        /// <summary>
        /// Loads the whole response into memory, then writes it to the manual folder as
        /// manual_&lt;langcode&gt;.pdf, replacing any file with that name. Returns the full path,
        /// or null after any exception.
        /// </summary>
        public static async Task<string> DownloadFile(Uri url, Context context, string langcode)
        {
            string filePath = "";
            try
            {
                var _stream = new HttpClient(new AndroidClientHandler());
                _stream.Timeout = TimeSpan.FromSeconds(1000);
                var result = await _stream.GetByteArrayAsync(url);
                var targetBytes = result;
                var folder = Globals.ManualPath();

                var fileName = "manual_" + langcode + ".pdf";
                filePath = Path.Combine(folder, fileName);

                File.WriteAllBytes(filePath, targetBytes);
            }
            catch (Exception ex)
            {
                // This may run on a worker thread, because HandleMenuClick calls it inside
                // Task.Run, so the indicator and toast are posted to the application's main
                // synchronization context.
                Application.SynchronizationContext.Post(_ =>
                {
                    BusyIndicator.DismissBusyIndicator();
                    Toast.MakeText(context, ex.Message, ToastLength.Short).Show();
                }, null);
                return null;
            }

            return filePath;
        }

		

        public static void openFile(Context context, string filepath)
        {
            Intent manualIntent = new Intent(Intent.ActionView);
            // API level 23 and above get a FileProvider content URI with read and write grants,
            // while older levels get a raw file URI.
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                Java.IO.File file = new Java.IO.File(filepath);
                Android.Net.Uri manualPath = FileProvider.GetUriForFile(context, "com.talmetor.SyvaniaAirWare.fileprovider", file);

                manualIntent.SetFlags(ActivityFlags.ClearTop);
                manualIntent.SetDataAndType(manualPath, "application/pdf");
                manualIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
                manualIntent.AddFlags(ActivityFlags.GrantWriteUriPermission);
                manualIntent.AddFlags(ActivityFlags.NoHistory);
                manualIntent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearWhenTaskReset);
            }
            else
            {
                Android.Net.Uri manualPath = Android.Net.Uri.Parse("file:///" + filepath);
                manualIntent.SetFlags(ActivityFlags.ClearTop);
                manualIntent.SetDataAndType(manualPath, "application/pdf");
            }
            try
            {
                context.StartActivity(manualIntent);
            }
            catch (ActivityNotFoundException)
            {
                Toast.MakeText(Android.App.Application.Context, "Install a pdf viewer.", ToastLength.Long).Show();
            }
        }

        public static void ShowFile(Activity context, string filepath)
        {
            // A null path means the download failed, and DownloadFile has then already dismissed
            // the indicator and shown the error.
            if(filepath != null)
            {
                context.RunOnUiThread(() => {
                    BusyIndicator.DismissBusyIndicator();
                });
                openFile(context, filepath);
            }
        }

        /// <summary>
        /// Resolves in three steps: the exact language key in Globals.ManualUrls, then its "en"
        /// entry, then the built-in _files "en" entry. For example, "de" with only "en" configured
        /// returns the "en" pair, so the file is manual_en.pdf.
        /// </summary>
        public static KeyValuePair<string,string> CurrentManualInfo(string language)
        {
            if (Globals.ManualUrls.ContainsKey(language)) {
                return Globals.ManualUrls.First(pair => pair.Key == language);
            }
            else if (Globals.ManualUrls.ContainsKey("en")) {
                return Globals.ManualUrls.First(pair => pair.Key == "en");
            }
            else {
                return _files.First(pair => pair.Key == "en");
            }
        }

        public static void HandleMenuClick(Activity context)
        {
            string language = Locale.Default.Language;
            var info = CurrentManualInfo(language);            
            string folder = Globals.ManualPath();
            // Built from the resolved key rather than the device language, so languages that fall
            // back share one cached file.
            string fileName = "manual_" + info.Key + ".pdf";
            string filePath = Path.Combine(folder, fileName);
            // if manual exists in storage path
            if (File.Exists(filePath))
            {
                Toast.MakeText(context, context.Resources.GetString(Resource.String.AirWare_52500_521404), ToastLength.Long).Show();
                openFile(context, filePath);
            }
            else
            {
                // The download runs on the thread pool, and the continuation is scheduled on the
                // caller's synchronization context so that ShowFile runs there.
                Task<string> task = Task.Run(async () =>
                {
                    context.RunOnUiThread(() => {
                        BusyIndicator.showBusyIndicator(context, Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_52500_521403));
                    });
                    Uri uri = new Uri(info.Value);
                    string fpath = await DownloadFile(uri, context, info.Key);
                    return fpath;
                });
                task.ContinueWith((filepath) =>
                {
                    ShowFile(context, filepath.Result);
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            return;
        }

        /// <summary>
        /// Downloads even when a saved copy already exists, then opens it.
        /// </summary>
        public static async Task HandleDowloadRequestAsync(Activity context)
        {
            context.RunOnUiThread(() => {
                BusyIndicator.showBusyIndicator(context, Android.App.Application.Context.Resources.GetString(Resource.String.AirWare_52500_521403));
            });
            string language = Locale.Default.Language;            
            var info = CurrentManualInfo(language);
            Uri uri = new Uri(info.Value);
            var filepath = await DownloadFile(uri, context, info.Key);
            if (filepath != null && filepath != "") {
                ShowFile(context, filepath);
            }
            else {
                // Appears in addition to the exception toast that DownloadFile already posted.
                Toast.MakeText(context, "Server is not Responding", ToastLength.Short).Show();
            }
        }
    }
}
