// Stand-in of the host (IDE core) type ICPPCompatibleCodegenerator: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A code generator that generates POUs callable from C++ code (no member is asked for through it here).</summary>
    public interface ICPPCompatibleCodegenerator
    {
    }
}
