/*
 * Script driver that, when the host has Subversion integration, publishes an svn object and a set
 * of version-control enum and helper types to scripts.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.ScriptEngine;
using PELTELOR.ElreVia.SubversionIntegration;

namespace PELTELOR.ElreVia.ScriptDriverSvn
{
    [TypeGuid("{B856E39D-E153-4726-8E3E-B5FD55F31267}")]
    public sealed class ScriptDriverSvn : IScriptDriver
    {
        public void OnDriverLoad(IScriptExecutor executor)
        {
            // When the integration is absent the method registers nothing, so none of the names
            // below exist in scripts.
            if (null != APEnvironment.SvnIntegrationOrNull)
            {
                // Only checked in debug builds; release builds pass a null executor straight to
                // the Svn constructor.
                Debug.Assert(null != executor);

                Svn svn = new Svn(executor);

                // Scripts reach the Subversion operations through the global name svn.
                executor.ProvideObjectForScript("svn", svn);

                // Each type is prepared by the engine and exposed under its own name, so scripts
                // can refer to its members, for example enum values passed to svn calls. An enum
                // used by svn methods needs its own line here to be visible to scripts.
                executor.ProvideObjectForScript("SvnResolution", executor.Engine.PrepareType(typeof(SvnResolution)));
                executor.ProvideObjectForScript("Uri", executor.Engine.PrepareType(typeof(Uri)));
                executor.ProvideObjectForScript("SvnSelectionVerificationAction", executor.Engine.PrepareType(typeof(SvnSelectionVerificationAction)));
                executor.ProvideObjectForScript("SvnVersionInfoMode", executor.Engine.PrepareType(typeof(SvnVersionInfoMode)));
                executor.ProvideObjectForScript("SvnAutoLockingMode", executor.Engine.PrepareType(typeof(SvnAutoLockingMode)));
                executor.ProvideObjectForScript("SvnSchedule", executor.Engine.PrepareType(typeof(SvnSchedule)));
                executor.ProvideObjectForScript("SvnChangeAction", executor.Engine.PrepareType(typeof(SvnChangeAction)));
                executor.ProvideObjectForScript("SvnMergeFlags", executor.Engine.PrepareType(typeof(SvnMergeFlags)));
                executor.ProvideObjectForScript("SvnConflictResolutionMode", executor.Engine.PrepareType(typeof(SvnConflictResolutionMode)));
                executor.ProvideObjectForScript("SvnConflictUseMarkerMode", executor.Engine.PrepareType(typeof(SvnConflictUseMarkerMode)));
                executor.ProvideObjectForScript("SvnAuthenticationType", executor.Engine.PrepareType(typeof(SvnAuthenticationType)));
                executor.ProvideObjectForScript("SvnCertificateTrustFailures", executor.Engine.PrepareType(typeof(SvnCertificateTrustFailures)));
                executor.ProvideObjectForScript("SvnSshServerKeyType", executor.Engine.PrepareType(typeof(SvnSshServerKeyType)));
                executor.ProvideObjectForScript("SvnSshTrustFailures", executor.Engine.PrepareType(typeof(SvnSshTrustFailures)));
            }
        }
    }
}
