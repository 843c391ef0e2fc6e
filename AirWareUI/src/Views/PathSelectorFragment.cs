/*
 * Presents a folder browser in a dialog and reports the chosen path through events. OnCreateView
 * wires the list, Up, Select and Cancel controls, then shows the start folder. ShowDirectory is
 * the single place that changes _currentDirectory, refreshes the path label and reloads the
 * adapter, so every navigation goes through it. FileSelected carries a file path in file mode and
 * the current folder in folder mode; nothing here dismisses the dialog on either event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.Views.Adapters;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Dialog that picks a folder (FilePickerMode.Directory: open folders, then Select) or a file
    /// (FilePickerMode.File: tap a file, optionally only files with the given extension). It
    /// starts in the initial folder, else the downloads folder for the telemetry file settings,
    /// else (or when that folder is missing) the external storage root, and does not go above the
    /// root folder when one is given.
    /// </summary>
    public class PathSelectorFragment : DialogFragment
    {
        private readonly string _initialDirectory;
        private readonly string _rootDirectory;
        private readonly FilePickerMode _mode;
        private readonly string _fileExtension;
        private FileListAdapter _adapter;
        private TextView _pathLabel;
        /// <summary>
        /// Folder on screen; Select reports it and Up moves up from it.
        /// </summary>
        private DirectoryInfo _currentDirectory;

        /// <summary>
        /// Set by the telemetry file settings, whose logs go to the downloads folder.
        /// </summary>
        public bool isTelemetryLogActivity;

        public event FileSelectedEventHandler FileSelected;
        public event CancelEventHandler Cancel;

        public PathSelectorFragment(string initialDirectory, string rootDirectory, FilePickerMode mode, string fileExtension)
        {
            _initialDirectory = initialDirectory;
            _rootDirectory = rootDirectory;
            _mode = mode;
            _fileExtension = fileExtension;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.PathSelectorFragment, container, false);
            _pathLabel = view.FindViewById<TextView>(Resource.Id.pathSelectorPath);
            var listView = view.FindViewById<ListView>(Resource.Id.pathSelectorList);
            _adapter = new FileListAdapter(Activity, new List<FileSystemInfo>());
            listView.Adapter = _adapter;
            listView.ItemClick += (sender, args) =>
            {
                var entry = _adapter.GetItem(args.Position);
                // Folders open in both modes; in folder mode a tap on a file does nothing, and
                // ShowDirectory lists no files there anyway.
                if (entry.IsDirectory())
                {
                    ShowDirectory(new DirectoryInfo(entry.FullName));
                }
                else if (_mode == FilePickerMode.File)
                {
                    FileSelected?.Invoke(this, entry.FullName);
                }
            };
            var selectButton = view.FindViewById<Button>(Resource.Id.pathSelectorSelect);
            selectButton.Visibility = _mode == FilePickerMode.Directory ? ViewStates.Visible : ViewStates.Gone;
            selectButton.Click += (sender, args) => FileSelected?.Invoke(this, _currentDirectory.FullName);
            view.FindViewById<Button>(Resource.Id.pathSelectorUp).Click += (sender, args) =>
            {
                // Up stops at the given root and at the top of the file system, where Parent is
                // null; with no root, only the second limit applies.
                if (_currentDirectory.Parent != null && !IsRoot(_currentDirectory))
                    ShowDirectory(_currentDirectory.Parent);
            };
            view.FindViewById<Button>(Resource.Id.pathSelectorCancel).Click += (sender, args) => Cancel?.Invoke(this);

            // isTelemetryLogActivity is read only here, so it must be set before the view is
            // created. A null start (no initial folder and not telemetry) fails Directory.Exists,
            // as does a folder that no longer exists, so both fall back to the external storage
            // root.
            var start = _initialDirectory ?? (isTelemetryLogActivity ? Globals.DownloadsPath : null);
            ShowDirectory(new DirectoryInfo(Directory.Exists(start) ? start : Android.OS.Environment.ExternalStorageDirectory.AbsolutePath));
            return view;
        }

        private bool IsRoot(DirectoryInfo directory)
        {
            // Both sides are turned into full paths first, so a root given as a relative path
            // still matches the absolute path of the shown folder.
            return _rootDirectory != null && Path.GetFullPath(directory.FullName) == Path.GetFullPath(_rootDirectory);
        }

        private void ShowDirectory(DirectoryInfo directory)
        {
            _currentDirectory = directory;
            _pathLabel.Text = directory.FullName;
            FileSystemInfo[] entries;
            try
            {
                // Folders are always listed. Files are listed only in file mode, and only with the
                // extension when one is set, compared case-insensitively so ".log" matches
                // "FLIGHT.LOG". Sorting is by name alone, so folders and files are mixed.
                entries = directory.GetFileSystemInfos()
                    .Where(entry => entry.IsVisible() && (entry.IsDirectory() || (_mode == FilePickerMode.File
                        && (string.IsNullOrEmpty(_fileExtension) || entry.Name.EndsWith(_fileExtension, StringComparison.OrdinalIgnoreCase)))))
                    .OrderBy(entry => entry.Name).ToArray();
            }
            catch (UnauthorizedAccessException)
            {
                // An unreadable folder shows as empty but stays current, so Up and Select still
                // work from it.
                entries = new FileSystemInfo[0];
            }
            _adapter.AddDirectoryContents(entries);
        }
    }
}
