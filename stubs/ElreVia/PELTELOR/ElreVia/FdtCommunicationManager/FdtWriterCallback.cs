// Stand-in of the host (IDE core) type FdtWriterCallback: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>Writes the data of a service into its request.</summary>
    public delegate void FdtWriterCallback(IDataNodeWriter writer, IFdtService service);
}
