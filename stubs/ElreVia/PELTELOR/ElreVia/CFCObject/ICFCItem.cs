// Stand-in of the host (IDE core) type ICFCItem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>An item of a CFC implementation (element, pin, text, connection), known by its id.</summary>
    public interface ICFCItem : POUObject.ICFCObject
    {
        long Id { get; }

        /// <summary>Where the item lies in the editor's grid (columns, rows).</summary>
        System.Drawing.Rectangle Bounds { get; set; }
    }
}
