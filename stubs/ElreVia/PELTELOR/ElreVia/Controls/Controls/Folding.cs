// Stand-in of the host (IDE core) type Folding: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>How the text is folded.</summary>
    public enum Folding
    {
        None,
        Brace,
        Indent
    }
}
