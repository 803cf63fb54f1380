// Stand-in of the host (IDE core) type IECLanguage: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An IEC language (or part of one) whose keywords and operators are asked for.</summary>
    public enum IECLanguage
    {
        ST,
        Declarations,
        // Names the input assistant (179) uses (added for this build).
        IL,
        FBD,
        INSTRUCTION_LIST = IL
    }
}
