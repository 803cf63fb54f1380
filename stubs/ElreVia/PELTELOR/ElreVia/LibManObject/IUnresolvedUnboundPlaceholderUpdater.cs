// Stand-in of the host (IDE core) type IUnresolvedUnboundPlaceholderUpdater: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Offers to update or resolve an unresolved placeholder from the message that reports it.</summary>
    public interface IUnresolvedUnboundPlaceholderUpdater
    {
        /// <summary>The handler a message about an unresolved placeholder opens its details with.</summary>
        MessageDetailsHandler DetailsHandler { get; }
    }
}
