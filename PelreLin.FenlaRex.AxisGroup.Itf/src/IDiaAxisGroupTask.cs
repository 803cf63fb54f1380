// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
using System;

namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>The bus task an axis group runs in.</summary>
    public interface IDiaAxisGroupTask
    {
        Guid BusTaskGuid { get; }
        string BusTaskName { get; }
    }
}
