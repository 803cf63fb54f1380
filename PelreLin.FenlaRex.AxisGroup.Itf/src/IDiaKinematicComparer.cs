// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
using System;
using PELTELOR.ElreVia.ProjectCompare;

namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>Builds the compare view's nodes of an axis group's kinematic.</summary>
    public interface IDiaKinematicComparer
    {
        bool Match(int projectHandle, Guid objectGuid);
        IDiffGenericNode CreateKinematicContents(IDiaAxisGroupObject agObject);
    }
}
