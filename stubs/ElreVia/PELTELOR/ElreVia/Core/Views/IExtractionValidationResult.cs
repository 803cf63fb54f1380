// Stand-in of the host (IDE core) type IExtractionValidationResult: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>The answer of a check whether a selection of an editor's text can be extracted (the refactoring implements it).</summary>
    public interface IExtractionValidationResult
    {
    }
}
