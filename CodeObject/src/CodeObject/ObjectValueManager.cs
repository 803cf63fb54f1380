// Missing vendor code (CodeObject), written for this build: a named store of one text value per project object, with
// tags to find the objects again; only the members part 213 uses. Not the vendor's own library.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CodeObject
{
    /// <summary>One text value per object (project handle and object guid), with tags; held while the program runs.</summary>
    public class ObjectValueManager
    {
        private readonly Dictionary<ObjectRef, Entry> _entries = new Dictionary<ObjectRef, Entry>();

        public ObjectValueManager(string name)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        /// <summary>The name of the store (what its values are for).</summary>
        public string Name { get; }

        /// <summary>Sets the value of the object (a value set before is replaced, and its tags with it).</summary>
        public void AddObject(int projectHandle, Guid objectGuid, string value, params string[] tags)
        {
            _entries[new ObjectRef(projectHandle, objectGuid)] = new Entry(value, tags ?? new string[0]);
        }

        /// <summary>The value of the object; false when none was set.</summary>
        public bool TryGetValue(int projectHandle, Guid objectGuid, out string value)
        {
            if (_entries.TryGetValue(new ObjectRef(projectHandle, objectGuid), out Entry entry))
            {
                value = entry.Value;
                return true;
            }
            value = null;
            return false;
        }

        /// <summary>The objects of the project that still exist and carry the tag.</summary>
        public IEnumerable<ObjectRef> GetObjectRefs(int projectHandle, string tag)
        {
            return _entries
                .Where(p => p.Key.ProjectHandle == projectHandle && p.Value.Tags.Contains(tag) && p.Key.Exists())
                .Select(p => p.Key)
                .ToList();
        }

        private sealed class Entry
        {
            public Entry(string value, string[] tags)
            {
                Value = value;
                Tags = tags;
            }

            public string Value { get; }

            public string[] Tags { get; }
        }
    }
}
