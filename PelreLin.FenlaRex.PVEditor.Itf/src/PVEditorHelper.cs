// Written for this build: the family's persistent-variable editor helper (not shipped), the system instance of IPVEditorHelper.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.PVEditor.Itf
{
    /// <summary>Keeps the persistent variable list an editor was last opened for (the persistent-variable editor works on it).</summary>
    [TypeGuid("{5C2E8A47-1D93-4F60-B7A8-3E6F0D9C2B15}")]
    [SystemInterface("PelreLin.FenlaRex.PVEditor.Itf.IPVEditorHelper")]
    public class PVEditorHelper : IPVEditorHelper
    {
        public Guid ObjectGuid { get; private set; }

        public int ProjectHandle { get; private set; } = -1;

        public void SetObjectInfo(Guid objectGuid, int nProjectHandle)
        {
            ObjectGuid = objectGuid;
            ProjectHandle = nProjectHandle;
        }
    }
}
