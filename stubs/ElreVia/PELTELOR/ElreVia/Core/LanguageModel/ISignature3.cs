// Stand-in of the host (IDE core) type ISignature3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Third version of a signature: its comment.</summary>
    public interface ISignature3 : ISignature2
    {
        string Comment { get; }

        /// <summary>The checksum of the signature's layout and initial values, and the one without the initial values.</summary>
        uint Checksum { get; }

        uint ChecksumNoInit { get; }
    }
}
