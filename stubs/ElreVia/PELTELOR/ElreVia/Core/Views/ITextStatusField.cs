// Stand-in of the host (IDE core) type ITextStatusField: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>A status bar field that shows a text. Implemented by parts: a member added here must be in every implementer.</summary>
    public interface ITextStatusField : IStatusField
    {
        string Text { get; }
    }
}
