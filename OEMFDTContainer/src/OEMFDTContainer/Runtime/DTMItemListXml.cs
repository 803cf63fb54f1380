// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>An FDT item list (instance data items with their values).</summary>
    public class DTMItemListXml : FDTXmlDocument
    {
        public DTMItemListXml(string fdtXml)
            : base(fdtXml)
        {
        }
    }
}
