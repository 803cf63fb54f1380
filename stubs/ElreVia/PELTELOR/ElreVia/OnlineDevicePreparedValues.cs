// Stand-in of the host (IDE core) type OnlineDevicePreparedValues: a plain replacement so the parts compile and run; not the real host.
using System.Linq;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia
{
    /// <summary>
    /// The prepared values of a device and an application as 247 and 261 write them (extension members: the interfaces
    /// have implementers in the repository without them; in the root namespace, so that every caller below it sees
    /// them). A prepared value is one set on a watch (<see cref="IOnlineVarRef.PreparedValue"/>) that is not written yet.
    /// The stand-in makes no watches of device parameters (no controller is reachable), so a device has none prepared;
    /// an application's are its variables' watches that hold one (written by the application's
    /// <see cref="IOnlineApplication.WriteVariables"/>).
    /// </summary>
    public static class OnlineDevicePreparedValues
    {
        extension(IOnlineDevice2 device)
        {
            public IOnlineVarRef[] PreparedVarRefs
            {
                get { return new IOnlineVarRef[0]; }
            }

            /// <summary>Writes the prepared values of the watches (of the stand-in's watches; others have no controller to go to).</summary>
            public void WriteVariables(IOnlineVarRef[] varRefs)
            {
                foreach (IOnlineVarRef varRef in varRefs ?? new IOnlineVarRef[0])
                    (varRef as StandIn.OnlineVarRef)?.WritePreparedValue();
            }
        }

        extension(IOnlineApplication application)
        {
            /// <summary>The watches of the application's variables that hold a prepared value.</summary>
            public IOnlineVarRef[] PreparedVarRefs
            {
                get { return StandIn.OnlineVarRef.PreparedOf(application.ApplicationGuid); }
            }
        }
    }
}
