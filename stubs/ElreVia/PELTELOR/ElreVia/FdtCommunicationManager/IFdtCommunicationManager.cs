// Stand-in of the host (IDE core) type IFdtCommunicationManager: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    /// <summary>The FDT communication manager (it also offers the channels, as OEMFDTContainer.Runtime.Callbacks.IEnvironmentCommChannels).</summary>
    public interface IFdtCommunicationManager
    {
    }
}
