/*
 * Ends the process unless a type's owning plug-in, or a given plug-in, carries a named key flag.
 * The type check resolves the plug-in component that owns the type and passes its name on to the
 * plug-in check. The plug-in check then scans that plug-in's key flags.
 */
using System;
using System.Security;
using PELTELOR.ElreVia.Core.Components;

namespace ELREVIA.LicensedSoftwareMetrics
{
    static class CodeAccessSecurity
    {
        internal static void AssertTypeHasKeyFlag (Guid typeGuid, string stKeyFlag)
        {
            OwningPlugInComponent owningComponent = ComponentManager.Singleton.PlugInCache.GetTypeInformation (typeGuid, null).OwningComponent as OwningPlugInComponent;
            if (owningComponent == null)
            {
                // If the type is not owned by a plug-in component, the process ends with exit code
                // 0, just as it does when the check below fails.
                Environment.Exit(0);
            }
            else
            {
                AssertPlugInHasKeyFlag(owningComponent.PlugInName, stKeyFlag);
            }
        }

        internal static void AssertPlugInHasKeyFlag (PlugInName plugInName, string stKeyFlag)
        {
            PlugInInformation pii = ComponentManager.Singleton.PlugInCache.GetPlugInInformation(plugInName);

            if (pii != null)
            {
                foreach (string sKeyFlag in pii.PlugInKeyFlagsFast)
                {
                    // The comparison is ordinal and ignores case, so a flag
                    // "licensedcodeexclusionfilter" satisfies a request for
                    // "LicensedCodeExclusionFilter".
                    if (String.Equals(sKeyFlag, stKeyFlag, StringComparison.OrdinalIgnoreCase))
                    {
                        return;
                    }
                }
            }

            // Reached when the plug-in is unknown or no flag matched; the process then exits with
            // code 0.
            Environment.Exit(0);
        }
    }
}
