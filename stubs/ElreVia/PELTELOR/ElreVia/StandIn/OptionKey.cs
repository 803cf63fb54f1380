// Stand-in of the host (IDE core) type OptionKey: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A key of the stand-in option storage, held in memory. Names are case-insensitive.</summary>
    internal class OptionKey : IOptionKey
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, OptionKey> _subKeys = new Dictionary<string, OptionKey>(StringComparer.OrdinalIgnoreCase);
        readonly Action<string, OptionKey, string> _changed;

        /// <summary>
        /// A key that tells <paramref name="changed"/> (may be null) each change in it or below it: the event
        /// ("OptionChanged": a value set, "OptionCreated": a sub key created, "OptionDeleted": a sub key or a value
        /// deleted), the key (the sub key created or deleted) and the value's name (null for a sub key).
        /// </summary>
        internal OptionKey(Action<string, OptionKey, string> changed = null)
        {
            _changed = changed;
        }

        public object this[string stValueName]
        {
            get
            {
                lock (_values)
                {
                    object value;
                    return _values.TryGetValue(stValueName, out value) ? value : null;
                }
            }
            set
            {
                lock (_values)
                {
                    _values[stValueName] = value;
                }
                _changed?.Invoke("OptionChanged", this, stValueName);
            }
        }

        /// <summary>The name the key was created under (empty for a root key).</summary>
        public string Name { get; private set; } = string.Empty;

        public bool HasValue(string stValueName, Type type)
        {
            object value = this[stValueName];
            return value != null && (type == null || type.IsInstanceOfType(value));
        }

        public IOptionKey OpenSubKey(string stSubKeyName)
        {
            lock (_subKeys)
            {
                OptionKey key;
                return _subKeys.TryGetValue(stSubKeyName, out key) ? key : null;
            }
        }

        public bool HasSubKey(string stSubKeyName)
        {
            return OpenSubKey(stSubKeyName) != null;
        }

        /// <summary>Removes the value (nothing if there is none).</summary>
        public void DeleteValue(string stValueName)
        {
            bool bRemoved;
            lock (_values)
            {
                bRemoved = _values.Remove(stValueName);
            }
            if (bRemoved)
                _changed?.Invoke("OptionDeleted", this, stValueName);
        }

        /// <summary>Removes the sub key with its values and sub keys (nothing if there is none).</summary>
        public void DeleteSubKey(string stSubKeyName)
        {
            OptionKey key;
            lock (_subKeys)
            {
                if (!_subKeys.TryGetValue(stSubKeyName, out key))
                    return;
                _subKeys.Remove(stSubKeyName);
            }
            _changed?.Invoke("OptionDeleted", key, null);
        }

        /// <summary>Writes the key's values and sub keys (values as the binary archive writes them).</summary>
        internal void WriteTo(System.IO.BinaryWriter writer)
        {
            lock (_values)
            {
                writer.Write(_values.Count);
                foreach (KeyValuePair<string, object> value in _values)
                {
                    writer.Write(value.Key);
                    BinaryArchive.WriteValue(writer, value.Value);
                }
            }
            lock (_subKeys)
            {
                writer.Write(_subKeys.Count);
                foreach (KeyValuePair<string, OptionKey> subKey in _subKeys)
                {
                    writer.Write(subKey.Key);
                    subKey.Value.WriteTo(writer);
                }
            }
        }

        /// <summary>Replaces the key's values and sub keys by those written with <see cref="WriteTo"/>.</summary>
        internal void ReadFrom(System.IO.BinaryReader reader)
        {
            lock (_values)
            {
                _values.Clear();
                for (int i = reader.ReadInt32(); i > 0; i--)
                {
                    string stName = reader.ReadString();
                    _values[stName] = BinaryArchive.ReadValue(reader);
                }
            }
            lock (_subKeys)
            {
                _subKeys.Clear();
                for (int i = reader.ReadInt32(); i > 0; i--)
                {
                    string stName = reader.ReadString();
                    var key = new OptionKey(_changed) { Name = stName };
                    key.ReadFrom(reader);
                    _subKeys.Add(stName, key);
                }
            }
        }

        ISubKey IRootKey.CreateSubKey(string stSubKeyName)
        {
            return CreateSubKey(stSubKeyName);
        }

        public IOptionKey CreateSubKey(string stSubKeyName)
        {
            OptionKey key;
            lock (_subKeys)
            {
                if (_subKeys.TryGetValue(stSubKeyName, out key))
                    return key;
                key = new OptionKey(_changed) { Name = stSubKeyName };
                _subKeys.Add(stSubKeyName, key);
            }
            _changed?.Invoke("OptionCreated", key, null);
            return key;
        }
    }
}
