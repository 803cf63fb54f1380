// Stand-in of the host (IDE core) type IVisualElemMember: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>A member (a setting) of a visual element.</summary>
    public interface IVisualElemMember
    {
        string Path { get; }

        object Value { get; set; }
    }
}
