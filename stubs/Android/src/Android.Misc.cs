// Stand-in for the smaller parts of Mono.Android the code uses: Android.Text (input filters, text
// events), Android.Media (sound is recorded, not played), Android.Speech.Tts (speech recorded),
// Android.Net Uri, Wi-Fi and Bluetooth (a local adapter no peer ever connects to), Android.Provider,
// Android.Database, the framework Resource ids and Manifest permissions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using AndroidStandIn;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string Camera = "android.permission.CAMERA";
        }
    }

    /// <summary>The framework's own resource ids that the code names.</summary>
    public partial class Resource
    {
        public partial class Id { public const int Text1 = 0x01020014; }
        public partial class Attribute { public const int StateChecked = 0x010100a0; }
    }
}

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence { }

    sealed class Spanned : Java.Lang.Object, ISpanned
    {
        readonly string _s;
        internal Spanned(string s) { _s = s; }
        public override string ToString() => _s;
    }

    public interface IInputFilter
    {
        Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend);
    }

    /// <summary>Keeps at most max characters.</summary>
    public class InputFilterLengthFilter : Java.Lang.Object, IInputFilter
    {
        readonly int _max;
        public InputFilterLengthFilter(int max) { _max = max; }
        public Java.Lang.ICharSequence FilterFormatted(Java.Lang.ICharSequence source, int start, int end, ISpanned dest, int dstart, int dend)
        {
            // Android also shortens keep by one when the cut would split a surrogate pair. This
            // stub cuts at exactly keep characters, so a character made of two chars can be halved
            // at the limit.
            int keep = _max - (dest.ToString().Length - (dend - dstart));
            if (keep >= end - start) return null;
            return new Java.Lang.String(keep <= 0 ? "" : source.ToString().Substring(start, keep));
        }
    }

    [Flags]
    public enum InputTypes { Null = 0, ClassText = 1, ClassNumber = 2, NumberFlagDecimal = 0x2000, NumberFlagSigned = 0x1000, TextFlagCapWords = 0x2000, TextFlagNoSuggestions = 0x80000 }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }

    public interface IEditable : Java.Lang.ICharSequence { }

    public class TextPaint : Android.Graphics.Paint { }
}

namespace Android.Text.Method
{
    public interface IKeyListener { }

    public class DigitsKeyListener : Java.Lang.Object, IKeyListener
    {
        DigitsKeyListener(string accepted) { Accepted = accepted; }
        internal readonly string Accepted;
        public static DigitsKeyListener GetInstance(string accepted) => new DigitsKeyListener(accepted);
    }
}

namespace Android.Media
{
    public enum Stream { Music = 3, Notification = 5 }
    public enum AudioUsageKind { Notification = 5 }
    public enum SoundEffect { KeyClick = 0 }
    [Flags] public enum VolumeNotificationFlags { None = 0 }

    /// <summary>Volume and sound effects are recorded.</summary>
    public class AudioManager : Java.Lang.Object
    {
        public void PlaySoundEffect(SoundEffect effectType, float volume) => Host.Record("sound: effect " + effectType);
        public void SetStreamVolume(Stream streamType, int index, VolumeNotificationFlags flags) => Host.Record("sound: volume " + streamType + " " + index);
    }

    public class AudioAttributes : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder SetUsage(AudioUsageKind usage) => this;
            public AudioAttributes Build() => new AudioAttributes();
        }
    }

    /// <summary>Plays nothing: what it would play is recorded ("sound: play NAME").</summary>
    public class MediaPlayer : Java.Lang.Object
    {
        string _source;
        IOnPreparedListener _prepared;
        public static MediaPlayer Create(Context context, int resid) => new MediaPlayer { _source = ResourceTable.NameOf(resid).name };
        public bool Looping { get; set; }
        public bool IsPlaying { get; private set; }
        public void SetDataSource(string path) => _source = path;
        public void SetDataSource(Java.IO.FileDescriptor fd, long offset, long length) => _source = fd.Name;
        public void SetAudioStreamType(Stream streamtype) { }
        public void SetVolume(float leftVolume, float rightVolume) { }
        public void SetOnPreparedListener(IOnPreparedListener listener) => _prepared = listener;
        public void Prepare() => _prepared?.OnPrepared(this);
        public void Start() { IsPlaying = true; Host.Record("sound: play " + _source); }
        public void Stop() => IsPlaying = false;
        public void Reset() { IsPlaying = false; _source = null; }
        public void Release() => IsPlaying = false;

        public interface IOnPreparedListener { void OnPrepared(MediaPlayer mp); }
    }

    /// <summary>Loads report completion on the looper; Play is recorded ("sound: play NAME").</summary>
    public class SoundPool : Java.Lang.Object
    {
        readonly List<string> _sounds = new List<string>();
        IOnLoadCompleteListener _listener;
        public void SetOnLoadCompleteListener(IOnLoadCompleteListener listener) => _listener = listener;
        public int Load(Context context, int resId, int priority)
        {
            _sounds.Add(ResourceTable.NameOf(resId).name);
            int id = _sounds.Count;
            Looper.MainLooper.Post(() => _listener?.OnLoadComplete(this, id, 0));
            return id;
        }
        public int Play(int soundID, float leftVolume, float rightVolume, int priority, int loop, float rate)
        {
            if (soundID < 1 || soundID > _sounds.Count) return 0;
            Host.Record("sound: play " + _sounds[soundID - 1]);
            // Returns the sound id as the stream id. Android returns a separate stream id for each
            // play, which is used to stop or pause that playback.
            return soundID;
        }

        public interface IOnLoadCompleteListener { void OnLoadComplete(SoundPool soundPool, int sampleId, int status); }

        public class Builder : Java.Lang.Object
        {
            public Builder SetMaxStreams(int maxStreams) => this;
            public Builder SetAudioAttributes(AudioAttributes attributes) => this;
            public SoundPool Build() => new SoundPool();
        }
    }
}

