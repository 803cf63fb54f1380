// Stand-in of the host (IDE core) type ICFCText: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>A text of a CFC element (a pin's or the element's name).</summary>
    public interface ICFCText : ICFCItem
    {
        string Text { get; set; }

        /// <summary>Whether the user may edit the text in the editor.</summary>
        bool Modifiable { get; set; }
    }
}
