// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime
{
    /// <summary>The type of an FDT 1.2 DTM (known by its program id).</summary>
    public class Fdt12xTypeInfoProvider : TypeInfoProvider
    {
        internal Fdt12xTypeInfoProvider()
        {
        }

        /// <summary>The program id of the DTM.</summary>
        public string DtmProgId
        {
            get { return ProgId; }
        }
    }
}
