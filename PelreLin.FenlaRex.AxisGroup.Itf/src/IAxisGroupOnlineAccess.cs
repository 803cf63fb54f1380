// Written for this build: the axis group plug-in's own online access interface (not shipped; internal like the class it returns), with the members its callers use.
using System;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupOnline
{
    /// <summary>The online state of the axis groups: login/logout events and the watched variables of an application.</summary>
    internal interface IAxisGroupOnlineAccess
    {
        event EventHandler AfterLogin;
        event EventHandler BeforeLogout;
        event EventHandler AfterLogout;
        AxisGroupOnlineVarRefCollection GetAxisGroupOnlineVarRefCollection(Guid appGuid);
    }
}
