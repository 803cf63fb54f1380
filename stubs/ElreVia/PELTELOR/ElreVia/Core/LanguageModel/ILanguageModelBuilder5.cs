// Stand-in of the host (IDE core) type ILanguageModelBuilder5: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelBuilder5 : ILanguageModelBuilder3
    {
        /// <summary>An empty language model of the application, owned by <paramref name="ownerGuid"/>, for the object.</summary>
        ILanguageModel CreateLanguageModel(Guid applicationGuid, Guid ownerGuid, Guid objectGuid, string stName);

        /// <summary>Parses a declaration part (attributes, header, variable blocks).</summary>
        ISequenceStatement ParseInterfaceSnippet(string stCode, bool bWithPositions);

        /// <summary>Parses structured text statements.</summary>
        IStatement ParseSTSnippet(string stCode, bool bWithPositions);
    }
}
