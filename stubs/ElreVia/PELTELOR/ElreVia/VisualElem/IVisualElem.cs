// Stand-in of the host (IDE core) type IVisualElem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>An element of a visualisation. (Members are added as parts need them.)</summary>
    public interface IVisualElem
    {
        /// <summary>The name of the element's type.</summary>
        string TypeName { get; }

        /// <summary>The description of the element's type, or null when it has none.</summary>
        IDescriptionTree DescriptionTree { get; }

        /// <summary>The element's name in its visualization.</summary>
        string InstanceName { get; }

        /// <summary>True for a frame (an element that shows other visualizations).</summary>
        bool IsFrame { get; }

        /// <summary>What a frame shows; null for an element that is no frame.</summary>
        IFrameInformation FrameInformation { get; }

        /// <summary>Places the element in its visualization (its rectangle).</summary>
        void SetRect(int nX, int nY, int nWidth, int nHeight);
    }
}
