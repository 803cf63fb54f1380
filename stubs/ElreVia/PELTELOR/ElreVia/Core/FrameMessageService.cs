// Stand-in of the host (IDE core): the message service of the main window (the engine's), as an extension so that the
// implementers of IFrame need no new member; used by 050.
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.Core
{
    public static class FrameMessageService
    {
        extension(IFrame frame)
        {
            /// <summary>The service the window shows its messages with: the engine's.</summary>
            public IMessageService MessageService
            {
                get { return SystemInstances.Engine.MessageService; }
            }
        }
    }
}
