// Stand-in of the host (IDE core) type CFCInputPin (the CFC object plug-in's): a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>An input pin of a CFC element.</summary>
    [TypeGuid("{5D2C8F41-A736-4B09-9E15-C7B04D3A8F62}")]
    public class CFCInputPin : CFCPin
    {
        public override bool HasSetReset
        {
            get { return false; }
        }
    }
}
