using Android.Widget;

namespace AirWare.UI.Views.Adapters
{
    /// <summary>
    /// Keeps the name and icon views of a file list row in the row's Tag, so a recycled row is
    /// filled without looking them up again.
    /// </summary>
    public class FileListRowViewHolder : Java.Lang.Object
    {
        private readonly TextView _textView;
        private readonly ImageView _imageView;

        public FileListRowViewHolder(TextView textView, ImageView imageView)
        {
            _textView = textView;
            _imageView = imageView;
        }

        public void Update(string fileName, int fileImageResourceId)
        {
            _textView.Text = fileName;
            _imageView.SetImageResource(fileImageResourceId);
        }
    }
}
