// Stand-in of the host (IDE core) type CFCOutputPin (the CFC object plug-in's): a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>An output pin of a CFC element: it may be marked set or reset.</summary>
    [TypeGuid("{B8E14A27-3F6D-4C92-A0D5-61E9F7C2B348}")]
    public class CFCOutputPin : CFCPin
    {
        public override bool HasSetReset
        {
            get { return true; }
        }
    }
}
