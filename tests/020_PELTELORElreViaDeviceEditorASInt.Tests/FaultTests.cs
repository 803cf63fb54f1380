using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using Xunit;

namespace DeviceEditorASInterface.Tests
{
    /// <summary>The address rules the compile check rests on (A/B slaves share a number, other slaves do not).</summary>
    [Collection("Program")]
    public class FaultTests
    {
        static string CompileErrors(params Tuple<string, string>[] slaves)
        {
            Guid plc;
            int nProject = Host.NewProject(out plc);
            int i = 0;
            foreach (var slave in slaves)
                Host.AddSlave(nProject, plc, "Slave" + i++, slave.Item1, "0", slave.Item2);
            var provider = (ILanguageModelProvider)ComponentManager.Singleton.GetSystemInstance("PELTELOR.ElreVia.DeviceEditorASInterface.IASiAddressManagerFactory");
            SystemInstances.LanguageModelMgr.Compile(plc);
            return provider.GetLanguageModel();
        }

        static int Count(string model) => model.Split(new[] { "show_compile" }, StringSplitOptions.None).Length - 1;

        [Fact]
        public void ASlaveWithExtendedAddressingSharesItsNumberAsA_AndB_ButAStandardSlaveDoesNot()
        {
            // 5 is 5A, 37 is 5B; ID code A (16#7A35) is a slave with extended (A/B) addressing, ID code 1 is not.
            Assert.Equal(0, Count(CompileErrors(Tuple.Create("5", "16#7A35"), Tuple.Create("37", "16#7A35"))));

            string model = CompileErrors(Tuple.Create("5", "16#7135"), Tuple.Create("37", "16#7135"));

            Assert.Equal(1, Count(model));
            Assert.Contains("is used by another slave", model);
        }

        [Fact]
        public void AddressZeroAndAddressesBeyondTheBAreaAreInvalid()
        {
            string model = CompileErrors(Tuple.Create("0", "16#7A35"), Tuple.Create("64", "16#7A35"), Tuple.Create("12", "16#7A35"));

            Assert.Equal(2, Count(model));
            Assert.Contains("no valid AS-i address", model);
        }
    }
}
