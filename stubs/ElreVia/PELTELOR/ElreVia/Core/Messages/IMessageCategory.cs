// Stand-in of the host (IDE core) type IMessageCategory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Messages
{
    /// <summary>A category of the message store (a page of the message view).</summary>
    public interface IMessageCategory
    {
        string Text { get; }

        System.Drawing.Icon Icon { get; }
    }
}
