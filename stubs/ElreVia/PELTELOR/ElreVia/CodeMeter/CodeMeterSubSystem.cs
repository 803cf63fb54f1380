// Stand-in of the host (IDE core) type CodeMeterSubSystem: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>Access to the licence containers of the computer. The stand-in host has none.</summary>
    public class CodeMeterSubSystem : IDisposable
    {
        public CodeMeterSubSystem(bool bAllowNetwork)
        {
        }

        /// <summary>The connected containers: none in the stand-in host.</summary>
        public IEnumerable<CodeMeterDongleInfo> GetConnectedDongles()
        {
            return new CodeMeterDongleInfo[0];
        }

        public void Dispose()
        {
        }
    }
}
