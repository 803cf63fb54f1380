// Stand-in of the host (IDE core) type FdtAdditionalControlIsModifed: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>Raised when the user changed a value of an additional control.</summary>
    public delegate void FdtAdditionalControlIsModifed(object sender, EventArgs e);
}
