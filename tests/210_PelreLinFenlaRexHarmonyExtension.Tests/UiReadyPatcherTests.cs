using System.Collections.Generic;
using PELTELOR.ElreVia.DeviceEditorEthercat;
using PELTELOR.ElreVia.Ethercat;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.PDOExcludeIndexPatch.Tests
{
    public class UiReadyPatcherTests
    {
        static UiReadyPatcherTests()
        {
            PatchHub.Raise(EventId.UIReady);
        }

        [Fact]
        public void ExcludeListOfAModuleInSlotOneIsMovedByTheSlot()
        {
            EsiParser.Modules = new[]
            {
                new EsiParser.Module
                {
                    TxPdo = new[] { new EsiParser.Pdo { Index = new EsiParser.Text { Value = "#x1a00" }, Exclude = new[] { new EsiParser.Text { Value = "#x1A01" } } } }
                }
            };
            var pdo = new ModularProcessDataObject(ECATPdoType.TxPDO, 0x1A00, 1, new uint[] { 0x1A01 });

            new ETCNotification(0x10).CalcModularProcessData(null, new Dictionary<uint, ModularProcessDataObject> { { 0x1A10, pdo } });

            Assert.Equal(0x1A10u, pdo.uiIndex);
            Assert.Equal(new uint[] { 0x1A11 }, pdo.Exclude);
        }

        [Fact]
        public void AnObjectWithFewerExclusionsThanItsDescription_LeavesTheNextObjectMovedToo()
        {
            EsiParser.Modules = new[]
            {
                new EsiParser.Module
                {
                    TxPdo = new[]
                    {
                        new EsiParser.Pdo { Index = new EsiParser.Text { Value = "#x1a00" }, Exclude = new[] { new EsiParser.Text { Value = "#x1A01" }, new EsiParser.Text { Value = "#x1A02" } } },
                        new EsiParser.Pdo { Index = new EsiParser.Text { Value = "#x1a01" }, Exclude = new[] { new EsiParser.Text { Value = "#x1A00" } } }
                    }
                }
            };
            var first = new ModularProcessDataObject(ECATPdoType.TxPDO, 0x1A00, 1, new uint[] { 0x1A01 });
            var second = new ModularProcessDataObject(ECATPdoType.TxPDO, 0x1A01, 1, new uint[] { 0x1A00 });

            new ETCNotification(0x10).CalcModularProcessData(null, new Dictionary<uint, ModularProcessDataObject> { { 0x1A10, first }, { 0x1A11, second } });

            Assert.Equal(new uint[] { 0x1A11 }, first.Exclude);
            Assert.Equal(new uint[] { 0x1A10 }, second.Exclude);
        }
    }
}
