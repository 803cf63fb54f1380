using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using OEMFDTContainer.Runtime.DTMCatalogData;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtCommunicationManager;
using Xunit;

namespace ProfibusTests
{
    /// <summary>The rules the jobs rest on: bus addresses, protocols, the GSD file's slots and fixed modules, and the communication's queue, errors and DP-V0 services.</summary>
    public class FaultTests
    {
        static readonly Guid DPV0_FACTORY = new Guid("{953CD2B9-45BA-46cd-9381-3C8A7A584B82}");
        static readonly Guid DPV1_FACTORY = new Guid("{4C1600CD-F680-47bd-A78C-EFC2ECE4147E}");
        static readonly Guid SERVICE_FACTORY = new Guid("{EA361071-617D-4b2f-9A13-F539FAB9BDFE}");

        static IFdtCreateDevDescFactory3 Factory(Guid guid)
        {
            string folder = Host.Folder;
            return ComponentManager.Singleton.CreateInstance<IFdtCreateDevDescFactory3>(guid);
        }

        [Fact]
        public void BusAddressesAreBytesAndOnlyDpV0OrDpV1AloneIsAllowed()
        {
            IFdtCreateDevDescFactory3 dpv0 = Factory(DPV0_FACTORY), dpv1 = Factory(DPV1_FACTORY);
            Assert.True(dpv0.IsPrimaryFactory);
            Assert.False(dpv1.IsPrimaryFactory);
            Assert.True(dpv1.ValidateBusAddress("255"));
            Assert.False(dpv1.ValidateBusAddress("256"));
            Assert.False(dpv1.ValidateBusAddress("five"));
            var other = new ProtocolEntry(Guid.NewGuid(), "Other");
            Assert.Equal(FdtProtocolSupport.Allowed, dpv0.CheckRequiredProtocols(new[] { new ProtocolEntry(Host.DPV1, "DPV1") }));
            Assert.Equal(FdtProtocolSupport.DeviceMix, dpv0.CheckRequiredProtocols(new[] { other, new ProtocolEntry(Host.DPV0, "DPV0") }));
            Assert.Equal(FdtProtocolSupport.NoSupport, dpv0.CheckRequiredProtocols(new[] { other }));
            Assert.Equal(FdtProtocolSupport.NoSupport, dpv0.CheckRequiredProtocols(new List<Guid> { Host.DPV1 }));
        }

        [Fact]
        public void TheBusAddressOfTheDtmParametersIsReadAndSetOnlyInASingleMasterSlaveBus()
        {
            IFdtCreateDevDescFactory3 factory = Factory(DPV0_FACTORY);
            var one = new XmlDocument();
            one.LoadXml("<FDT><MasterSlaveBus busAddress=\"7\"/></FDT>");
            var two = new XmlDocument();
            two.LoadXml("<FDT><MasterSlaveBus busAddress=\"7\"/><MasterSlaveBus busAddress=\"8\"/></FDT>");

            Assert.Equal("7", factory.ParseBusAddressFromParameterXml(one));
            Assert.Equal("", factory.ParseBusAddressFromParameterXml(two));
            Assert.Contains("busAddress=\"9\"", factory.GetXmlForSettingNewBusAddress(one, "9"));
            Assert.Equal("9", factory.ParseBusAddressFromParameterXml(one));
            Assert.Equal("", factory.GetXmlForSettingNewBusAddress(two, "9"));
        }

        [Fact]
        public void ASlaveNotYetSetUpShowsTheLowestFreeStationAddressThenItsOwn()
        {
            using (var bus = new ProfibusBus())
            {
                bus.AddSlave("First", "1");
                TestDevice third = bus.AddSlave("Third", "3");
                Guid slave = bus.Slave.MetaObject.ObjectGuid;
                IFdtCreateDevDescFactory3 factory = Factory(DPV0_FACTORY);

                Assert.Equal("2", factory.GetCurrentBusAddressFromDeviceObject(bus.Handle, slave));
                DeviceInitStatus.MarkInitialized(bus.Slave.MetaObject);
                Assert.Equal("5", factory.GetCurrentBusAddressFromDeviceObject(bus.Handle, slave));
                factory.SetBusAddressToDeviceObject((IParameterSet2)third.Connector.HostParameterSet, "12");
                Assert.Equal("12", third.Connector.HostParameterSet.GetParameter(1).Value);
                Assert.Equal("", factory.GetCurrentBusAddressFromDeviceObject(bus.Handle, bus.MasterGuid));
            }
        }

        [Fact]
        public void SlotsGetTheirOwnModulesAndConnectorsAndACompactSlaveHasItsModulesFixed()
        {
            string slotted = Host.Gsd.Replace("Model_Name = \"ZX Remote IO\"", "Model_Name = \"ZX Slotted IO\"")
                + "SlotDefinition\nSlot(1) = \"Head\" 2 1,2\nEndSlotDefinition\n";
            string compact = Host.Gsd.Replace("Modular_Station = 1", "Modular_Station = 0");
            Host.InstallDtm("slotted", Host.ProfibusDtm("Zallanex.ZXSlotted", "ZX Slotted IO", slotted, Host.DPV1));
            Host.InstallDtm("compact", Host.ProfibusDtm("Zallanex.ZXCompact", "ZX Compact IO", compact, Host.DPV1));

            XmlDocument file = Host.DescriptionFile("0x0A1B_ZX Slotted IO");
            Assert.Equal(new[] { "0", "1", "10001", "10002" }, file.SelectNodes("//Modules/Module/ModuleId").Cast<XmlNode>().Select(n => n.InnerText));
            var head = (XmlElement)file.SelectSingleNode("//Device/Connector[@connectorId='2']");
            Assert.Equal("34", head.GetAttribute("moduleType"));
            Assert.Equal("10002", head.SelectSingleNode("Slot/Module/LocalModuleId").InnerText);
            Assert.Equal("3", file.SelectSingleNode("//Device/Connector[@connectorId='3']/Var/@max").Value);
            file = Host.DescriptionFile("0x0A1B_ZX Compact IO");
            Assert.Equal(new[] { "0", "1" }, file.SelectNodes("//Device/Connector[@moduleType='34']/Fixed/Module/LocalModuleId").Cast<XmlNode>().Select(n => n.InnerText));
        }

