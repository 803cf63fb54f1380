// Stand-in of the host (IDE core) type IAssociatedMessage: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>A message shown at an object of a navigator, with the category it came from.</summary>
    public interface IAssociatedMessage
    {
        Guid CategoryGuid { get; }

        IMessage Message { get; }
    }
}
