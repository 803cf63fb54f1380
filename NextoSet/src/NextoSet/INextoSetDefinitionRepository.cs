// Missing vendor code (NextoSet contracts), written for this build with only the members that parts 018, 200 and 201
// use; not the vendor's own library.
using System.Collections.Generic;

namespace NextoSet
{
    /// <summary>The definitions of all providers, by tag type.</summary>
    public interface INextoSetDefinitionRepository
    {
        IEnumerable<INextoSetDefinition> GetDefinitionsOfType<TTag>() where TTag : INextoTag;
    }
}
