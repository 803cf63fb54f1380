// Stand-in of the host (IDE core) type LicenseNotFoundException: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>Thrown when no licence container holds the licence asked for.</summary>
    public class LicenseNotFoundException : Exception
    {
        public LicenseNotFoundException(string stMessage) : base(stMessage)
        {
        }
    }
}
