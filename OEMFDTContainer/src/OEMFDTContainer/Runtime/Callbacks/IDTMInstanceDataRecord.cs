// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
namespace OEMFDTContainer.Runtime.Callbacks
{
    /// <summary>One record of a DTM's instance data.</summary>
    public interface IDTMInstanceDataRecord
    {
        string Key { get; }

        string Descriptor { get; set; }

        byte[] ReadData();

        void WriteData(byte[] data);
    }
}
