// Stand-in for Android.Content.Res and Android.Util of Mono.Android: the resource table (ids of the
// generated Resource classes <-> kind and name), values read from the embedded res/values files,
// layouts, raw files and assets from the embedded resources, styled attributes from layout XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using AndroidStandIn;

namespace Android.Content.Res
{
    /// <summary>
    /// Ids of every loaded Resource class (any namespace, e.g. AirWare.UI.Resource, Android.Resource)
    /// mapped to (kind, name), and the values parsed from every embedded res/values/*.xml.
    /// </summary>
    static class ResourceTable
    {
        static int _assemblies = -1;
        static Dictionary<int, (string kind, string name)> _byId;
        static Dictionary<(string, string), int> _byName;
        static Dictionary<(string, string), XElement> _values;

        /// <summary>The kind in a reference such as @dimen/x, as the Resource class names it.</summary>
        internal static string Kind(string folder) => folder switch
        {
            "string" => "String", "color" => "Color", "dimen" => "Dimension", "drawable" => "Drawable", "mipmap" => "Drawable",
            "id" => "Id", "layout" => "Layout", "raw" => "Raw", "style" => "Style", "menu" => "Menu", "attr" => "Attribute",
            "array" => "Array", "integer-array" => "Array", "string-array" => "Array", "integer" => "Integer", "bool" => "Boolean",
            _ => folder,
        };

        static void Load()
        {
            var asms = Host.Assemblies().ToList();
            if (asms.Count == _assemblies) return;
            var byId = new Dictionary<int, (string, string)>();
            var byName = new Dictionary<(string, string), int>();
            var values = new Dictionary<(string, string), XElement>();
            foreach (var a in asms)
            {
                foreach (var t in Host.SafeTypes(a).Where(t => t.Name == "Resource" && !t.IsNested))
                    foreach (var k in t.GetNestedTypes())
                        foreach (var f in k.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                        {
                            int id = (int)f.GetValue(null);
                            if (k.Name == "Styleable") continue;
                            byId.TryAdd(id, (k.Name, f.Name));
                            byName.TryAdd((k.Name, f.Name), id);
                        }
                foreach (var r in a.GetManifestResourceNames().Where(n => n.StartsWith("res/values/") && n.EndsWith(".xml")))
                {
                    using var s = a.GetManifestResourceStream(r);
                    foreach (var e in XDocument.Load(s).Root.Elements())
                    {
                        var name = (string)e.Attribute("name");
                        if (name == null) continue;
                        string kind = e.Name.LocalName == "item" ? Kind((string)e.Attribute("type") ?? "") : Kind(e.Name.LocalName);
                        values.TryAdd((kind, name.Replace('.', '_')), e);
                        if (kind == "Attribute" || e.Name.LocalName == "declare-styleable")
                            foreach (var attr in e.DescendantsAndSelf("attr")) values.TryAdd(("Attribute", (string)attr.Attribute("name")), attr);
                    }
                }
            }
            (_byId, _byName, _values, _assemblies) = (byId, byName, values, asms.Count);
        }

        internal static (string kind, string name) NameOf(int id) { lock (typeof(ResourceTable)) { Load(); return _byId.TryGetValue(id, out var n) ? n : (null, null); } }

        internal static int IdOf(string kind, string name)
        {
            lock (typeof(ResourceTable))
            {
                Load();
                kind = Kind(kind);
                if (_byName.TryGetValue((kind, name), out var id)) return id;
                // As a fallback, the name is matched with dots read as underscores and without
                // regard to case, whereas Android's resource names are case-sensitive.
                var k = _byName.Keys.FirstOrDefault(x => x.Item1 == kind && string.Equals(x.Item2, name.Replace('.', '_'), StringComparison.OrdinalIgnoreCase));
                return k.Item1 == null ? 0 : _byName[k];
            }
        }

        /// <summary>The id a reference like "@+id/x", "@string/y" or "@android:id/text1" names.</summary>
        internal static int IdOfRef(string reference)
        {
            if (reference == null || !reference.StartsWith("@")) return 0;
            var r = reference.TrimStart('@', '+');
            if (r.StartsWith("android:")) r = r.Substring(8);
            int slash = r.IndexOf('/');
            return slash < 0 ? 0 : IdOf(r.Substring(0, slash), r.Substring(slash + 1));
        }

        internal static XElement Value(int id)
        {
            var (kind, name) = NameOf(id);
            lock (typeof(ResourceTable)) return kind == null ? null : _values.TryGetValue((kind, name), out var e) ? e : null;
        }

        internal static XElement Value(string kind, string name) { lock (typeof(ResourceTable)) { Load(); return _values.TryGetValue((kind, name), out var e) ? e : null; } }

        /// <summary>The embedded file of a layout, menu, drawable or raw resource: res/FOLDER/NAME.*, app first.</summary>
        internal static Stream Open(int id)
        {
            var (kind, name) = NameOf(id);
            if (kind == null) return null;
            string folder = kind switch { "Layout" => "layout", "Menu" => "menu", "Raw" => "raw", "Drawable" => "drawable", _ => kind.ToLowerInvariant() };
            foreach (var a in Host.Assemblies())
            {
                var r = a.GetManifestResourceNames().FirstOrDefault(n => n.StartsWith("res/" + folder) && System.IO.Path.GetFileNameWithoutExtension(n.Substring(n.LastIndexOf('/') + 1)) == name);
                if (r != null) return a.GetManifestResourceStream(r);
            }
            return null;
        }

        internal static XDocument Xml(int id)
        {
            using var s = Open(id) ?? throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x") + " " + NameOf(id));
            return XDocument.Load(s);
        }
    }

    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();
        public static Resources System => Instance;

