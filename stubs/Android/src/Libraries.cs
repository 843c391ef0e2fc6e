// Stand-ins for outside libraries that are not served for this platform: Xamarin.Essentials (its
// Android part), Xamarin.Android.Net, Microsoft.AppCenter (events and errors recorded), Square.Picasso
// (puts the file's image into the ImageView) and PortableStorage (streams into the chosen folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Widget;
using AndroidStandIn;

namespace Xamarin.Android.Net
{
    public class AndroidClientHandler : System.Net.Http.HttpClientHandler { }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        /// <summary>
        /// Init does nothing with the activity or bundle here, unlike Xamarin.Essentials, where
        /// Init sets the library up for that activity; permission results passed to the next method
        /// are dropped too.
        /// </summary>
        public static void Init(Activity activity, Bundle bundle) { }
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults) { }
    }

    public enum BatteryState { Unknown, Charging, Discharging, Full, NotCharging, NotPresent }

    public class BatteryInfoChangedEventArgs : EventArgs
    {
        public BatteryInfoChangedEventArgs(BatteryState state) { State = state; }
        public BatteryState State { get; }
    }

    /// <summary>Read from the device's sticky battery broadcast; raised when a new one is sent.</summary>
    public static class Battery
    {
        public static BatteryState State
        {
            get
            {
                var i = Application.Context.RegisterReceiver(null, new IntentFilter(Intent.ActionBatteryChanged));
                return (BatteryStatus)(i?.GetIntExtra("status", -1) ?? -1) switch
                {
                    BatteryStatus.Charging => BatteryState.Charging, BatteryStatus.Discharging => BatteryState.Discharging,
                    BatteryStatus.NotCharging => BatteryState.NotCharging, BatteryStatus.Full => BatteryState.Full, _ => BatteryState.Unknown,
                };
            }
        }
        public static event EventHandler<BatteryInfoChangedEventArgs> BatteryInfoChanged;
        internal static void Changed() => BatteryInfoChanged?.Invoke(null, new BatteryInfoChangedEventArgs(State));
    }

    /// <summary>Opening a page is recorded; there is no browser here.</summary>
    public static class Browser
    {
        public static Task OpenAsync(string uri) { Host.Record("browser: " + uri); return Task.CompletedTask; }
    }

    public enum EmailBodyFormat { PlainText, Html }

    public class EmailAttachment : FileBase
    {
        public EmailAttachment(string fullPath) : base(fullPath) { }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; } = new List<string>();
        public EmailBodyFormat BodyFormat { get; set; }
        public List<EmailAttachment> Attachments { get; set; } = new List<EmailAttachment>();
    }

    /// <summary>No mail app here: composing is recorded, a missing attachment fails as it would.</summary>
    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            foreach (var a in message.Attachments)
                if (!File.Exists(a.FullPath)) throw new FileNotFoundException(a.FullPath);
            Host.Record("email: " + string.Join(";", message.To) + " " + message.Subject);
            return Task.CompletedTask;
        }
    }

    public class DevicePlatform
    {
        public static DevicePlatform Android { get; } = new DevicePlatform();
    }

    public class FilePickerFileType
    {
        /// <summary>
        /// The file types given are ignored, so the picker here never limits picks by type, unlike
        /// Xamarin.Essentials, which offers only files of those types.
        /// </summary>
        public FilePickerFileType(IDictionary<DevicePlatform, IEnumerable<string>> fileTypes) { }
    }

    public class PickOptions
    {
        public static PickOptions Images => new PickOptions { PickerTitle = "images" };
        public string PickerTitle { get; set; }
        public FilePickerFileType FileTypes { get; set; }
    }

    public class FileBase
    {
        public FileBase(string fullPath) { FullPath = fullPath; }
        public string FullPath { get; }
        public string FileName => System.IO.Path.GetFileName(FullPath);
        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public class FileResult : FileBase
    {
        public FileResult(string fullPath) : base(fullPath) { }
    }

    /// <summary>The user's pick is what the host was given (Host.Pick); with none given the picker is cancelled.</summary>
    public static class FilePicker
    {
        public static Task<FileResult> PickAsync(PickOptions options = null)
        {
            var p = Host.TakePicks(1);
            Host.Record("picker: " + (options?.PickerTitle ?? "file") + " -> " + (p.Count == 0 ? "cancelled" : p[0]));
            return Task.FromResult(p.Count == 0 ? null : new FileResult(p[0]));
        }

        public static Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options = null)
        {
            var p = Host.TakePicks(int.MaxValue);
            Host.Record("picker: " + (options?.PickerTitle ?? "files") + " -> " + (p.Count == 0 ? "cancelled" : string.Join(", ", p)));
            return Task.FromResult(p.Count == 0 ? null : p.Select(x => new FileResult(x)));
        }
    }
}

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services) => Host.Record("appcenter: start " + string.Join(",", services.Select(s => s.Name)));
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            Host.Record("analytics: " + name + (properties == null ? "" : " " + string.Join(",", properties.Select(p => p.Key + "=" + p.Value))));
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorReport { }

    public class ErrorAttachmentLog
    {
        public string Text { get; private set; }
        public string FileName { get; private set; }
        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName) => new ErrorAttachmentLog { Text = text, FileName = fileName };
    }

    public class Crashes
    {
        public static Func<bool> ShouldAwaitUserConfirmation { get; set; }
        public static Func<ErrorReport, IEnumerable<ErrorAttachmentLog>> GetErrorAttachments { get; set; }
        /// <summary>
        /// Only the exception's type and message are recorded; the properties and attachments are
        /// ignored, while App Center sends them with the error.
        /// </summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments) =>
            Host.Record("crashes: " + exception?.GetType().Name + ": " + exception?.Message);
    }
}

