// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>Prints the task and kinematic of an axis group.</summary>
    public interface IDiaKinematicPrinter
    {
        bool Match(int projectHandle, Guid objectGuid);
        IList<IPrintLine> CreateLinesTask(IDiaAxisGroupTask task);
        IList<IPrintLine> CreateLinesKinematic(IDiaKinematic kinematic);
    }
}
