/*
 * Gathers values shared across this test driver: the location of the test manager engine's default
 * repository, read through APEnvironment on every access, a fixed editor category Guid, and the
 * icon that AutomationPlatformTest shows, loaded once from resources when the class is first used.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Factories;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestDrvAutomationPlatform.Properties;
using System;
using System.Windows.Forms;
using System.Drawing;

namespace PELTELOR.ElreVia.TestDrvAutomationPlatform
{
    public static class Common
    {
        internal static string RepoRoot
        {
            get
            {
                return APEnvironment.TestManagerEngine.DefaultRepository.Location;
            }
        }
        internal static readonly Guid TESTMANAGER_EDITOR_CATEGORY = new Guid("{F2C5FFE9-0313-42e8-952B-424AE42150F5}");

        internal static readonly Icon AP_TEST_ICON = Resources.ApTestIcon;

    }
}