namespace Android.Speech.Tts
{
    public enum OperationResult { Success = 0, Error = -1 }
    public enum QueueMode { Flush = 0, Add = 1 }

    /// <summary>Initialises on the looper; what it speaks is recorded ("speak: TEXT").</summary>
    public class TextToSpeech : Java.Lang.Object
    {
        /// <summary>
        /// Initialisation always reports Success here, while Android reports Error when no speech
        /// engine can be bound.
        /// </summary>
        public TextToSpeech(Context context, IOnInitListener listener) { Looper.MainLooper.Post(() => listener?.OnInit(OperationResult.Success)); }
        public OperationResult Speak(string text, QueueMode queueMode, Bundle @params, string utteranceId)
        {
            Host.Record("speak: " + text);
            return OperationResult.Success;
        }

        public interface IOnInitListener { void OnInit(OperationResult status); }
    }
}

namespace Android.Net
{
    /// <summary>A URI over System.Uri; file URIs name paths on this machine.</summary>
    public class Uri : Java.Lang.Object, IParcelable
    {
        readonly string _s;
        Uri(string s) { _s = s; }
        /// <summary>
        /// A string that System.Uri cannot take as absolute, such as a relative path, gives null
        /// Scheme, Authority and Path here. Android's Uri.parse still returns the path of such a
        /// string.
        /// </summary>
        System.Uri U => System.Uri.TryCreate(_s, UriKind.Absolute, out var u) ? u : null;
        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri(new System.Uri(file.AbsolutePath).AbsoluteUri);
        public string Scheme => U?.Scheme;
        public string Authority => U?.Authority;
        public string Path => U == null ? null : System.Uri.UnescapeDataString(U.AbsolutePath);
        /// <summary>
        /// A path of just / gives an empty segment here, while Android returns null when the path
        /// has no segments.
        /// </summary>
        public string LastPathSegment => Path?.TrimEnd('/').Split('/')[^1];
        public override string ToString() => _s;
        public override bool Equals(object obj) => obj is Uri u && u._s == _s;
        public override int GetHashCode() => _s.GetHashCode();
    }
}

namespace Android.Net.Wifi
{
    public class WifiManager : Java.Lang.Object
    {
        public bool IsWifiEnabled { get; private set; }
        /// <summary>
        /// Always switches and returns true. On Android 10 and later this call does nothing for
        /// ordinary apps and returns false, and this stub reports Android 11.
        /// </summary>
        public bool SetWifiEnabled(bool enabled) { IsWifiEnabled = enabled; Host.Record("wifi: " + (enabled ? "on" : "off")); return true; }
    }
}

namespace Android.Bluetooth
{
    /// <summary>The transmitter's Bluetooth adapter: it can be switched on and off; no peer ever connects.</summary>
    public class BluetoothAdapter : Java.Lang.Object
    {
        public const string ActionRequestEnable = "android.bluetooth.adapter.action.REQUEST_ENABLE";
        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();
        public bool IsEnabled { get; private set; }
        /// <summary>
        /// IsEnabled turns true at once here. On Android, enable only starts switching the adapter
        /// on, and isEnabled turns true later.
        /// </summary>
        public bool Enable() { IsEnabled = true; Host.Record("bluetooth: on"); return true; }
        public bool Disable() { IsEnabled = false; Host.Record("bluetooth: off"); return true; }
        public BluetoothServerSocket ListenUsingRfcommWithServiceRecord(string name, Java.Util.UUID uuid) =>
            IsEnabled ? new BluetoothServerSocket() : throw new Java.IO.IOException("Bluetooth is off");
    }

    public class BluetoothServerSocket : Java.Lang.Object
    {
        readonly ManualResetEventSlim _closed = new ManualResetEventSlim();
        /// <summary>Waits for a peer until closed; closing ends the wait with an IOException.</summary>
        public BluetoothSocket Accept()
        {
            _closed.Wait();
            throw new Java.IO.IOException("socket closed");
        }
        public void Close() => _closed.Set();
    }

