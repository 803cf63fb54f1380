// Stand-in of the host (IDE core) type IOnlineDeviceSecurity: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An online device whose controller keeps security settings; both calls need a connection.</summary>
    public interface IOnlineDeviceSecurity
    {
        /// <summary>The security settings the controller holds now.</summary>
        IList<ISecuritySetting> ReadSecuritySettings();

        /// <summary>Writes the settings to the controller; with <paramref name="bChangedOnly"/> only those marked IsChangedInIDE.</summary>
        void SendSecuritySettings(IList<ISecuritySetting> settings, bool bChangedOnly);
    }
}
