// Stand-in of the host (IDE core) type ILanguageModelManager20: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Newer face of the language model manager. (Members are added as parts need them.)</summary>
    public interface ILanguageModelManager20 : ILanguageModelManager18, ILanguageModelManager16
    {
        IParser CreateParser(IScanner scanner);
    }
}
