// Stand-in half of the host's device object plug-in (type ConnectorCollection): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>The connectors of a device.</summary>
    internal class ConnectorCollection : IConnectorCollection
    {
        readonly List<IConnector> _connectors = new List<IConnector>();

        public IConnector this[int nIndex]
        {
            get { return _connectors[nIndex]; }
        }

        public int Count
        {
            get { return _connectors.Count; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return _connectors; }
        }

        public void CopyTo(Array array, int nIndex)
        {
            ((ICollection)_connectors).CopyTo(array, nIndex);
        }

        public IEnumerator GetEnumerator()
        {
            return _connectors.GetEnumerator();
        }

        /// <summary>Adds a connector (a device takes its connectors from its description).</summary>
        /// <summary>Takes every connector out (a device plugged into a slot takes the connectors of its description).</summary>
        internal void Clear()
        {
            _connectors.Clear();
        }

        internal void Add(IConnector connector)
        {
            _connectors.Add(connector);
        }
    }
}
