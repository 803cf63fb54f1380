// Stand-in of the host (IDE core) type FrameLengthyOperations: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia
{
    /// <summary>
    /// StartLengthyOperation as parts (161) call it on the frame (an extension member, since IFrame has implementers in the
    /// repository without it; in the root namespace, so that every caller below it sees it): the engine's lengthy operation.
    /// </summary>
    public static class FrameLengthyOperations
    {
        extension(IFrame frame)
        {
            public IProgressCallback StartLengthyOperation()
            {
                return SystemInstances.Engine.StartLengthyOperation();
            }
        }
    }
}
