// Stands in for the Java.Lang boxes (Object, String, Boolean, Integer) and Java.Util.HashMap, printing as Java does.
using System.Collections.Generic;

namespace Java.Lang
{
    public class Object { }

    public sealed class String : Object
    {
        readonly string value;
        public String(string value) { this.value = value; }
        public override string ToString() => value;
        public override bool Equals(object obj) => obj is String s && s.value == value;
        public override int GetHashCode() => value?.GetHashCode() ?? 0;
    }

    public sealed class Boolean : Object
    {
        readonly bool value;
        public Boolean(bool value) { this.value = value; }
        public override string ToString() => value ? "true" : "false";
    }

    public sealed class Integer : Object
    {
        readonly int value;
        public Integer(int value) { this.value = value; }
        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}

namespace Java.Util
{
    public class HashMap : Java.Lang.Object
    {
        public Dictionary<Java.Lang.Object, Java.Lang.Object> Entries { get; } = new Dictionary<Java.Lang.Object, Java.Lang.Object>();

        /// <summary>
        /// A null key throws ArgumentNullException here, since Dictionary rejects null keys, while
        /// Java's HashMap accepts one.
        /// </summary>
        public Java.Lang.Object Put(Java.Lang.Object key, Java.Lang.Object value)
        {
            Entries.TryGetValue(key, out var old);
            Entries[key] = value;
            return old;
        }
    }
}
