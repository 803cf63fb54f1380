// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>Provides the implicit calls (task functions) of the axis groups of an application.</summary>
    public interface IDiaAxisGroupImplicitCallsProvider : IStructuredLanguageModelProvider
    {
        int ProjectHandle { get; set; }
        Guid AppGuid { get; set; }
        Guid HiddenAppGuid { get; set; }
        bool Match(int projectHandle, Guid objectGuid);
    }
}
