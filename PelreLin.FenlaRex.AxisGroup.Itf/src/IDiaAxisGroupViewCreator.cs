// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
using System;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>Creates the configuration view of an axis group.</summary>
    public interface IDiaAxisGroupViewCreator
    {
        bool Match(int projectHandle, Guid objectGuid);
        UserControl Create();
    }
}
