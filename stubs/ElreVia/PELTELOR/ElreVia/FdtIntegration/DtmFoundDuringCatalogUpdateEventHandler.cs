// Stand-in of the host (IDE core) type DtmFoundDuringCatalogUpdateEventHandler: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>Handler of the FDT integration's event of that name.</summary>
    public delegate void DtmFoundDuringCatalogUpdateEventHandler(object sender, FdtFoundDtmArgs e);
}
