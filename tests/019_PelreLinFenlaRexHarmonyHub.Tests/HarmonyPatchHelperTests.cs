using System;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyHub.Tests
{
    [DiaManualHarmonyPatch("{22222222-0000-0000-0000-000000000002}")]
    static class DisabledPatch
    {
    }

    public class HarmonyPatchHelperTests
    {
        const string PATCHER = "11111111-0000-0000-0000-000000000001";
        const string DISABLED_PATCH = "22222222-0000-0000-0000-000000000002";
        const string ENABLED_PATCH = "33333333-0000-0000-0000-000000000003";

        [Fact]
        public void Helper_AnswersIsEnabled_FromTheJsonConfiguration()
        {
            string dir = Path.Combine(ComponentManager.Singleton.CommonFolder, Constants.HARMONY_EXT_DIR);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.HARMONY_CONFIG_FILE),
                "{ \"version\": \"1.0.0.0\", \"patchers\": [ { \"id\": \"" + PATCHER + "\", \"disabled\": false, \"patches\": [" +
                " { \"id\": \"" + DISABLED_PATCH + "\", \"disabled\": true }, { \"id\": \"" + ENABLED_PATCH + "\", \"disabled\": false } ] } ] }");
            if (SystemInstances.EngineOrNull == null)
                ComponentManager.Singleton.CreateSystemInstances(null);

            var helper = ComponentManager.Singleton.CreateInstance<IHarmonyPatchHelper>(new Guid("{C3760795-2C93-4ACA-AE85-FC8B6948CDB7}"));

            Assert.True(helper.IsEnabled(PATCHER));
            Assert.True(helper.IsEnabled(new Guid(ENABLED_PATCH)));
            Assert.False(helper.IsEnabled(DISABLED_PATCH));
            Assert.True(helper.IsEnabled(Guid.NewGuid()));
            Assert.False(helper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(DisabledPatch)));
            Assert.False(helper.IsEnabled<DiaManualHarmonyPatchAttribute>(typeof(HarmonyPatchHelperTests)));
        }
    }
}
