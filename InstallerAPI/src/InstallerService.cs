using System;
using System.Collections.Generic;
using ELREVIA.InstallerIntegration;

namespace InstallerAPI
{
    /// <summary>The installer's queries, over the plug-in's one installer console service.</summary>
    public static class InstallerService
    {
        static InstallerConsoleService Console
        {
            get { return ELREVIA.InstallerIntegration.InstallerAPI.InstallerService; }
        }

        public static bool IsInstallerAvailable
        {
            get { return Console.IsInstallerAvailable; }
        }

        public static bool CanCreateInstallation(string profileName)
        {
            return Console.CanCreateInstallation(profileName);
        }

        public static IEnumerable<IInstallation> GetMatchingInstallations(IEnumerable<GuidAndVersion> items, bool bTypes)
        {
            return Console.GetMatchingInstallations(items, bTypes);
        }

        /// <summary>As InstallerConsoleService.DiscoverAddOns.</summary>
        public static IEnumerable<IAddOnInformation> GetAddOns(IEnumerable<GuidAndVersion> items, bool bIncludeUnresolved, Func<IEnumerable<GuidAndVersion>, string> toSearchCriteria)
        {
            return Console.DiscoverAddOns(items, bIncludeUnresolved, toSearchCriteria);
        }
    }
}
