using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EthercatTests;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace EthercatSlaveEditorPagePatchTests
{
    /// <summary>A controller whose description names a class of its own for the EtherCAT online services.</summary>
    public class CustomizedPlc : TestDevice, IDeviceObject6, IDeviceAttributesCollection
    {
        readonly Dictionary<string, string> _attributes = new Dictionary<string, string>();

        public CustomizedPlc() : base(4096, "PLC")
        {
            _attributes["customized-etcservices"] = "{0B4C7E21-6A3D-4F58-9E12-7D5A3C8B1F60}";
        }

        public IDriverInfo DriverInfo => null;
        public bool SimulationMode => false;
        public IDeviceIdentification DeviceIdentificationNoSimulation => DeviceIdentification;
        public Guid Namespace => Guid.Empty;
        public IDeviceAttributesCollection Attributes => this;
        public ICustomItemList CustomItems => null;
        string IDeviceAttributesCollection.this[string stName]
        {
            get => _attributes.TryGetValue(stName, out string stValue) ? stValue : null;
            set => _attributes[stName] = value;
        }
        IEnumerator IEnumerable.GetEnumerator() => _attributes.Keys.GetEnumerator();
    }

    /// <summary>
    /// The patcher as the hub runs it: the host starts from the test bin/, the hub of 019 hands the patchers the
    /// load-complete event; afterwards the slave page of an optional slave identified by its station alias shows the
    /// "write to EEPROM" button and the actual address only while the editor is online (before the patch, a controller that
    /// names its own online services showed them offline too).
    /// </summary>
    public class UiReadyPatcherTests
    {
        static UiReadyPatcherTests()
        {
            Host.Start();
            ((PelreLin.FenlaRex.HarmonyHub.HarmonyHub)ComponentManager.Singleton.GetSystemInstance<IHarmonyHub>()).Raise(EventId.OnLoadComplete, null);
        }

        static T Field<T>(object obj, string stName) =>
            (T)obj.GetType().GetField(stName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);

        [Fact]
        public void OfflineTheStationAliasCannotBeWrittenToTheEeprom()
        {
            using (var project = new EthercatProject())
            using (var form = new Form())
            {
                var plc = new CustomizedPlc();
                SystemInstances.ObjectMgr.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), plc, "Controller", -1);
                var master = new TestDevice(64, "Master");
                master.AddConnector(64, ConnectorRole.Parent);
                SystemInstances.ObjectMgr.AddObject(project.Handle, plc.MetaObject.ObjectGuid, Guid.NewGuid(), master, "EtherCAT_Master_2", -1);
                var slave = new TestDevice(65, "2_TD2004");
                slave.Info.Name = "TD2004";
                slave.AddConnector(65, ConnectorRole.Child);
                slave.Info.AddFile(ETCConstants.FILEKEY_COMMON_XML, Host.WriteFile(Esi.DigitalSlave, "TD2004.xml"));
                SystemInstances.ObjectMgr.AddObject(project.Handle, master.MetaObject.ObjectGuid, Guid.NewGuid(), slave, "TD2004", -1);
                TestParameterSet parameters = slave.Connector.Parameters;
                parameters.Set(ETCConstants.ETC_PRODUCTCODESLAVE, "16#07D43052");
                parameters.Set(ETCConstants.ETC_REVNUMBEROFSLAVE, "16#00110000");
                parameters.Set(ETCConstants.ETC_PHYSADRPARAADR, "1005", "std:UINT");
                parameters.Set(ETCConstants.ETC_OPTIONAL, "TRUE", "std:BOOL");
                parameters.Set(ETCConstants.ETC_DEVICEIDENTMODE, "1", "std:BYTE");
                parameters.Set(ETCConstants.ETC_STATIONALIAS, "1005", "std:UINT");

                var editor = (EthercatSlaveConnectorEditor)Host.Create<IConnectorEditorFactory>("{6E1F4A28-93C5-4B7D-8A02-5D3E7B9C1F46}").Create(slave, slave.Connector, null);
                editor.ConnectorEditorFrame = new TestEditorFrame(slave);
                editor.ConnectorId = 1;
                var page = editor.Pages.OfType<EthercatSlaveEditorPage>().Single();
                form.Controls.Add(page);
                form.Show();
                typeof(EthercatSlaveEditorPage).GetMethod("ShowPage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, null);

                Assert.True(Field<RadioButton>(page, "_rbStationAlias").Checked);
                Assert.True(Field<Panel>(page, "_panelStationAlias").Visible);
                Assert.False(Field<Button>(page, "_btWriteEEprom").Visible);
                Assert.False(Field<TextBox>(page, "_tbActualAddress").Visible);
            }
        }
    }
}
