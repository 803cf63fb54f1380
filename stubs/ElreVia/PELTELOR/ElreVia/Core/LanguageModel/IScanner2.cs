// Stand-in of the host (IDE core) type IScanner2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Second version of the scanner: also position pragmas as tokens.</summary>
    public interface IScanner2 : IScanner
    {
        bool IncludePositionPragmas { get; set; }
    }
}
