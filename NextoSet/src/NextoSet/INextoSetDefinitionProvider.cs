// Missing vendor code (NextoSet contracts), written for this build with only the members that parts 018, 200 and 201
// use; not the vendor's own library.
using System.Collections.Generic;

namespace NextoSet
{
    /// <summary>A plug-in that supplies set definitions (found by the component model).</summary>
    public interface INextoSetDefinitionProvider
    {
        IEnumerable<INextoSetDefinition> GetDefinitions();
    }
}
