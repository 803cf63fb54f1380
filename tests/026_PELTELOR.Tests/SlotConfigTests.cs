using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.ProfinetIO.GSDML;
using PELTELOR.ElreVia.ProfinetIO.Import;
using Xunit;

namespace ProfinetIO.Tests
{
    /// <summary>The slot configuration of a module of a GSDML description the test writes.</summary>
    public class SlotConfigTests
    {
        static ModuleItemT ReadModule(string submodules, out ISO15745Profile gsd)
        {
            string path = Path.Combine(Path.GetTempPath(), "gsdml026-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(path, $@"<?xml version=""1.0"" encoding=""utf-8""?>
<ISO15745Profile xmlns=""http://www.profibus.com/GSDML/2003/11/DeviceProfile"">
  <ProfileBody><ApplicationProcess><ModuleList>
    <ModuleItem ID=""IDM_1"" ModuleIdentNumber=""0x00000010"" PhysicalSubslots=""1..5"">
      <UseableSubmodules>{submodules}</UseableSubmodules>
    </ModuleItem>
  </ModuleList></ApplicationProcess></ProfileBody>
</ISO15745Profile>");
            try
            {
                gsd = ISO15745Profile.Load(path);
                return gsd.GetModule("IDM_1");
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void SubslotsSplitIntoAFixedRunAndAVariableLastRun()
        {
            ModuleItemT module = ReadModule(@"
        <SubmoduleItemRef SubmoduleItemTarget=""S_fixed"" AllowedInSubslots=""1"" FixedInSubslots=""1"" />
        <SubmoduleItemRef SubmoduleItemTarget=""S_b"" AllowedInSubslots=""2..5"" />
        <SubmoduleItemRef SubmoduleItemTarget=""S_a"" AllowedInSubslots=""2..5"" UsedInSubslots=""2"" />", out var gsd);

            var configs = new SubslotManager(module, gsd).GetSlotConfig2();

            Assert.Equal(2, configs.Count);
            Assert.Equal(SlotType.Fixed, configs[0].slotType);
            Assert.Equal(new ushort[] { 1 }, configs[0].slots);
            Assert.Equal(new[] { "S_fixed" }, configs[0].CreateModuleList());
            Assert.Equal(SlotType.Var, configs[1].slotType);
            Assert.Equal(new ushort[] { 2, 3, 4, 5 }, configs[1].slots);
            Assert.Equal(new[] { "S_a", "S_b" }, configs[1].CreateModuleList());
        }

        /// <summary>A used subslot after a gap keeps the last run ordinary slots; a trailing run that takes no submodule is dropped.</summary>
        [Fact]
        public void AUsedSubslotAfterAGapKeepsTheRunOrdinaryAndAnEmptyTailIsDropped()
        {
            ModuleItemT module = ReadModule(@"
        <SubmoduleItemRef SubmoduleItemTarget=""S_a"" AllowedInSubslots=""1..3"" UsedInSubslots=""3"" />", out var gsd);

            var configs = new SubslotManager(module, gsd).GetSlotConfig2();

            Assert.Single(configs);
            Assert.Equal(SlotType.Slot, configs[0].slotType);
            Assert.Equal(new ushort[] { 1, 2, 3 }, configs[0].slots);
        }
    }
}
