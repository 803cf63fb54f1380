// Stand-in of the host (IDE core) type IFdtAdditionalControl: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>An additional control on the DTM page of a connector.</summary>
    public interface IFdtAdditionalControl
    {
        Control GetControl();
    }
}
