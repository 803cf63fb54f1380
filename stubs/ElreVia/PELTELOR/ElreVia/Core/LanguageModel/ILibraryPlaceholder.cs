// Stand-in of the host (IDE core) type ILibraryPlaceholder: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A placeholder library of the language model. (Members are added as parts need them.)</summary>
    public interface ILibraryPlaceholder
    {
    }
}