        public class NotFoundException : Java.Lang.Exception { public NotFoundException(string m) : base(m) { } }

        /// <summary>A theme: the style resource set on the context; attributes resolve through its items.</summary>
        public class Theme : Java.Lang.Object
        {
            internal int Id;
            /// <summary>
            /// Ignores defStyleAttr, defStyleRes and this theme and reads only the layout's own XML
            /// attributes, whereas Android also fills in values from the given default style and
            /// the theme.
            /// </summary>
            public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => new TypedArray(set, attrs);
            public bool ResolveAttribute(int resid, TypedValue outValue, bool resolveRefs)
            {
                var attr = ResourceTable.NameOf(resid).name;
                for (var style = ResourceTable.Value(Id); style != null && attr != null;)
                {
                    var item = style.Elements("item").FirstOrDefault(i => ((string)i.Attribute("name"))?.Split(':').Last() == attr);
                    // Only ResourceId is set, and resolveRefs is ignored; Android also fills in
                    // the value's type and data.
                    if (item != null) { outValue.ResourceId = ResourceTable.IdOfRef(item.Value.Trim()); return true; }
                    var parent = (string)style.Attribute("parent");
                    style = parent == null ? null : ResourceTable.Value("Style", parent.Split('/').Last().Replace('.', '_'));
                }
                return false;
            }
        }

        XElement Require(int id) => ResourceTable.Value(id) ?? throw new NotFoundException("Resource ID #0x" + id.ToString("x"));

        /// <summary>A string value as aapt stores it: quotes dropped, \n \t \' \" \\ \@ \? unescaped.</summary>
        internal static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '"') continue;
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    sb.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        string Resolve(string v, string kind)
        {
            // The kind argument is unused here; a reference is followed for at most ten steps, and
            // a reference that cannot be found is returned as it stands.
            for (int n = 0; n < 10 && v.StartsWith("@"); n++) v = ResourceTable.Value(ResourceTable.IdOfRef(v))?.Value.Trim() ?? v;
            return v;
        }

        public string GetString(int id) => Unescape(Resolve(Require(id).Value.Trim(), "String"));
        public string GetText(int id) => GetString(id);
        public string[] GetStringArray(int id) => Require(id).Elements("item").Select(i => Unescape(Resolve(i.Value.Trim(), "String"))).ToArray();
        public int[] GetIntArray(int id) => Require(id).Elements("item").Select(i => int.Parse(Resolve(i.Value.Trim(), "Integer"), CultureInfo.InvariantCulture)).ToArray();
        public float GetDimension(int id) => ParseDimension(Resolve(Require(id).Value.Trim(), "Dimension"));
        public int GetDimensionPixelSize(int id) => (int)Math.Round(GetDimension(id));
        public Color GetColor(int id) => new Color(ParseColor(Resolve(Require(id).Value.Trim(), "Color")));
        /// <summary>
        /// The theme argument is ignored in this stub.
        /// </summary>
        public Color GetColor(int id, Theme theme) => GetColor(id);

        /// <summary>A drawable that carries its resource (a colour resource gives a ColorDrawable, an image a BitmapDrawable).</summary>
        public Drawable GetDrawable(int id)
        {
            var (kind, name) = ResourceTable.NameOf(id);
            if (kind == "Color") return new ColorDrawable(GetColor(id)) { ResourceName = name };
            if (kind == null) throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            using (var file = ResourceTable.Open(id))
                if (file != null && file.ReadByte() != '<') return new BitmapDrawable(this, new Bitmap(1, 1)) { ResourceName = name };
            return new Drawable { ResourceName = name };
        }
        public Drawable GetDrawable(int id, Theme theme) => GetDrawable(id);

