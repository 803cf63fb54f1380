// Stand-in of the host (IDE core) type IWinFormWrapperProxy : a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>Injected for InjectFrameForm: gives the main window, or null while there is none.</summary>
    public interface IWinFormWrapperProxy
    {
        IWinFormWrapper FrameForm { get; }
    }
}
