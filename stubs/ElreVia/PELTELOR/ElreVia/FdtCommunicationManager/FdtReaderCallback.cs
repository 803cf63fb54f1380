// Stand-in of the host (IDE core) type FdtReaderCallback: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>Reads the reply data of a service; true when the service is finished.</summary>
    public delegate bool FdtReaderCallback(IServiceTagReader reader, IFdtService service);
}
