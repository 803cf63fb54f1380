// Stand-in of the host (IDE core) type ITextCellContent: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>A text shown in a header/footer cell; it may hold placeholders the print engine fills.</summary>
    public interface ITextCellContent : ICellContent
    {
        string Text { get; }
    }
}
