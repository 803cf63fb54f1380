// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System.Windows.Forms;

namespace OEMFDTContainer.Runtime.ActiveX
{
    /// <summary>Hosts a DTM's ActiveX user interface (by its class id) in a Windows Forms window (Windows only).</summary>
    public class ActiveXHost : AxHost
    {
        public ActiveXHost(string clsid)
            : base(clsid)
        {
        }
    }
}
