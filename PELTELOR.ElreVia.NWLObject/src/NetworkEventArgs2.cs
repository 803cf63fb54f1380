// Written for this build: the network object plug-in's own NetworkEventArgs2 (not shipped), with only the members its callers use.
using System;

namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>A network of a network list was added, replaced or removed.</summary>
    public class NetworkEventArgs2 : EventArgs
    {
        public NetworkEventArgs2(INetwork network, long nNetworkId, int nIndex, NetworkOperation operation)
        {
            Network = network;
            NetworkId = nNetworkId;
            Index = nIndex;
            Operation = operation;
        }

        public INetwork Network { get; }

        public long NetworkId { get; }

        public int Index { get; }

        public NetworkOperation Operation { get; }
    }
}
