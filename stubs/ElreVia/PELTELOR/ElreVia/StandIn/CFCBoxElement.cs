// Stand-in of the host (IDE core) type CFCBoxElement (the CFC object plug-in's): a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A box (a call of a function block, function or operator); its pins and texts are added by its maker.</summary>
    [TypeGuid("{2F7E6B13-D849-4A05-97C1-8E3B5D0A6F29}")]
    public class CFCBoxElement : CFCElement
    {
    }
}
