// Stand-in of the host (IDE core) type CFCConnection (the CFC object plug-in's): a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A connection from an output pin to an input pin.</summary>
    [TypeGuid("{7A91D3C6-E254-4F80-8B37-D0F62A5C19E4}")]
    public class CFCConnection : CFCItem, ICFCConnection
    {
        [DefaultSerialization("SourcePin")]
        ICFCPin _sourcePin;

        [DefaultSerialization("DestinationPin")]
        ICFCPin _destinationPin;

        public ICFCPin SourcePin
        {
            get { return _sourcePin; }
            set { _sourcePin = value; }
        }

        public ICFCPin DestinationPin
        {
            get { return _destinationPin; }
            set { _destinationPin = value; }
        }
    }
}
