using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Views.Adapters;
using Shared.ViewModels;

namespace AirWare.UI.Views
{
    /// <summary>
    /// File picker of the model import and the firmware update where the storage access framework
    /// is not used. It lists a folder by name, with ".." to go up; a tap opens a folder or
    /// picks a file. In single-file mode a tap on a file returns it at once, in multiple-file mode
    /// taps mark files and OK returns the marked ones. Hidden files show only with showDebugFiles.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class FilePickerActivity : AirWareActivity
    {
        public enum Mode
        {
            SingleFile,
            MultipleFiles
        }

        public static readonly string SELECTED_FILES_INTENT_LABEL = "SELECTED_FILES";
        private const string PATH_EXTRA_INTENT_LABEL = "PATH";
        private const string MODE_EXTRA_INTENT_LABEL = "MODE";
        private const string DEBUG_FILES_EXTRA_INTENT_LABEL = "DEBUG_FILES";

        private static Action<string[]> _filesSelected;

        private ListView _listView;
        private TextView _pathLabel;
        private FilePickerAdapter _adapter;
        private string _path;
        private Mode _mode;
        private bool _showDebugFiles;

        /// <summary>
        /// filesSelected receives the full paths of the picked files; it is not called when the
        /// picker is left without a pick.
        /// </summary>
        public static void Show(Activity activity, string path, Mode mode, Action<string[]> filesSelected, bool showDebugFiles)
        {
            _filesSelected = filesSelected;
            var intent = new Intent(activity, typeof(FilePickerActivity));
            intent.PutExtra(PATH_EXTRA_INTENT_LABEL, path);
            intent.PutExtra(MODE_EXTRA_INTENT_LABEL, (int)mode);
            intent.PutExtra(DEBUG_FILES_EXTRA_INTENT_LABEL, showDebugFiles);
            activity.StartActivity(intent);
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted) return;

            SetContentView(Resource.Layout.FilePickerActivity);
            _listView = FindViewById<ListView>(Resource.Id.filePickerList);
            _pathLabel = FindViewById<TextView>(Resource.Id.filePickerPath);
            _mode = (Mode)Intent.GetIntExtra(MODE_EXTRA_INTENT_LABEL, (int)Mode.SingleFile);
            _showDebugFiles = Intent.GetBooleanExtra(DEBUG_FILES_EXTRA_INTENT_LABEL, false);
            var path = Intent.GetStringExtra(PATH_EXTRA_INTENT_LABEL);
            // An empty or missing start folder opens the external storage root.
            ShowFolder(string.IsNullOrEmpty(path) || !Directory.Exists(path) ? Android.OS.Environment.ExternalStorageDirectory.AbsolutePath : path);

            _listView.ItemClick += (sender, args) =>
            {
                var item = _adapter.GetFilePickerItem(args.Position);
                if (item.ViewModel.IsDirectory)
                {
                    ShowFolder(item.ViewModel.Path);
                }
                else if (_mode == Mode.SingleFile)
                {
                    ReturnFiles(new[] { item.ViewModel.Path });
                }
                else
                {
                    item.IsSelected = !item.IsSelected;
                }
            };
            FindViewById<Button>(Resource.Id.filePickerOk).Click += (sender, args) =>
                ReturnFiles(_adapter.Items.Where(item => item.IsSelected).Select(item => item.ViewModel.Path).ToArray());
            FindViewById<Button>(Resource.Id.filePickerCancel).Click += (sender, args) => Finish();
        }

        private void ShowFolder(string path)
        {
            _path = path;
            _pathLabel.Text = path;
            var entries = new List<FilePickerViewModel>();
            var folder = new DirectoryInfo(path);
            if (folder.Parent != null)
            {
                entries.Add(new FilePickerViewModel { Filename = "..", Path = folder.Parent.FullName, IsDirectory = true, IsAvailable = true });
            }
            try
            {
                foreach (var entry in folder.GetFileSystemInfos().Where(entry => _showDebugFiles || (entry.IsVisible() && !entry.Name.StartsWith("."))))
                {
                    entries.Add(new FilePickerViewModel { Filename = entry.Name, Path = entry.FullName, IsDirectory = entry.IsDirectory(), IsFile = entry.IsFile(), IsAvailable = true });
                }
            }
            catch (UnauthorizedAccessException)
            {
                // A folder that cannot be read shows only the way up.
            }
            _adapter = new FilePickerAdapter(this, entries);
            _listView.Adapter = _adapter;
        }

        private void ReturnFiles(string[] paths)
        {
            if (paths.Length == 0) return;
            _filesSelected?.Invoke(paths);
            _filesSelected = null;
            Finish();
        }
    }
}
