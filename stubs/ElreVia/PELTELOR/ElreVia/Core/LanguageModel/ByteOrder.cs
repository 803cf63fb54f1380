// Stand-in of the host (IDE core) type ByteOrder: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The byte order of raw values.</summary>
    public enum ByteOrder
    {
        IntelOrder,
        MotorolaOrder,
        // Names 034 uses (added for this build; numbered apart, since the members above end with other names).
        IntelByteOrder = IntelOrder,
        MotorolaByteOrderSwapWords = 2,
        // Names 023 uses (added for this build): other names of the Intel (little endian) order, which the machine's is.
        Intel = IntelOrder,
        LittleEndian = IntelOrder,
        MachineDependent = IntelOrder,
        // Name 016's area data loader uses (added for this build) beside IntelByteOrder.
        MotorolaByteOrder = MotorolaOrder
    }
}
