// Stand-in of the host (IDE core) type IParseTreeStreamProvider: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Gives the parse trees of compiled libraries as streams. (Members are added as parts need them.)</summary>
    public interface IParseTreeStreamProvider
    {
    }
}
