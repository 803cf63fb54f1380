using System.IO;
using System.Text;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.EthercatDeviceDescriptionConverterPatch.Tests
{
    /// <summary>
    /// The patcher as the hub runs it: the host starts from the test bin/ (the hub of 019 finds the patcher among the MEF
    /// exports) and the hub hands the patchers the UI-ready event; afterwards 023's converter makes the start-up command
    /// count of every module of a modular slave, also of a module without CoE (0 then).
    /// </summary>
    public class UiReadyPatcherTests
    {
        const string ModularSlave = @"<?xml version=""1.0"" encoding=""utf-8""?>
<EtherCATInfo>
  <Vendor><Id>#x00000002</Id><Name LcId=""1033"">Test Vendor</Name></Vendor>
  <Descriptions>
    <Devices>
      <Device Physics=""YY"">
        <Type ProductCode=""#x1C003052"" RevisionNo=""#x00010000"">TD7000</Type>
        <Name LcId=""1033"">TD7000 coupler</Name>
        <Slots><Slot MinInstances=""0"" MaxInstances=""1""><Name>Slot 1</Name><ModuleIdent Default=""1"">#x00001000</ModuleIdent><ModuleIdent>#x00002000</ModuleIdent></Slot></Slots>
      </Device>
    </Devices>
    <Modules>
      <Module><Type ModuleIdent=""#x00001000"">TM1000</Type><Name LcId=""1033"">Plain module</Name></Module>
      <Module>
        <Type ModuleIdent=""#x00002000"">TM2000</Type><Name LcId=""1033"">CoE module</Name>
        <Mailbox><CoE><InitCmd><Transition>PS</Transition><Index>#x8000</Index><SubIndex>1</SubIndex><Data>0100</Data></InitCmd></CoE></Mailbox>
      </Module>
    </Modules>
  </Descriptions>
</EtherCATInfo>";

        static UiReadyPatcherTests()
        {
            if (SystemInstances.EngineOrNull == null)
                ComponentManager.Singleton.CreateSystemInstances(null);
            ((HarmonyHub.HarmonyHub)ComponentManager.Singleton.GetSystemInstance<IHarmonyHub>()).Raise(EventId.UIReady, null);
        }

        static string InitCmdCount(XmlDocument description, string stModuleId)
        {
            XmlNode parameter = description.SelectSingleNode("//Module[ModuleId='" + stModuleId + "']//Parameter[@ParameterId='1090519041']/Default");
            return parameter?.InnerText;
        }

        [Fact]
        public void AModuleWithoutCoEGetsAStartUpCommandCountOfZero()
        {
            var factory = (IDeviceDescriptionConverterFactory)ComponentManager.Singleton.CreateInstance(new System.Guid("{3D5C8A17-6E24-4F9B-A0C3-81B7E2D4F596}"));
            IDeviceDescriptionConverter converter = factory.Create();
            Assert.True(converter.Import(new MemoryStream(Encoding.UTF8.GetBytes(ModularSlave)), "TD7000.xml"), string.Join(";", System.Linq.Enumerable.Select(((IDeviceDescriptionConverterMessages)converter).Messages, m => m.Message)));
            var stream = new MemoryStream();
            converter.GetDeviceDescription(0, stream);
            var description = new XmlDocument();
            description.LoadXml(Encoding.UTF8.GetString(stream.ToArray()));

            Assert.Equal("0", InitCmdCount(description, "00001000"));
            Assert.Equal("1", InitCmdCount(description, "00002000"));
        }
    }
}
