/*
 * Plain data describing one file-system entry for a picker: its name, path, whether it is a file
 * or a directory, and its availability.
 */
namespace Shared.ViewModels
{
    public class FilePickerViewModel
    {
        public string Filename { get; set; }
        public string Path { get; set; }
        public bool IsFile { get; set; }
        public bool IsDirectory { get; set; }
        public bool IsAvailable { get; set; }
    }
}
