// Stand-in for the Java.Lang, Java.IO, Java.Util and Java.Text bindings of Mono.Android: the object
// root of every bound class, boxing of values, threads, files over System.IO, locale, timers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>Root of all bound classes. Holds a boxed value when made from a .NET value.</summary>
    public class Object : IDisposable
    {
        internal object Boxed;
        static long _nextHandle = 1;

        public Object() { Handle = new IntPtr(System.Threading.Interlocked.Increment(ref _nextHandle)); }
        public Object(IntPtr handle, JniHandleOwnership transfer) { Handle = handle; }

        public IntPtr Handle { get; private set; }
        public Class Class => new Class(GetType());

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        /// <summary>
        /// Dispose(bool) has an empty body in this stub, so disposing releases nothing, unlike
        /// Mono.Android, where disposing a bound object releases its JNI reference to the Java
        /// peer.
        /// </summary>
        protected virtual void Dispose(bool disposing) { }

        public override string ToString() => Boxed != null ? Convert.ToString(Boxed, CultureInfo.InvariantCulture) : base.ToString();
        public override bool Equals(object obj) => Boxed != null && obj is Object o ? Equals(Boxed, o.Boxed) : base.Equals(obj);
        public override int GetHashCode() => Boxed?.GetHashCode() ?? base.GetHashCode();

        static Object Box(object v) => new Object { Boxed = v };
        public static implicit operator Object(int v) => Box(v);
        public static implicit operator Object(long v) => Box(v);
        public static implicit operator Object(bool v) => Box(v);
        public static implicit operator Object(float v) => Box(v);
        public static implicit operator Object(double v) => Box(v);
        public static implicit operator Object(string v) => v == null ? null : Box(v);
        public static implicit operator Object(byte[] v) => v == null ? null : Box(v);
        public static explicit operator int(Object o) => Convert.ToInt32(o.Boxed);
        public static explicit operator long(Object o) => Convert.ToInt64(o.Boxed);
        public static explicit operator bool(Object o) => Convert.ToBoolean(o.Boxed);
        public static explicit operator float(Object o) => Convert.ToSingle(o.Boxed);
        public static explicit operator double(Object o) => Convert.ToDouble(o.Boxed);
        public static explicit operator string(Object o) => o?.ToString();
        public static explicit operator byte[](Object o) => (byte[])o?.Boxed;
    }

    /// <summary>A Java class, over the .NET type; Name is the full .NET name.</summary>
    public sealed class Class : Object
    {
        internal readonly Type Type;
        internal Class(Type type) { Type = type; }
        public static Class FromType(Type type) => new Class(type);
        public string Name => Type.FullName;
        public string SimpleName => Type.Name;
        public override bool Equals(object obj) => obj is Class c && c.Type == Type;
        public override int GetHashCode() => Type.GetHashCode();
    }

    public interface ICharSequence
    {
        string ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string _value;
        public String(string value) { _value = value; }
        public override string ToString() => _value;
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
    }
    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }
    public class Error : Throwable { }
    public class RuntimeException : Exception { }
    public class SecurityException : RuntimeException { }

    public sealed class Double : Object
    {
        public Double(double value) { Boxed = value; }
        public double DoubleValue() => (double)Boxed;
    }

    public sealed class StringBuilder : Object, ICharSequence
    {
        readonly System.Text.StringBuilder _b = new System.Text.StringBuilder();
        public StringBuilder Append(string s) { _b.Append(s); return this; }
        public override string ToString() => _b.ToString();
    }

    /// <summary>A Java thread: one object per managed thread, so identity compares work.</summary>
    public class Thread : Object
    {
        static readonly ConditionalWeakTable<System.Threading.Thread, Thread> _threads = new ConditionalWeakTable<System.Threading.Thread, Thread>();
        System.Threading.Thread _thread;

        public Thread() { }
        internal static Thread Of(System.Threading.Thread t) => _threads.GetValue(t, x => new Thread { _thread = x, Name = x.Name });
        public static Thread CurrentThread() => Of(System.Threading.Thread.CurrentThread);
        public string Name { get; set; }
        public virtual void Run() { }
        public void Start()
        {
            _thread = new System.Threading.Thread(Run) { IsBackground = true, Name = Name };
            _threads.AddOrUpdate(_thread, this);
            _thread.Start();
        }
    }

    /// <summary>The process runtime. No shell commands run here: Exec is recorded and its output is empty.</summary>
    public class Runtime : Object
    {
        public static Runtime GetRuntime() => new Runtime();
        public Process Exec(string command) { AndroidStandIn.Host.Record("exec " + command); return new Process(); }
    }

    public class Process : Object
    {
        public System.IO.Stream InputStream { get; } = new System.IO.MemoryStream();
    }

    public class Number : Object
    {
        public Number(double value) { Boxed = value; }
        public float FloatValue() => (float)(double)Boxed;
    }

    public static class JavaSystem
    {
        /// <summary>Recorded by the host, which then stops the app instead of the process.</summary>
        public static void Exit(int status) => AndroidStandIn.Host.Record("exit " + status);
    }

    public static class Math
    {
        public static double ToRadians(double degrees) => degrees * System.Math.PI / 180.0;
        public static double Cos(double a) => System.Math.Cos(a);
        public static double Sin(double a) => System.Math.Sin(a);
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }

    /// <summary>A file path over System.IO.</summary>
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }
        public File(string parent, string child) { Path = System.IO.Path.Combine(parent, child); }
        public File(File parent, string child) : this(parent.Path, child) { }
        public static string Separator => "/";
        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string Name => System.IO.Path.GetFileName(Path);
        public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);
        public bool IsDirectory => System.IO.Directory.Exists(Path);
        public bool Mkdirs()
        {
            if (System.IO.Directory.Exists(Path)) return false;
            System.IO.Directory.CreateDirectory(Path);
            return true;
        }
        public bool CreateNewFile()
        {
            if (Exists()) return false;
            System.IO.File.WriteAllBytes(Path, new byte[0]);
            return true;
        }
        public bool Delete()
        {
            // Only files are deleted here, and a directory always gives false, unlike
            // java.io.File.delete, which also removes an empty directory.
            if (System.IO.File.Exists(Path)) { System.IO.File.Delete(Path); return true; }
            return false;
        }
        public override string ToString() => Path;
    }

    public class FileOutputStream : Java.Lang.Object
    {
        readonly System.IO.FileStream _s;
        public FileOutputStream(File file) : this(file.Path, false) { }
        public FileOutputStream(string path) : this(path, false) { }
        public FileOutputStream(File file, bool append) : this(file.Path, append) { }
        public FileOutputStream(string path, bool append) { _s = new System.IO.FileStream(path, append ? System.IO.FileMode.Append : System.IO.FileMode.Create); }
        public void Write(byte[] buffer) => _s.Write(buffer, 0, buffer.Length);
        public void Write(byte[] buffer, int offset, int count) => _s.Write(buffer, offset, count);
        public void Flush() => _s.Flush();
        public void Close() => _s.Dispose();
    }

    public class InputStreamReader : Java.Lang.Object
    {
        internal readonly System.IO.TextReader Reader;
        public InputStreamReader(System.IO.Stream stream) { Reader = new System.IO.StreamReader(stream); }
    }

    public class BufferedReader : Java.Lang.Object
    {
        readonly System.IO.TextReader _r;
        public BufferedReader(InputStreamReader reader) { _r = reader.Reader; }
        public string ReadLine() => _r.ReadLine();
        public void Close() => _r.Dispose();
    }
}