    public class BluetoothSocket : Java.Lang.Object
    {
        public BluetoothDevice RemoteDevice { get; } = new BluetoothDevice();
        public System.IO.Stream InputStream { get; } = new MemoryStream();
        public System.IO.Stream OutputStream { get; } = new MemoryStream();
        public void Close() { }
    }

    public class BluetoothDevice : Java.Lang.Object
    {
        public string Name => null;
    }
}

namespace Android.Database
{
    public interface ICursor : IDisposable
    {
        int Count { get; }
        bool MoveToFirst();
        int GetColumnIndexOrThrow(string columnName);
        string GetString(int columnIndex);
        void Close();
    }
}

namespace Android.Provider
{
    /// <summary>The media store holds nothing on this device; its URIs only name it.</summary>
    public static class MediaStore
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";
        public const string ExtraOutput = "output";

        public static class Images
        {
            public static class Media
            {
                public static Android.Net.Uri InternalContentUri => Android.Net.Uri.Parse("content://media/internal/images/media");
                public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/images/media");
                public static class InterfaceConsts { public const string Id = "_id"; }
            }
            public static class ImageColumns { public const string Data = "_data"; }
        }

        public static class Video { public static class Media { public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/video/media"); } }
        public static class Audio { public static class Media { public static Android.Net.Uri ExternalContentUri => Android.Net.Uri.Parse("content://media/external/audio/media"); } }
    }

    /// <summary>Document ids of "file" URIs: the path after the authority.</summary>
    public static class DocumentsContract
    {
        /// <summary>
        /// The context is ignored. Android also requires the authority to be a registered documents
        /// provider, and it checks path segments rather than a substring.
        /// </summary>
        public static bool IsDocumentUri(Context context, Android.Net.Uri uri) => uri?.Scheme == "content" && uri.Path?.Contains("/document/") == true;
        public static string GetDocumentId(Android.Net.Uri uri) => Last(uri, "/document/");
        public static string GetTreeDocumentId(Android.Net.Uri uri) => Last(uri, "/tree/");
        public static Android.Net.Uri BuildDocumentUriUsingTree(Android.Net.Uri treeUri, string documentId) =>
            Android.Net.Uri.Parse(treeUri + "/document/" + System.Uri.EscapeDataString(documentId));
        static string Last(Android.Net.Uri uri, string marker)
        {
            var p = uri.ToString();
            int i = p.LastIndexOf(marker, StringComparison.Ordinal);
            if (i < 0) throw new ArgumentException("Invalid URI: " + uri);
            var rest = p.Substring(i + marker.Length);
            int slash = rest.IndexOf('/');
            return System.Uri.UnescapeDataString(slash < 0 ? rest : rest.Substring(0, slash));
        }
    }

    public static class Settings
    {
        public const string ActionManageWriteSettings = "android.settings.action.MANAGE_WRITE_SETTINGS";
        public const string ActionLocaleSettings = "android.settings.LOCALE_SETTINGS";
        internal const string OverlayPermission = "android.permission.SYSTEM_ALERT_WINDOW", WriteSettingsPermission = "android.permission.WRITE_SETTINGS";
        /// <summary>Granted once the user allowed it on the system page (see Host.DenyPermissions).</summary>
        public static bool CanDrawOverlays(Context context) => context.CheckSelfPermission(OverlayPermission) == Android.Content.PM.Permission.Granted;

        /// <summary>
        /// System settings, kept in the device's system folder across app starts as Android keeps them;
        /// the device starts at AOSP's default brightness (102 of 255).
        /// </summary>
        public static class System
        {
            public const string ScreenBrightness = "screen_brightness";
            static ISharedPreferences Values => SharedPreferences.Open(Host.Dir("system"), "settings_system");
            public static bool CanWrite(Context context) => context.CheckSelfPermission(WriteSettingsPermission) == Android.Content.PM.Permission.Granted;
            /// <summary>
            /// Writes without checking CanWrite. Android throws SecurityException when the app
            /// lacks the write-settings permission.
            /// </summary>
            public static bool PutInt(ContentResolver cr, string name, int value) { Values.Edit().PutInt(name, value).Commit(); Host.Record("setting: " + name + "=" + value); return true; }
            public static int GetInt(ContentResolver cr, string name) =>
                Values.Contains(name) ? Values.GetInt(name, 0) : name == ScreenBrightness ? 102 : throw new SettingNotFoundException(name);
        }

        public class SettingNotFoundException : Java.Lang.Exception { public SettingNotFoundException(string name) : base(name) { } }
    }
}

namespace Android.InputMethodServices
{
    public class KeyboardView : Android.Views.View
    {
        public KeyboardView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public new virtual void OnDraw(Android.Graphics.Canvas canvas) { }
    }
}