namespace Square.Picasso
{
    public class Picasso : Java.Lang.Object
    {
        static readonly Picasso _instance = new Picasso();
        public static Picasso With(Context context) => _instance;
        /// <summary>
        /// Invalidate does nothing here, while Picasso drops the file's cached image; this stub
        /// keeps no cache.
        /// </summary>
        public void Invalidate(Java.IO.File file) { }
        public RequestCreator Load(Java.IO.File file) => new RequestCreator(file);
    }

    /// <summary>Loads the file's image: into an ImageView, or as a bitmap (null when the file can't be read).</summary>
    public class RequestCreator : Java.Lang.Object
    {
        readonly Java.IO.File _file;
        int _width, _height;
        internal RequestCreator(Java.IO.File file) { _file = file; }
        /// <summary>
        /// Config, Fit, CenterCrop and OnlyScaleDown change nothing here, unlike Picasso; only
        /// Resize affects the bitmap.
        /// </summary>
        public RequestCreator Config(Bitmap.Config config) => this;
        public RequestCreator Fit() => this;
        public RequestCreator CenterCrop() => this;
        public RequestCreator OnlyScaleDown() => this;
        public RequestCreator Resize(int targetWidth, int targetHeight) { _width = targetWidth; _height = targetHeight; return this; }
        public Bitmap Get()
        {
            var image = BitmapFactory.DecodeFile(_file.Path);
            return image != null && _width > 0 ? Bitmap.CreateScaledBitmap(image, _width, _height, true) : image;
        }
        /// <summary>
        /// Into decodes and sets the image at once on the calling thread, while Picasso loads it in
        /// the background; an unreadable file leaves the view unchanged.
        /// </summary>
        public void Into(ImageView target) { if (Get() is Bitmap b) target.SetImageBitmap(b); }
    }
}

namespace PortableStorage
{
    /// <summary>A folder that streams are written into.</summary>
    public class StorageRoot : IDisposable
    {
        readonly string _folder;
        internal StorageRoot(string folder) { _folder = folder; Directory.CreateDirectory(folder); }
        public Stream OpenStreamWrite(string name, bool truncate = true) => new FileStream(System.IO.Path.Combine(_folder, name), truncate ? FileMode.Create : FileMode.OpenOrCreate);
        public void Dispose() { }
    }
}

namespace PortableStorage.Droid
{
    public static class SafStorgeProvider
    {
        /// <summary>The storage of a folder the user picked: its URI names a folder on this machine.</summary>
        public static StorageRoot CreateStorage(Context context, global::Android.Net.Uri uri) => new StorageRoot(uri.Path);
    }
}
