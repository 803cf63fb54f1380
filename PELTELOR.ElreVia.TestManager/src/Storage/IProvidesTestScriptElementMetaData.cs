// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>A test script element that carries meta data (e.g. for the editor).</summary>
    [ReleasedInterface]
    public interface IProvidesTestScriptElementMetaData
    {
        IList<ITestScriptElementMetaData> MetaData { get; }
    }
}
