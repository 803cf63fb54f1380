// Stand-in of the host (IDE core) type IIntellisenseHelper: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>Helps the completion list of declaration editors.</summary>
    public interface IIntellisenseHelper
    {
        /// <summary>The access path of the structure member initialised at the end of a declaration snippet; empty when the snippet ends in none.</summary>
        string DetermineAccessPathInCaseOfStructureInitialization(string stDeclarationSnippet);
    }
}
