// Stand-in of the host (IDE core) type IVisualElem8: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>An element of a visualization, eighth version: its settings as members by their dotted paths.</summary>
    public interface IVisualElem8 : IVisualElem3
    {
        /// <summary>The member of the path; made with the default value when <paramref name="bCreate"/> and missing, else null when missing.</summary>
        IVisualElemMember GetVisualElemMember(string stPath, bool bCreate, object defaultValue);
    }
}