namespace Java.Util
{
    /// <summary>A locale over CultureInfo.CurrentCulture.</summary>
    public class Locale : Java.Lang.Object
    {
        readonly CultureInfo _c;
        Locale(CultureInfo c) { _c = c; }
        public static Locale Default => new Locale(CultureInfo.CurrentCulture);
        public string Language => _c.TwoLetterISOLanguageName;
        public string DisplayLanguage => _c.Parent.NativeName;
        public override string ToString() => _c.Name.Replace('-', '_');
    }

    public abstract class TimerTask : Java.Lang.Object
    {
        internal Timer Owner;
        public abstract void Run();
        /// <summary>
        /// Cancel always returns true in this stub, unlike java.util.TimerTask.cancel, which
        /// returns true only when it prevented at least one scheduled run.
        /// </summary>
        public bool Cancel() { Owner = null; return true; }
    }

    /// <summary>Runs scheduled tasks on a worker thread, as java.util.Timer does.</summary>
    public class Timer : Java.Lang.Object
    {
        readonly List<System.Threading.Timer> _timers = new List<System.Threading.Timer>();
        /// <summary>
        /// Each task gets its own System.Threading.Timer, whose callbacks run on thread-pool
        /// threads, so tasks can overlap. In java.util.Timer, all tasks of one timer run one after
        /// another on a single background thread.
        /// </summary>
        public void Schedule(TimerTask task, long delay, long period)
        {
            task.Owner = this;
            lock (_timers)
                _timers.Add(new System.Threading.Timer(_ => { if (task.Owner == this) task.Run(); }, null, delay, period));
        }
        public void Cancel()
        {
            lock (_timers) { foreach (var t in _timers) t.Dispose(); _timers.Clear(); }
        }
    }

    public class UUID : Java.Lang.Object
    {
        readonly Guid _g;
        UUID(Guid g) { _g = g; }
        public static UUID FromString(string s) => new UUID(Guid.Parse(s));
        public override string ToString() => _g.ToString();
    }
}

namespace Java.Text
{
    public class DecimalFormatSymbols : Java.Lang.Object
    {
        internal NumberFormatInfo Info;
        /// <summary>
        /// The locale argument is ignored and the current culture is used, unlike
        /// java.text.DecimalFormatSymbols.getInstance, which takes its symbols from the given
        /// locale.
        /// </summary>
        public static DecimalFormatSymbols GetInstance(Java.Util.Locale locale) => new DecimalFormatSymbols { Info = CultureInfo.CurrentCulture.NumberFormat };
        public char DecimalSeparator => Info.NumberDecimalSeparator[0];
    }

    /// <summary>Number formatting and parsing in the current culture.</summary>
    public class NumberFormat : Java.Lang.Object
    {
        public static NumberFormat Instance => new NumberFormat();
        public string Format(double value) => value.ToString("#,##0.###", CultureInfo.CurrentCulture);
        public Java.Lang.Number Parse(string text) => new Java.Lang.Number(double.Parse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture));
    }
}
