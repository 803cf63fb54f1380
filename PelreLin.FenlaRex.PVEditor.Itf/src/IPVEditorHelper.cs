// Written for this build: the family's persistent-variable editor helper interface (not shipped), with the member 025 calls.
using System;

namespace PelreLin.FenlaRex.PVEditor.Itf
{
    /// <summary>Knows which persistent variable list the persistent-variable editor works on.</summary>
    public interface IPVEditorHelper
    {
        /// <summary>The persistent variable list an editor is opened for.</summary>
        void SetObjectInfo(Guid objectGuid, int nProjectHandle);
    }
}
