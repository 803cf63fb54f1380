// Stand-in of the host (IDE core) type IVisualElemCreator2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>Creates visual elements of one kind.</summary>
    public interface IVisualElemCreator2
    {
        /// <summary>A new element of the name.</summary>
        IVisualElem CreateVisualElement(string stInstanceName);
    }
}
