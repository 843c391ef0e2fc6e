/*
 * Picker mode (File 1, Directory 2, with no zero member) plus delegates for a selected path, a
 * cancel, and file-observer events with their path.
 */
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using static Android.Provider.DocumentsContract;
using AndroidApp = Android.App.Application;

namespace AirWare.UI.Views
{
    public enum FilePickerMode
    {
        File = 1,
        Directory = 2,
    }

    public delegate void FileSelectedEventHandler(object sender, string path);
    public delegate void CancelEventHandler(object sender);
    public delegate void OnFileEventHandler(FileObserverEvents e, string path);
}
