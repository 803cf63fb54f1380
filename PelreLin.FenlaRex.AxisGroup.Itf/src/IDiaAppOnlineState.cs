// Written for this build: the axis group plug-in's own interface (not shipped), with the members its callers use.
using System;

namespace PelreLin.FenlaRex.AxisGroup.Itf
{
    /// <summary>Whether the application of an editor is logged in, and when that changes.</summary>
    public interface IDiaAppOnlineState
    {
        event EventHandler AfterLogin;
        event EventHandler BeforeLogout;
        bool IsLoggedIn { get; }
    }
}
