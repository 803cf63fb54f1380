// Stand-in of the host (IDE core) type FdtFoundDtmArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>A DTM found while the DTM catalogue is updated; a handler may leave it out or give it another label.</summary>
    public class FdtFoundDtmArgs : EventArgs
    {
        public string DtmProgID { get; set; }

        public bool IgnoreDtm { get; set; }

        public string OverrideDisplayLabel { get; set; }
    }
}
