// Stand-in of the host (IDE core) type CFCPin (the CFC object plug-in's): a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A pin of a CFC element.</summary>
    public abstract class CFCPin : CFCItem, ICFCPin
    {
        [DefaultSerialization("SetReset")]
        SetReset _setReset;

        public abstract bool HasSetReset { get; }

        public SetReset SetReset
        {
            get { return _setReset; }
            set { _setReset = value; }
        }
    }
}
