/*
 * Extension helpers that fetch the Android layout inflater from a context and classify a file
 * system entry by its attribute flags, each check returning false for a null entry.
 */
using System.IO;
using System.Security;
using Android.Content;
using Android.Runtime;
using Android.Views;

namespace AirWare.UI.Views
{
    public static class Helpers
    {


        public static LayoutInflater GetLayoutInflater(this Context context)
        {
            // GetSystemService returns a Java object, and JavaCast converts it to the managed
            // LayoutInflater wrapper.
            var layoutInflater = context.GetSystemService(Context.LayoutInflaterService).JavaCast<LayoutInflater>();
            return layoutInflater;
        }

        public static bool IsDirectory(this FileSystemInfo fileSystemInfo)
        {
            if (fileSystemInfo == null)
            {
                return false;
            }

            // Masking out only the Directory bit means other set flags, such as Hidden, do not
            // change the result.
            return (fileSystemInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory;
        }

        public static bool IsFile(this FileSystemInfo fileSystemInfo)
        {
            if (fileSystemInfo == null)
            {
                return false;
            }

            // Any non-null entry without the Directory flag counts as a file.
            return !IsDirectory(fileSystemInfo);
        }


        public static bool IsVisible(this FileSystemInfo fileSystemInfo)
        {
            if (fileSystemInfo == null)
            {
                return false;
            }

            bool isHidden = (fileSystemInfo.Attributes & FileAttributes.Hidden) == FileAttributes.Hidden;
            return !isHidden;
        }
    }
}
