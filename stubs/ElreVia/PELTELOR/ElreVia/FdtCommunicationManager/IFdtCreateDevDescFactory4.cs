// Stand-in of the host (IDE core) type IFdtCreateDevDescFactory4: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Drawing;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>A factory that names the device types (bus types) it is for and the picture of its bus.</summary>
    public interface IFdtCreateDevDescFactory4 : IFdtCreateDevDescFactory3
    {
        IList<int> SupportedBusTypes { get; }

        Image BusImage { get; }
    }
}
