// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>An FDT item selection list (the instance data items asked for).</summary>
    public class DTMItemSelectionListXml : FDTXmlDocument
    {
        public DTMItemSelectionListXml(string fdtXml)
            : base(fdtXml)
        {
        }
    }
}
