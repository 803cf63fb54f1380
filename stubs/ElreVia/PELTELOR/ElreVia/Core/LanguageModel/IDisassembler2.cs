// Stand-in of the host (IDE core) type IDisassembler2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A code generator that can list its code as assembler text (no member is asked for through it here).</summary>
    public interface IDisassembler2
    {
    }
}