        [Fact]
        public void RequestsWhileOneIsPendingAreQueuedAndSentWhenItIsAnswered()
        {
            using (var bus = new ProfibusBus())
            {
                bus.Controller.Slaves[5] = new ProfibusController.Slave();
                IFdtComService service = ComponentManager.Singleton.CreateInstance<IFdtServiceFactory>(SERVICE_FACTORY).CreateFdtService(bus.Master);
                var dtm = new TestDtm();
                service.ConnectRequest(dtm, Guid.NewGuid().ToString(), ProfibusBus.Dpv1("<ConnectRequest busAddress=\"5\" api=\"0\"/>"));
                string write = Guid.NewGuid().ToString(), read = Guid.NewGuid().ToString();

                service.TransactionRequest(write, ProfibusBus.Dpv1("<WriteRequest slot=\"2\" index=\"3\"><fdt:CommunicationData byteArray=\"0A0B\"/></WriteRequest>"));
                service.TransactionRequest(read, ProfibusBus.Dpv1("<ReadRequest slot=\"2\" index=\"3\"/>"));
                Assert.Equal(1, bus.Controller.Requests.Count);
                bus.Controller.Release();
                bus.Controller.Release();
                bus.Controller.Release();

                Assert.Equal(new[] { "module 32.1 type 8", "module 32.1 type 2", "module 32.1 type 0" }, bus.Controller.Requests);
                Assert.Contains("<WriteResponse slot=\"2\" index=\"3\"", dtm.Answers[1]);
                Assert.StartsWith("transaction " + read.ToUpperInvariant(), dtm.Answers[2]);
                Assert.Contains("byteArray=\"0A0B\"", dtm.Answers[2]);
            }
        }

        [Fact]
        public void AMasterWithoutLicenceOrServiceAndABadInvokeIdAreAnsweredWithACommunicationError()
        {
            using (var bus = new ProfibusBus())
            {
                IFdtComService service = ComponentManager.Singleton.CreateInstance<IFdtServiceFactory>(SERVICE_FACTORY).CreateFdtService(bus.Master);
                var dtm = new TestDtm();
                string connect = Guid.NewGuid().ToString();
                bus.Controller.Status = 2;
                service.ConnectRequest(dtm, connect, ProfibusBus.Dpv1("<ConnectRequest busAddress=\"5\" api=\"0\"/>"));
                bus.Controller.Release();
                bus.Controller.Status = 1;
                service.TransactionRequest(Guid.NewGuid().ToString(), ProfibusBus.Dpv1("<ReadDiagnosisDataRequest/>"));
                bus.Controller.Release();

                Assert.False(service.ConnectRequest(dtm, "not a guid", ProfibusBus.Dpv1("<ConnectRequest busAddress=\"5\"/>")));
                Assert.Equal(3, dtm.Answers.Count);
                Assert.All(dtm.Answers, a => Assert.Contains("communicationError=\"notSupportedFeature\"", a));
                Assert.StartsWith("transaction " + connect, dtm.Answers[0]);
                Assert.Contains("not licensed", dtm.Answers[0]);
                Assert.Contains("does not know the requested service", dtm.Answers[1]);
                Assert.StartsWith("transaction not a guid", dtm.Answers[2]);
            }
        }

        [Fact]
        public void ADpV0ConnectReportsTheMastersStateTheDiagnosisIsReadAndTheDisconnectAnsweredLater()
        {
            using (var bus = new ProfibusBus())
            {
                bus.Controller.Slaves[5] = new ProfibusController.Slave();
                IFdtComService service = ComponentManager.Singleton.CreateInstance<IFdtServiceFactory>(SERVICE_FACTORY).CreateFdtService(bus.Master);
                var dtm = new TestDtm();
                string connect = Guid.NewGuid().ToString(), diagnosis = Guid.NewGuid().ToString(), disconnect = Guid.NewGuid().ToString();
                string dpv0 = "<FDT xmlns=\"x-schema:FDTProfibusDPV0CommunicationSchema.xml\">{0}</FDT>";

                service.ConnectRequest(dtm, connect, string.Format(dpv0, "<ConnectRequest busAddress=\"5\"/>"));
                bus.Controller.Release();
                service.TransactionRequest(diagnosis, string.Format(dpv0, "<ReadDiagnosisDataRequest/>"));
                bus.Controller.Release();
                Assert.True(service.DisConnectRequest(disconnect, string.Format(dpv0, "<DisconnectRequest/>")));
                Assert.Equal(2, dtm.Answers.Count);
                for (int i = 0; i < 100 && dtm.Answers.Count < 3; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }

                Assert.Equal(new[] { "module 32.1 type 6", "module 32.1 type 4" }, bus.Controller.Requests);
                Assert.Contains("connectStatus=\"deviceAtLifeList\"", dtm.Answers[0]);
                Assert.Contains("<ReadDiagnosisDataResponse", dtm.Answers[1]);
                Assert.Contains("byteArray=\"000C00020A1B\"", dtm.Answers[1]);
                Assert.StartsWith("disconnect " + disconnect, dtm.Answers[2]);
                Assert.False(bus.Controller.IsConnected);
            }
        }
    }
}