        /// <summary>The raw file's bytes; a raw resource without a file gives an empty stream.</summary>
        public Stream OpenRawResource(int id)
        {
            // A missing id also gives an empty stream here, whereas Android throws
            // Resources.NotFoundException.
            var ms = new MemoryStream();
            using (var s = ResourceTable.Open(id)) s?.CopyTo(ms);
            ms.Position = 0;
            return ms;
        }
        public AssetFileDescriptor OpenRawResourceFd(int id) => new AssetFileDescriptor(OpenRawResource(id)) { Name = ResourceTable.NameOf(id).name };

        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();
        public Configuration Configuration { get; } = new Configuration();

        internal static float ParseDimension(string v)
        {
            v = v.Trim();
            int i = 0;
            while (i < v.Length && (char.IsDigit(v[i]) || v[i] == '.' || v[i] == '-')) i++;
            float n = float.Parse(v.Substring(0, i), CultureInfo.InvariantCulture);
            var unit = v.Substring(i);
            var m = Instance.DisplayMetrics;
            return unit switch { "dp" or "dip" => n * m.Density, "sp" => n * m.ScaledDensity, "pt" => n * m.Xdpi / 72f, _ => n };
        }

        internal static int ParseColor(string v)
        {
            v = v.Trim().TrimStart('#');
            if (v.Length == 3 || v.Length == 4) v = string.Concat(v.Select(c => new string(c, 2)));
            uint x = uint.Parse(v, NumberStyles.HexNumber);
            return (int)(v.Length == 6 ? 0xff000000 | x : x);
        }
    }

    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale => Java.Util.Locale.Default;
    }

    /// <summary>Styled attributes: the attrs of a styleable read from the view's XML attributes.</summary>
    public class TypedArray : Java.Lang.Object
    {
        readonly string[] _names, _values;

        internal TypedArray(IAttributeSet set, int[] attrs)
        {
            var xml = set as XmlAttributeSet;
            _names = attrs.Select(id => ResourceTable.NameOf(id).name).ToArray();
            _values = _names.Select(n => xml?.Get(n)).ToArray();
        }

        string Raw(int index) => index >= 0 && index < _values.Length ? _values[index] : null;
        string Value(int index)
        {
            var v = Raw(index);
            if (v == null || !v.StartsWith("@")) return v;
            var e = ResourceTable.Value(ResourceTable.IdOfRef(v));
            return e != null && !e.HasElements ? e.Value.Trim() : v;
        }

        /// <summary>An enum or flag attribute's value names are looked up in the attr's declaration.</summary>
        int? EnumValue(int index, string v)
        {
            var decl = ResourceTable.Value("Attribute", AttrName(index));
            var names = v.Split('|').Select(x => decl?.Elements().FirstOrDefault(e => (string)e.Attribute("name") == x.Trim())).ToList();
            if (names.Any(n => n == null)) return null;
            return names.Aggregate(0, (acc, n) => acc | ParseInt((string)n.Attribute("value")));
        }

        string AttrName(int index) => _names[index];

        static int ParseInt(string v) => v.StartsWith("0x") ? int.Parse(v.Substring(2), NumberStyles.HexNumber) : int.Parse(v, CultureInfo.InvariantCulture);

        public bool HasValue(int index) => Raw(index) != null;
        public string GetString(int index) { var v = Value(index); return v == null ? null : Resources.Unescape(v); }
        public bool GetBoolean(int index, bool defValue) => bool.TryParse(Value(index), out var b) ? b : defValue;
        public int GetInt(int index, int defValue)
        {
            var v = Value(index);
            if (v == null) return defValue;
            if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n)) return n;
            return EnumValue(index, v) ?? defValue;
        }
        public int GetInteger(int index, int defValue) => GetInt(index, defValue);
        public float GetFloat(int index, float defValue) => float.TryParse(Value(index), NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : defValue;
        public float GetDimension(int index, float defValue) => Value(index) is string v && !v.StartsWith("@") ? Resources.ParseDimension(v) : defValue;
        public int GetResourceId(int index, int defValue) { var id = ResourceTable.IdOfRef(Raw(index)); return id == 0 ? defValue : id; }
        public Drawable GetDrawable(int index) => Raw(index) is string v && ResourceTable.IdOfRef(v) is int id && id != 0 ? Resources.Instance.GetDrawable(id) : null;
        /// <summary>
        /// Does nothing here; Android returns the array to a pool, and the array must not be used
        /// after that.
        /// </summary>
        public void Recycle() { }
    }

    public class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();

        /// <summary>An asset embedded as assets/PATH, the app's first.</summary>
        public Stream Open(string fileName)
        {
            foreach (var a in Host.Assemblies())
            {
                var s = a.GetManifestResourceStream("assets/" + fileName);
                if (s != null) return s;
            }
            throw new Java.IO.FileNotFoundException(fileName);
        }
    }

    public class AssetFileDescriptor : Java.Lang.Object
    {
        internal AssetFileDescriptor(Stream s) { Stream = s; Length = s.Length; }
        internal readonly Stream Stream;
        /// <summary>The raw resource's name, for what a player records.</summary>
        internal string Name;
        public Java.IO.FileDescriptor FileDescriptor => new Java.IO.FileDescriptor(Stream) { Name = Name };
        /// <summary>
        /// Always 0 here, because the descriptor wraps a stream of the raw file alone and not an
        /// offset into a package file.
        /// </summary>
        public long StartOffset => 0;
        public long Length { get; }
        public void Close() => Stream.Dispose();
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
    }

    /// <summary>The attributes of one element of a layout file, by local name (android:, app: or none).</summary>
    public sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        internal readonly XElement Element;
        readonly List<XAttribute> _attrs;
        internal XmlAttributeSet(XElement element) { Element = element; _attrs = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList(); }
        public int AttributeCount => _attrs.Count;
        public string GetAttributeName(int index) => _attrs[index].Name.LocalName;
        public string GetAttributeValue(int index) => _attrs[index].Value;
        internal string Get(string localName) => localName == null ? null : _attrs.FirstOrDefault(a => a.Name.LocalName == localName)?.Value;
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3 }
    public enum DisplayMetricsDensity { Medium = 160, High = 240, Xhigh = 320 }

    /// <summary>The transmitter's screen: 1920x1200 landscape at xhdpi.</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// These values are fixed defaults in this stub; Android reads them from the device's
        /// display.
        /// </summary>
        public float Density { get; set; } = 2f;
        public float ScaledDensity { get; set; } = 2f;
        public DisplayMetricsDensity DensityDpi { get; set; } = DisplayMetricsDensity.Xhigh;
        public float Xdpi { get; set; } = 320f;
        public int WidthPixels { get; set; } = 1920;
        public int HeightPixels { get; set; } = 1200;
    }

    public class TypedValue : Java.Lang.Object
    {
        public int ResourceId { get; set; }
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) =>
            unit switch { ComplexUnitType.Dip => value * metrics.Density, ComplexUnitType.Sp => value * metrics.ScaledDensity, ComplexUnitType.Pt => value * metrics.Xdpi / 72f, _ => value };
    }

    /// <summary>Log lines go to the host's record.</summary>
    public static class Log
    {
        /// <summary>
        /// Always returns 0 here, whereas Android returns the number of bytes written.
        /// </summary>
        public static int Debug(string tag, string msg) { Host.Record("log D " + tag + ": " + msg); return 0; }
        public static int Info(string tag, string msg) { Host.Record("log I " + tag + ": " + msg); return 0; }
        public static int Error(string tag, string msg) { Host.Record("log E " + tag + ": " + msg); return 0; }
        public static int Error(string tag, string msg, Java.Lang.Throwable tr) { Host.Record("log E " + tag + ": " + msg + " " + tr); return 0; }
        public static int Error(string tag, string msg, System.Exception tr) { Host.Record("log E " + tag + ": " + msg + " " + tr); return 0; }
    }

    public static class Patterns
    {
        public static readonly Java.Util.Regex.Pattern EmailAddress = new Java.Util.Regex.Pattern(
            @"[a-zA-Z0-9\+\._\%\-\+]{1,256}\@[a-zA-Z0-9][a-zA-Z0-9\-]{0,64}(\.[a-zA-Z0-9][a-zA-Z0-9\-]{0,25})+");
    }

    public class Size : Java.Lang.Object
    {
        public Size(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
    }
}

namespace Java.Util.Regex
{
    public class Pattern : Java.Lang.Object
    {
        readonly System.Text.RegularExpressions.Regex _r;
        /// <summary>
        /// The expression is anchored at both ends, so only whole-input Matches is offered;
        /// Android's Matcher also supports Find and groups.
        /// </summary>
        internal Pattern(string regex) { _r = new System.Text.RegularExpressions.Regex("^(?:" + regex + ")$"); }
        public Matcher Matcher(string input) => new Matcher(_r.IsMatch(input ?? ""));
    }

    public class Matcher : Java.Lang.Object
    {
        readonly bool _matches;
        internal Matcher(bool matches) { _matches = matches; }
        public bool Matches() => _matches;
    }
}

namespace Java.IO
{
    public class FileNotFoundException : IOException { public FileNotFoundException(string m) : base(m) { } }

    public class FileDescriptor : Java.Lang.Object
    {
        internal readonly System.IO.Stream Stream;
        internal string Name;
        internal FileDescriptor(System.IO.Stream s) { Stream = s; }
    }
}
