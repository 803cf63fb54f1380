/*
 * Supplies small collections and a log used while dumping. DuplicateFreeQueue hands out each entry
 * at most once, in the order entries were first added. SpecialMap indexes the same values both by
 * a key and by their unique Id, and builds a sorted list lazily. Log keeps formatted messages and
 * forwards each one to an optional callback.
 */
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Diagnostics;
using System.Linq;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.ScriptEngine.DocuDumper
{
    class DuplicateFreeQueue<T>
    {
        /// <summary>
        /// Entries stay in this set after they are dequeued, so a processed entry that is added
        /// again is not queued a second time.
        /// </summary>
        private readonly HashSet<T> _knownEntries = new HashSet<T>();
        private readonly Queue<T> _unprocessedEntries = new Queue<T>();

        // ReSharper disable once MemberCanBePrivate.Global
        internal void Add(T entry)
        {
            // Example: adding A, B, A, then dequeuing A and adding A again leaves only B queued.
            if (_knownEntries.Contains(entry)) return;
            _knownEntries.Add(entry);
            _unprocessedEntries.Enqueue(entry);
        }

        // ReSharper disable once MemberCanBePrivate.Global
        internal bool HasEntries => _unprocessedEntries.Count > 0;
        internal int RemainingEntries => _unprocessedEntries.Count;

        // ReSharper disable once MemberCanBePrivate.Global
        internal T GetNextEntry() => _unprocessedEntries.Dequeue();

        // ReSharper disable once MemberCanBePrivate.Global
        internal T PeekNextEntry() => _unprocessedEntries.Peek();

        // ReSharper disable once UnusedMember.Global
        public bool Knows(T entry) => _knownEntries.Contains(entry);

        // ReSharper disable once MemberCanBePrivate.Global
        public void AddRange(IEnumerable<T> additionalEntries)
        {
            foreach (var entry in additionalEntries)
            {
                Add(entry);
            }
        }
    }

    /// <summary>
    /// Helper class that maps the same values with different keys and assures the keys do not exist multiple times
    /// </summary>
    class SpecialMap<TKey, TValue> where TValue : class, IComparable<TValue>, IHaveUniqueId
    {
        /// <summary>
        /// Cached by the first read of Sorted; it stays null until then.
        /// </summary>
        private List<TValue> _sorted;

        /// <summary>
        /// Every added value must pass this predicate; the default predicate accepts all values.
        /// </summary>
        private readonly Predicate<TValue> _valuePermitted;

        private readonly Dictionary<TKey, TValue> _byKey = new Dictionary<TKey, TValue>();
        private readonly Dictionary<string, TValue> _byId = new Dictionary<string, TValue>();

        internal SpecialMap(Predicate<TValue> valuePermitted = null)
        {
            _valuePermitted = valuePermitted ?? (v => true);
        }

        public void Add(TKey key, TValue value)
        {
            // All checks run before either dictionary changes, so a failed Add leaves both indexes
            // as they were.
            if (key == null) throw new ArgumentNullException(nameof(key));
            if (value == null) throw new ArgumentNullException(nameof(value));

            if (string.IsNullOrWhiteSpace(value.Id)) throw new ArgumentOutOfRangeException(nameof(value), "Id is null");
            // DuplicateKeyException comes from System.Data.Linq and is raised for a repeated key
            // or a repeated value Id.
            if (_byKey.ContainsKey(key)) throw new DuplicateKeyException(key);
            if (_byId.ContainsKey(value.Id)) throw new DuplicateKeyException(value.Id);
            if (!_valuePermitted(value)) throw new ArgumentOutOfRangeException(nameof(value), "value not permitted");

            Trace.Assert(_byKey.Count == _byId.Count);
            // Every Add must come before the first read of Sorted, because the cached list would
            // not include values added later.
            Trace.Assert(_sorted == null);

            _byKey.Add(key, value);
            _byId.Add(value.Id, value);

            Trace.Assert(_byKey.Count == _byId.Count);
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown key; use TryGetValue to test whether a key is
        /// present.
        /// </summary>
        public TValue this[TKey key] => _byKey[key];
        public bool Contains(TKey key) => _byKey.ContainsKey(key);
        public bool TryGetValue(TKey key, out TValue value) => _byKey.TryGetValue(key, out value);

        /// <summary>
        /// These overloads look up by value Id. When TKey is string, a call with a string argument
        /// binds to these Id overloads, because C# prefers the non-generic parameter.
        /// </summary>
        public bool Contains(string id) => _byId.ContainsKey(id);
        public bool TryGetValue(string id, out TValue value) => _byId.TryGetValue(id, out value);

        public IList<TValue> Sorted
        {
            get
            {
                Trace.Assert(_byKey.Count == _byId.Count);
                if (_sorted == null)
                {
                    // Sorting uses TValue's CompareTo, so the order depends on the value type; for
                    // TypeInfoImpl it is ordinal by Id.
                    _sorted = new List<TValue>(_byKey.Values);
                    _sorted.Sort();
                }
                Trace.Assert(_sorted.Count == _byKey.Count);
                return _sorted;
            }
        }
    }

    /// <summary>
    /// Collects messages as "Severity: text" strings in arrival order and enumerates them; the
    /// callback receives the severity and the message separately.
    /// </summary>
    public class Log : IEnumerable<string>
    {
        private LogCallback _logCallback;

        private readonly List<string> _list = new List<string>();

        internal Log(LogCallback logCallback)
        {
            _logCallback = logCallback;
        }

        internal void AddRaw(Severity severity, string message)
        {
            // The stored text is prefixed with the severity name, for example "Warning: Ignoring
            // ...", while the callback receives only the message.
            _list.Add($"{severity}: {message}");
            _logCallback?.Invoke(severity, message);
        }

        internal int Count => _list.Count;
        internal void Warning(string msg) => AddRaw(Severity.Warning, msg);

        /// <summary>
        /// Goes through string.Format, so literal braces in the format must be doubled, and a
        /// placeholder with no matching argument throws FormatException.
        /// </summary>
        internal void Warning(string format, params object[] args) => AddRaw(Severity.Warning, string.Format(format, args));

        internal void Info(string msg) => AddRaw(Severity.Information, msg);

        internal void Info(string format, params object[] args) => AddRaw(Severity.Information, string.Format(format, args));

        public IEnumerator<string> GetEnumerator() => _list.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _list.GetEnumerator();
    }
}
