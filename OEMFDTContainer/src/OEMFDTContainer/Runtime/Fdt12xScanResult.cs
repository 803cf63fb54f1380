// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The result of an FDT 1.2 channel scan: the identification of each device found.</summary>
    public class Fdt12xScanResult : ScanResult
    {
        public Fdt12xScanResult(resultStateEnum state, ScanIdentificationInfo[] infos)
            : base(state)
        {
            ScanIdentificationInfos = infos;
        }

        public ScanIdentificationInfo[] ScanIdentificationInfos { get; private set; }
    }
}
