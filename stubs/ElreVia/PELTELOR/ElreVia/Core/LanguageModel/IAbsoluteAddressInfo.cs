// Stand-in of the host (IDE core) type IAbsoluteAddressInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The address of a value at a fixed place of a memory area.</summary>
    public interface IAbsoluteAddressInfo : IAddressInfo
    {
        int Area { get; }

        int Offset { get; }

        /// <summary>The bit of a BOOL stored as one bit, else byte.MaxValue.</summary>
        byte BitOffset { get; }

        /// <summary>Number of bytes of the value.</summary>
        int Size { get; }
    }
}
