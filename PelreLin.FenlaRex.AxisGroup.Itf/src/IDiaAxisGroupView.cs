// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
using System;

namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>The configuration view of an axis group, as the editor drives it.</summary>
    public interface IDiaAxisGroupView
    {
        void Initial(Guid objGuid, IDiaAxisGroupObjectParamService objectParamService);
        void Reload();
        void Select(IDiaAxisGroupPosition position, int nLength);
        bool UndoableReplace(IDiaAxisGroupPosition position, int nLength, string stReplacement);
    }
}
