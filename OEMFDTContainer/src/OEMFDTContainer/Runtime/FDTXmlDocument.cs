// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>An FDT XML document (as text).</summary>
    public class FDTXmlDocument
    {
        public FDTXmlDocument(string fdtXml)
        {
            FdtXml = fdtXml ?? string.Empty;
        }

        public string FdtXml { get; private set; }
    }
}
