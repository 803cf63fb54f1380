// Written for this build: the constants of the commissioning plug-in that its callers use (not shipped).
using System;

namespace PelreLin.FenlaRex.Commission
{
    internal static class CommissionConst
    {
        /// <summary>The plug-in's own namespace guid: the name-based guids of the generated code derive from it (the editor factory's type guid).</summary>
        public static readonly Guid PLUGIN_GUID = new Guid("{202E2271-6165-4DCD-B096-63B2528B7E40}");
    }
}
