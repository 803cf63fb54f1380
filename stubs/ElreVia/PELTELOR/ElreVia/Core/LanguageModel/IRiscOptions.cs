// Stand-in of the host (IDE core) type IRiscOptions: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The options a RISC back end generates code with.</summary>
    public interface IRiscOptions
    {
        /// <summary>True when the target stores values big-endian.</summary>
        bool MotorolaByteOrder { get; set; }
    }
}
