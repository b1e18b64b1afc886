// Stands in for Firebase's realtime database: one in-memory tree shared by the process, references to its paths,
// set/update/push, value and child listeners, and snapshots that read back as the Java types Android gives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Runtime;
using Java.Util;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        public static FirebaseDatabase Instance { get; } = new FirebaseDatabase();

        internal readonly object Gate = new object();
        // A node is a leaf (Java.Lang.Object) or a map of child keys to nodes; an empty map is no node at all.
        internal SortedDictionary<string, object> Tree = new SortedDictionary<string, object>(KeyOrder.Instance);
        readonly List<Registration> registrations = new List<Registration>();
        long lastKeyTicks;

        public DatabaseReference Reference => new DatabaseReference(this, new string[0]);

        public DatabaseReference GetReference(string path) => Reference.Child(path ?? "");

        /// <summary>Push ids grow with time, so children added by Push read back in the order they were added.</summary>
        internal string NewKey()
        {
            lock (Gate)
            {
                lastKeyTicks = Math.Max(DateTime.UtcNow.Ticks, lastKeyTicks + 1);
                return "-" + lastKeyTicks.ToString("x16");
            }
        }

        internal object NodeAt(string[] path)
        {
            object node = Tree;
            foreach (var key in path)
            {
                if (!(node is SortedDictionary<string, object> map) || !map.TryGetValue(key, out node))
                    return null;
            }
            return node;
        }

        /// <summary>Writes every (path, value) pair, then tells each listener what changed under its path.</summary>
        internal Task Write(IEnumerable<KeyValuePair<string[], object>> writes)
        {
            List<Action> fire;
            lock (Gate)
            {
                foreach (var w in writes)
                    Tree = (SortedDictionary<string, object>)Put(Tree, w.Key, 0, Import(w.Value)) ?? new SortedDictionary<string, object>(KeyOrder.Instance);
                fire = registrations.SelectMany(r => r.Changes(this)).ToList();
            }
            fire.ForEach(f => f());
            return Task.CompletedTask;
        }

        static object Put(object node, string[] path, int i, object value)
        {
            if (i == path.Length)
                return value;
            var map = node as SortedDictionary<string, object>;
            map = map == null ? new SortedDictionary<string, object>(KeyOrder.Instance) : new SortedDictionary<string, object>(map, KeyOrder.Instance);
            map.TryGetValue(path[i], out var child);
            child = Put(child, path, i + 1, value);
            if (child == null) map.Remove(path[i]); else map[path[i]] = child;
            return map.Count == 0 ? null : map;
        }

        /// <summary>Java maps become child nodes; null removes.</summary>
        static object Import(object value)
        {
            IEnumerable<KeyValuePair<string, object>> entries = null;
            if (value is HashMap hashMap)
                entries = hashMap.Entries.Select(e => new KeyValuePair<string, object>(e.Key?.ToString(), e.Value));
            else if (value is JavaDictionary dictionary)
                entries = dictionary.Keys.Select(k => new KeyValuePair<string, object>(k?.ToString(), dictionary[k]));
            else if (value is IDictionary<string, Java.Lang.Object> map)
                entries = map.Select(e => new KeyValuePair<string, object>(e.Key, e.Value));
            if (entries == null)
                return value;
            var node = new SortedDictionary<string, object>(KeyOrder.Instance);
            foreach (var e in entries)
            {
                var child = Import(e.Value);
                if (child != null) node[e.Key] = child;
            }
            return node.Count == 0 ? null : node;
        }

        internal void Add(Registration r, bool keep)
        {
            List<Action> fire;
            lock (Gate)
            {
                fire = r.Changes(this).ToList();
                if (keep) registrations.Add(r);
            }
            fire.ForEach(f => f());
        }

        internal void Remove(string[] path, object listener)
        {
            lock (Gate)
                registrations.RemoveAll(r => r.Listener == listener && r.Path.SequenceEqual(path));
        }

        /// <summary>Text that is equal exactly when two nodes hold the same data.</summary>
        internal static string Canon(object node) =>
            node is SortedDictionary<string, object> map
                ? "{" + string.Join(",", map.Select(e => e.Key.Length + ":" + e.Key + "=" + Canon(e.Value))) + "}"
                : node == null ? "" : node.GetType().Name + ":" + node;
    }

    /// <summary>Firebase's child order: keys that are 32-bit integers first, by value, then the others as text.</summary>
    class KeyOrder : IComparer<string>
    {
        public static readonly KeyOrder Instance = new KeyOrder();

        public int Compare(string a, string b)
        {
            bool ia = int.TryParse(a, out int na), ib = int.TryParse(b, out int nb);
            if (ia && ib) return na.CompareTo(nb);
            if (ia != ib) return ia ? -1 : 1;
            return string.CompareOrdinal(a, b);
        }
    }

    /// <summary>A listener on a path, with the data it last saw there.</summary>
    class Registration
    {
        public string[] Path;
        public object Listener;
        object seen;
        bool started;

        public IEnumerable<Action> Changes(FirebaseDatabase db)
        {
            var now = db.NodeAt(Path);
            var before = seen;
            bool first = !started;
            started = true;
            seen = now;
            string key = Path.Length == 0 ? null : Path[Path.Length - 1];
            if (Listener is IValueEventListener value)
            {
                if (first || FirebaseDatabase.Canon(before) != FirebaseDatabase.Canon(now))
                {
                    var snapshot = new DataSnapshot(key, now);
                    yield return () => value.OnDataChange(snapshot);
                }
                yield break;
            }
            var child = (IChildEventListener)Listener;
            var old = before as SortedDictionary<string, object> ?? new SortedDictionary<string, object>();
            var current = now as SortedDictionary<string, object> ?? new SortedDictionary<string, object>();
            foreach (var gone in old.Where(e => !current.ContainsKey(e.Key)).ToList())
            {
                var snapshot = new DataSnapshot(gone.Key, gone.Value);
                yield return () => child.OnChildRemoved(snapshot);
            }
            string previous = null;
            foreach (var e in current)
            {
                var snapshot = new DataSnapshot(e.Key, e.Value);
                var previousKey = previous;
                if (!old.TryGetValue(e.Key, out var was))
                    yield return () => child.OnChildAdded(snapshot, previousKey);
                else if (FirebaseDatabase.Canon(was) != FirebaseDatabase.Canon(e.Value))
                    yield return () => child.OnChildChanged(snapshot, previousKey);
                previous = e.Key;
            }
        }
    }

    public class DatabaseReference
    {
        readonly FirebaseDatabase db;
        readonly string[] path;

        internal DatabaseReference(FirebaseDatabase db, string[] path)
        {
            this.db = db;
            this.path = path;
        }

        public string Key => path.Length == 0 ? null : path[path.Length - 1];

        public DatabaseReference Child(string pathString) =>
            new DatabaseReference(db, path.Concat((pathString ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries)).ToArray());

        public DatabaseReference Push() => Child(db.NewKey());

        /// <summary>Replaces the data here; a HashMap or JavaDictionary becomes child nodes, null removes the node.</summary>
        public Task SetValue(Java.Lang.Object value) => db.Write(new[] { new KeyValuePair<string[], object>(path, value) });

        /// <summary>Writes each key (a child path) and leaves the other children as they are.</summary>
        public Task UpdateChildren(IDictionary<string, Java.Lang.Object> children) =>
            db.Write(children.Select(e => new KeyValuePair<string[], object>(Child(e.Key).path, e.Value)).ToList());

        public Task RemoveValue() => SetValue(null);

        /// <summary>Told the data now, and again on each change under this path.</summary>
        public IValueEventListener AddValueEventListener(IValueEventListener listener)
        {
            db.Add(new Registration { Path = path, Listener = listener }, true);
            return listener;
        }

        public void AddListenerForSingleValueEvent(IValueEventListener listener) =>
            db.Add(new Registration { Path = path, Listener = listener }, false);

        /// <summary>Told of each child there now (added), then of each child added, changed or removed.</summary>
        public IChildEventListener AddChildEventListener(IChildEventListener listener)
        {
            db.Add(new Registration { Path = path, Listener = listener }, true);
            return listener;
        }

        public void RemoveEventListener(IValueEventListener listener) => db.Remove(path, listener);

        public void RemoveEventListener(IChildEventListener listener) => db.Remove(path, listener);
    }

    /// <summary>The data at a path when it was read; later writes do not change it.</summary>
    public class DataSnapshot : Java.Lang.Object
    {
        readonly object node;

        internal DataSnapshot(string key, object node)
        {
            Key = key;
            this.node = node;
        }

        public string Key { get; }

        /// <summary>A leaf as it was written (a boolean prints true/false), a map as a JavaDictionary, nothing as null.</summary>
        public Java.Lang.Object Value => Export(node);

        public Java.Lang.Object GetValue(bool useExportFormat) => Value;

        public bool Exists() => node != null;

        public bool HasChild(string path) => Child(path).Exists();

        public DataSnapshot Child(string path)
        {
            var keys = (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            object at = node;
            foreach (var key in keys)
                at = at is SortedDictionary<string, object> map && map.TryGetValue(key, out var child) ? child : null;
            return new DataSnapshot(keys.LastOrDefault() ?? Key, at);
        }

        public IEnumerable<DataSnapshot> Children =>
            (node as SortedDictionary<string, object>)?.Select(e => new DataSnapshot(e.Key, e.Value)) ?? Enumerable.Empty<DataSnapshot>();

        public long ChildrenCount => (node as SortedDictionary<string, object>)?.Count ?? 0;

        static Java.Lang.Object Export(object node)
        {
            if (!(node is SortedDictionary<string, object> map))
                return node as Java.Lang.Object;
            var dictionary = new JavaDictionary();
            foreach (var e in map)
                dictionary[e.Key] = Export(e.Value);
            return dictionary;
        }
    }

    public class DatabaseError : Java.Lang.Object
    {
        public DatabaseError(string message) { Message = message; }
        public string Message { get; }
    }

    public interface IValueEventListener
    {
        void OnDataChange(DataSnapshot snapshot);
        void OnCancelled(DatabaseError error);
    }

    public interface IChildEventListener
    {
        void OnChildAdded(DataSnapshot snapshot, string previousChildName);
        void OnChildChanged(DataSnapshot snapshot, string previousChildName);
        void OnChildMoved(DataSnapshot snapshot, string previousChildName);
        void OnChildRemoved(DataSnapshot snapshot);
        void OnCancelled(DatabaseError error);
    }
}
