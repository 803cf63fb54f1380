// Stand-in of the host (IDE core) type IVisualElemCreatorFactory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>Creates the creators of visual elements.</summary>
    public interface IVisualElemCreatorFactory
    {
        /// <summary>A creator of copies of the element (with their own names).</summary>
        IVisualElemCreator2 CreateInstance(IVisualElem template);

        IFrameCreator2 CreateFrameCreator();
    }
}
