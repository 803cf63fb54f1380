// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The manifest of an FDT 2 DTM (the folder it is installed in).</summary>
    public class DtmManifest
    {
        public DtmManifest(string dtmRootPath)
        {
            DtmRootPath = dtmRootPath;
        }

        public string DtmRootPath { get; private set; }
    }
}
