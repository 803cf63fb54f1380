// Stand-in of the host (IDE core) type IFdtCustomToolStrip: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>A tool bar a plug-in shows above a DTM function's window.</summary>
    public interface IFdtCustomToolStrip
    {
        /// <summary>The tool bar for the function of the device's DTM (the proxy is the DTM's); null for none.</summary>
        ToolStrip GetToolStrip(Guid objectGuid, int nFunctionId, string stApplicationName, object dtmProxy);

        void ReleaseToolStrip();
    }
}
