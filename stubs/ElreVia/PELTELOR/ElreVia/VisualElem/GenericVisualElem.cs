// Stand-in of the host (IDE core) type GenericVisualElem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>An element of a visualisation of a type described by a description tree.</summary>
    public class GenericVisualElem : IVisualElem
    {
        public GenericVisualElem(string stTypeName, IDescriptionTree descriptionTree)
        {
            TypeName = stTypeName;
            DescriptionTree = descriptionTree;
        }

        public string TypeName { get; }

        public IDescriptionTree DescriptionTree { get; }

        public string InstanceName { get; set; }

        /// <summary>An element is a frame when it has frame information.</summary>
        public bool IsFrame
        {
            get { return FrameInformation != null; }
        }

        public IFrameInformation FrameInformation { get; set; }
    }
}
