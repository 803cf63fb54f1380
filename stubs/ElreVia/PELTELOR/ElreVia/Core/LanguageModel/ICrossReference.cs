// Stand-in of the host (IDE core) type ICrossReference: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A place in the code of a POU where a symbol (a variable, a signature) is used.</summary>
    public interface ICrossReference
    {
        ICodePosition CodePosition { get; }

        /// <summary>The length of the name in the text.</summary>
        int Length { get; }
    }
}
