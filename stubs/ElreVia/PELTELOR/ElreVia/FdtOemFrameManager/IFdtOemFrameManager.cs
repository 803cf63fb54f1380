// Stand-in of the host (IDE core) type IFdtOemFrameManager: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.FdtOemFrameManager
{
    /// <summary>An OEM's frame manager of the FDT integration (an optional plug-in), told about the DTMs that are opened.</summary>
    public interface IFdtOemFrameManager
    {
        /// <summary>The proxy of a DTM the FDT integration has just opened.</summary>
        void SetDtmProxy(object dtmProxy);
    }
}
