// Stand-in of the host (IDE core) type IAttributeProvider: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A plug-in that makes attributes known to the language model (e.g. for input assistance). Implemented by parts: a member added here must be in every implementer.</summary>
    public interface IAttributeProvider
    {
        IEnumerable<IAttribute> ProvidedAttributes { get; }
    }
}
