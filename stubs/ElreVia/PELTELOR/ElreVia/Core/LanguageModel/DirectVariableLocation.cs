// Stand-in of the host (IDE core) type DirectVariableLocation: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The area of a direct address: inputs (%I), outputs (%Q) or memory (%M).</summary>
    public enum DirectVariableLocation
    {
        Input,
        Output,
        Memory
    }
}
