/*
 * Keeps one static map, shared by all callers, from a long id to the set of connections registered
 * under that id. AddConnection creates an id's set on first use, and RemoveConnection drops the id
 * once its set is empty. GetConnection and Count read the map, and Clear empties it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.CFCEditor
{
    public static class PinConnectionStorage
    {
        /// <summary>
        /// Duplicates are matched by connection Id, not by object equality, so adding a connection
        /// with Id 7 twice under one nId keeps a single entry.
        /// </summary>
        public static void AddConnection(long nId, ICFCConnection connection)
        {
            LHashSet<ICFCConnection> hashSet;
            if (_innerDictionary.TryGetValue(nId, out hashSet))
            {
                if (!hashSet.Where(p => p.Id == connection.Id).Any())
                {
                    hashSet.Add(connection);
                    _innerDictionary[nId] = hashSet;
                }
            }
            else
            {
                hashSet = new LHashSet<ICFCConnection> { connection };
                _innerDictionary[nId] = hashSet;
            }
        }

        /// <summary>
        /// An unknown nId or Id changes nothing.
        /// </summary>
        public static void RemoveConnection(long nId, ICFCConnection connection)
        {
            LHashSet<ICFCConnection> hashSet;
            if (_innerDictionary.TryGetValue(nId, out hashSet))
            {
                if (hashSet.Where(p=>p.Id == connection.Id).Any())
                {
                    hashSet.RemoveWhere(p=>p.Id == connection.Id);
                }
                if (hashSet.Count == 0)
                {
                    _innerDictionary.Remove(nId);
                }
            }

        }

        /// <summary>
        /// Gives null, not an empty sequence, when nId has no entry, so callers must check for
        /// null.
        /// </summary>
        public static IEnumerable<ICFCConnection> GetConnection(long nId)
        {
            if (_innerDictionary.ContainsKey(nId))
            {
                return _innerDictionary[nId];
            }
            return null;
        }

        /// <summary>
        /// Counts distinct nId keys, not the total number of connections.
        /// </summary>
        public static int Count
        {
            get
            {
                return _innerDictionary.Count;
            }
        }
        public static void Clear()
        {
            _innerDictionary.Clear();
        }

        private static LDictionary<long, LHashSet<ICFCConnection>> _innerDictionary = new LDictionary<long, LHashSet<ICFCConnection>>();
    }
}
