/*
 * Maps attribute names to a setter and getter pair for objects of type T and remembers the order
 * in which the names were added. Because it has a public Add and implements IEnumerable, it can be
 * filled with collection-initializer syntax.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TestTableObject
{
    class AttributeDictionary<T> : IEnumerable
    {
        public void Add(string name, Action<T, string> setter, Func<T, string> getter)
        {
            // A duplicate name makes Dictionary.Add throw before the name reaches _orderedNames,
            // so the two collections stay in step.
            _dict.Add(name, Tuple.Create(setter, getter));
            _orderedNames.Add(name);
        }
        internal bool TryGetValue(string name, out Action<T, string> setter)
        {
            Tuple<Action<T, string>, Func<T, string>> pair;
            if (_dict.TryGetValue(name, out pair))
            {
                setter = pair.Item1;
                return true;
            }
            setter = null;
            return false;
        }

        internal Func<T, string> GetGetter(string name)
        {
            // Unlike TryGetValue, an unknown name throws KeyNotFoundException here.
            return _dict[name].Item2;
        }

        readonly Dictionary<string, Tuple<Action<T, string>, Func<T, string>>> _dict = new Dictionary<string, Tuple<Action<T, string>, Func<T, string>>>();
        readonly List<string> _orderedNames = new List<string>();

        internal IEnumerable<string> OrderedKeys => _orderedNames;

        public IEnumerator GetEnumerator()
        {
            // Yields KeyValuePair entries in dictionary order, not the insertion order that
            // OrderedKeys preserves.
            return _dict.GetEnumerator();
        }
    }
}
