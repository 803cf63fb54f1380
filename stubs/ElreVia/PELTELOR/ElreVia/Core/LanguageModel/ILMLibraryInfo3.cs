// Stand-in of the host (IDE core) type ILMLibraryInfo3: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A library of the language model, face 3. (Members are added as parts need them.)</summary>
    public interface ILMLibraryInfo3 : ILMLibraryInfo2
    {
    }
}
