/*
 * Shows FileSystemInfo entries, each with its name and a folder or file icon, backed by
 * ArrayAdapter's own item store. AddDirectoryContents replaces the whole contents. GetView updates
 * recycled rows through a view holder kept in the row's Tag.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace AirWare.UI.Views.Adapters
{
    public class FileListAdapter : ArrayAdapter<FileSystemInfo>
    {
        private readonly Context context;

        public FileListAdapter(Context context, IList<FileSystemInfo> fileSystemInfos)
            : base(context, Resource.Layout.filepicker_listitem, Android.Resource.Id.Text1, fileSystemInfos)
        {
            this.context = context;
        }

        public void AddDirectoryContents(IEnumerable<FileSystemInfo> directoryContents)
        {
            Clear();

            // Reuses the input when it is already a list and otherwise enumerates it once, so Any
            // and ToArray do not run a lazy sequence twice.
            var data = directoryContents as IList<FileSystemInfo> ?? directoryContents.ToList();
            if (data.Any())
            {
                var directories = data.ToArray();
                AddAll(directories);
                NotifyDataSetChanged();
            }
            else
            {
                // On empty input the list is still cleared, and observers are told the data is
                // invalid rather than changed.
                NotifyDataSetInvalidated();
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // GetItem here is ArrayAdapter's, which returns the FileSystemInfo at the position.
            var entry = GetItem(position);
            FileListRowViewHolder holder;
            View actualView;
            if (convertView == null)
            {
                actualView = Helpers.GetLayoutInflater(context).Inflate(Resource.Layout.filepicker_listitem, parent, false);
                holder = new FileListRowViewHolder(actualView.FindViewById<TextView>(Resource.Id.file_picker_text),
                                                  actualView.FindViewById<ImageView>(Resource.Id.file_picker_image));
                actualView.Tag = holder;
            }
            else
            {
                actualView = convertView;
                holder = (FileListRowViewHolder)actualView.Tag;
            }
            // Uses the folder icon when Helpers.IsDirectory reports the entry as a directory, and
            // the file icon otherwise.
            holder.Update(entry.Name, Helpers.IsDirectory(entry) ? Resource.Drawable.filepicker_folder : Resource.Drawable.filepicker_file);
            return actualView;
        }
    }
}
