using System;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditorProfibus;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtCommunicationManager;
using Xunit;

namespace ProfibusTests
{
    /// <summary>One test per job of the PROFIBUS plug-in's FDT pieces, through its classes as the program creates them.</summary>
    public class JobTests
    {
        const string SLAVE_ID = "0x0A1B_ZX Remote IO";

        [Fact]
        public void TheCatalogueManagerHandsAProfibusDtmToTheFactoriesWhichDescribeItsSlaveFromItsGsdFile()
        {
            Host.InstallDtm("zxremoteio", Host.ProfibusDtm("Zallanex.ZXRemoteIO", "ZX Remote IO", Host.Gsd, Host.DPV1));

            IDeviceDescription slave = Host.Description(SLAVE_ID);
            Assert.True(slave != null, string.Join("; ", Host.Repository.GetAllDevices().Cast<IDeviceDescription>().Select(d => d.DeviceIdentification.Type + "/" + d.DeviceIdentification.Id)) + " " + string.Join("; ", SystemInstances.MessageStorage.GetMessages(ProfibusMessageCategory.Instance).Select(m => m.Text)));
            Assert.Equal(33, slave.DeviceIdentification.Type);
            Assert.Equal("V2.1", slave.DeviceIdentification.Version);
            XmlDocument file = Host.DescriptionFile(SLAVE_ID);
            var dpSlave = (XmlElement)file.SelectSingleNode("//Device/Connector[@moduleType='33']");
            Assert.Equal("Common.PROFIBUS.DP", dpSlave.GetAttribute("interface"));
            Assert.Equal("child", dpSlave.GetAttribute("role"));
            Assert.Equal("[16#80, 16#08, 16#50]", file.SelectSingleNode("//Parameter[@ParameterId='2']/Default/Element[@name='userPrmData']/Element[@name='userParameter']").InnerText);
            Assert.Equal("[16#0A, 16#1B]", file.SelectSingleNode("//Parameter[@ParameterId='2']/Default/Element[@name='identNumber']").InnerText);
            Assert.Equal("4", file.SelectSingleNode("//Device/Connector[@moduleType='34']/Var/@max").Value);
            Assert.Equal(new[] { "0", "1" }, file.SelectNodes("//Modules/Module/ModuleId").Cast<XmlNode>().Select(n => n.InnerText));
            Assert.Equal("[16#20]", file.SelectSingleNode("//Modules/Module[ModuleId='1']/Connector/HostParameterSet/Parameter[@ParameterId='1']/Default").InnerText);
            Assert.Equal("Zallanex.ZXRemoteIO", file.SelectSingleNode("//Functional/Attribute[@name='dtmProgID']").InnerText);
        }

        [Fact]
        public void TheServiceRoutesADtmsCommunicationThroughTheMasterToItsSlave()
        {
            using (var bus = new ProfibusBus())
            {
                bus.Controller.Slaves[5] = new ProfibusController.Slave();
                bus.Controller.Slaves[5].Records[1 * 256 + 2] = new byte[] { 0x12, 0x34 };
                var factory = ComponentManager.Singleton.CreateInstance<IFdtServiceFactory>(new Guid("{EA361071-617D-4b2f-9A13-F539FAB9BDFE}"));
                Assert.True(factory.GetMatch(bus.Master));
                IFdtComService service = factory.CreateFdtService(bus.Master);
                var dtm = new TestDtm();
                string connect = Guid.NewGuid().ToString(), read = Guid.NewGuid().ToString();

                Assert.True(service.ConnectRequest(dtm, connect, ProfibusBus.Dpv1("<ConnectRequest busAddress=\"5\" api=\"0\"/>")));
                bus.Controller.Release();
                Assert.True(service.TransactionRequest(read, ProfibusBus.Dpv1("<ReadRequest slot=\"1\" index=\"2\"/>")));
                bus.Controller.Release();

                Assert.Equal(new[] { "module 32.1 type 8", "module 32.1 type 0" }, bus.Controller.Requests);
                Assert.StartsWith("connect " + connect, dtm.Answers[0]);
                Assert.Contains("busAddress=\"5\"", dtm.Answers[0]);
                Assert.Contains("errorCode=\"00000000\"", dtm.Answers[0]);
                Assert.StartsWith("transaction " + read.ToUpperInvariant(), dtm.Answers[1]);
                Assert.Contains("<fdt:CommunicationData byteArray=\"1234\" />", dtm.Answers[1]);
            }
        }

        [Fact]
        public void AProfibusDtmWithoutAGsdFileIsDescribedWithAStationAddressOnlyAndReportedInTheProfibusCategory()
        {
            Host.InstallDtm("nogsd", Host.ProfibusDtm("Zallanex.NoGsd", "ZX Without GSD", null, Host.DPV0));

            IMessage warning = SystemInstances.MessageStorage.GetMessages(ProfibusMessageCategory.Instance).Single(m => m.Text.StartsWith("[ZX Without GSD]"));
            Assert.Equal(Severity.Warning, warning.Severity);
            Assert.Equal("Profibus", ProfibusMessageCategory.Instance.Text);
            XmlDocument file = Host.DescriptionFile("0A1B.ZX Without GSD_0");
            Assert.Equal(new[] { "1" }, file.SelectNodes("//Device/Connector/HostParameterSet/Parameter/@ParameterId").Cast<XmlNode>().Select(n => n.Value));
        }
    }
}
