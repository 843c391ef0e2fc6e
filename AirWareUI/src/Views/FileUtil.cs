using Android.Content;
using Android.Provider;

namespace AirWare.UI.Views
{
    /// <summary>
    /// File system paths of the folders picked through the document tree. A tree's document id is
    /// "volume:path"; the primary volume is the external storage.
    /// </summary>
    public static class FileUtil
    {
        private const string PrimaryVolumeId = "primary";

        /// <summary>
        /// The path of the tree's volume, or null for a volume other than the primary one.
        /// </summary>
        public static string GetVolumePath(Context context, Android.Net.Uri treeUri)
        {
            var volumeId = DocumentsContract.GetTreeDocumentId(treeUri).Split(':')[0];
            return volumeId == PrimaryVolumeId ? Android.OS.Environment.ExternalStorageDirectory.Path : null;
        }

        /// <summary>
        /// The picked folder's full path: the volume's path and the path in the volume, without a
        /// trailing separator. Null without a tree or a known volume.
        /// </summary>
        public static string GetFullPathFromTreeUri(Context context, Android.Net.Uri treeUri)
        {
            if (treeUri == null)
            {
                return null;
            }

            var volumePath = GetVolumePath(context, treeUri);
            if (volumePath == null)
            {
                return null;
            }

            var parts = DocumentsContract.GetTreeDocumentId(treeUri).Split(':');
            var documentPath = parts.Length > 1 ? parts[1].TrimEnd('/') : string.Empty;
            return documentPath.Length > 0 ? System.IO.Path.Combine(volumePath.TrimEnd('/'), documentPath) : volumePath;
        }
    }
}
