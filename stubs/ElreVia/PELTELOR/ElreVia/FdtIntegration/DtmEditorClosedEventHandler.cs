// Stand-in of the host (IDE core) type DtmEditorClosedEventHandler: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>Handler of the FDT integration's event of that name.</summary>
    public delegate void DtmEditorClosedEventHandler(object sender, FdtEventArgs e);
}
