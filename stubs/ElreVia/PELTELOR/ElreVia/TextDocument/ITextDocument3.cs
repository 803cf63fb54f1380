// Stand-in of the host (IDE core) type ITextDocument3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TextDocument
{
    /// <summary>Newer face of a text document. (Members are added as parts need them.)</summary>
    public interface ITextDocument3 : ITextDocument
    {
    }
}
