// Stand-in of the host (IDE core) message view factory: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>Makes the message view (under the guid the parts open and find it by); the frame opens one as the main window's message list.</summary>
    [TypeGuid("{0EABD42C-7E07-400b-A13F-644ED86551BC}")]
    public class MessageViewFactory : IViewFactory
    {
        public IView Create()
        {
            return new MessageView();
        }
    }
}
