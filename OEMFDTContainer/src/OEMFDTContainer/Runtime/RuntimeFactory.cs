// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using OEMFDTContainer.Runtime.DbAdapterConverter;

namespace OEMFDTContainer.Runtime
{
    /// <summary>Makes the frame runtime and the converter of projects of the older database layout.</summary>
    public static class RuntimeFactory
    {
        /// <summary>The frame runtime of the configuration (the XML text of its configuration file).</summary>
        public static IRuntimeFrame CreateRuntimeFrame(string configuration)
        {
            return new RuntimeFrame(configuration);
        }

        public static IDbAdapterConverter CreateDbAdapterConverter()
        {
            return new DbAdapterConverter.DbAdapterConverter();
        }
    }
}
