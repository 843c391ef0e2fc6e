using Android.App;
using Android.Views;
using Android.Widget;
using Shared.ViewModels;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// One row of the file picker: a folder or file icon, the name, and a check box that marks a
    /// file as selected. The row view is made once and kept.
    /// </summary>
    public class FilePickerItem
    {
        private readonly View _view;
        private readonly CheckBox _checkBox;

        public FilePickerViewModel ViewModel { get; }

        public bool IsSelected
        {
            get { return _checkBox.Checked; }
            set { _checkBox.Checked = value; }
        }

        public FilePickerItem(Activity context, FilePickerViewModel viewModel)
        {
            ViewModel = viewModel;
            _view = context.LayoutInflater.Inflate(Resource.Layout.FilePickerItem, null);
            _view.FindViewById<TextView>(Resource.Id.file_picker_text).Text = viewModel.Filename;
            _view.FindViewById<ImageView>(Resource.Id.file_picker_image).SetImageResource(viewModel.IsDirectory ? Resource.Drawable.filepicker_folder : Resource.Drawable.filepicker_file);
            _checkBox = _view.FindViewById<CheckBox>(Resource.Id.file_picker_check);
            // Only files can be selected; folders are opened.
            _checkBox.Visibility = viewModel.IsFile ? ViewStates.Visible : ViewStates.Invisible;
            _checkBox.Focusable = false;
        }

        public View GetView()
        {
            return _view;
        }
    }
}
