// Stand-in of the host (IDE core) type MessageCategoryEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Messages
{
    /// <summary>The messages of a category were cleared.</summary>
    public delegate void MessageCategoryEventHandler(IMessageCategory category);
}
