// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>An icon of the catalogue (of a device type, by its key).</summary>
    public class DTMCatalogIcon
    {
        public DTMCatalogIcon(string key, byte[] data)
        {
            Key = key;
            Data = data;
        }

        public string Key { get; private set; }

        public byte[] Data { get; private set; }
    }
}
