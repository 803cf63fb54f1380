// Stand-in of the host (IDE core) type ISignature4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A signature, fourth version. (Members are added as parts need them.)</summary>
    public interface ISignature4 : ISignature
    {
        /// <summary>The pack mode of the structure (1: packed, its bits interleaved); -1 when none is given.</summary>
        int PackMode { get; }

        /// <summary>The checksum of the signature's layout and initial values, and the one without the initial values.</summary>
        uint Checksum { get; }

        uint ChecksumNoInit { get; }
    }
}
