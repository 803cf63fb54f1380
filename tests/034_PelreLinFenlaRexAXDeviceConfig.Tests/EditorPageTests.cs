using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace PelreLin.FenlaRex.AXDeviceConfig.Tests
{
    /// <summary>
    /// Job: the customized pages of the device editor. The device editor asks every loaded editor factory how well it
    /// matches the device and takes the best; the part's pages are WPF/WinForms controls, so the test stops at the editor.
    /// </summary>
    public class EditorPageTests
    {
        static readonly Guid CONNECTOR_EDITOR_FACTORY = new Guid("{438AC053-8CDB-46F0-93D1-A914F6529B5D}");
        static readonly Guid RIGHT_SETTINGS_FACTORY = new Guid("{8FFC2B35-DCBA-4E64-BFD7-3A2DB72FB573}");

        static IDeviceEditorFactory BestFactory(IDeviceObject device, out int match)
        {
            var factories = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IDeviceEditorFactory).FullName)
                .Select(guid => ComponentManager.Singleton.TryCreateInstance<IDeviceEditorFactory>(guid))
                .Where(f => f != null)
                .Select(f => (factory: f, match: SafeMatch(f, device)))
                .OrderByDescending(f => f.match)
                .ToList();
            match = factories.Count == 0 ? -1 : factories[0].match;
            return factories.Count == 0 ? null : factories[0].factory;
        }

        static int SafeMatch(IDeviceEditorFactory factory, IDeviceObject device)
        {
            try { return factory.GetMatch(device); } catch (Exception) { return -1; }
        }

        [Fact]
        public void RightSettingsEditor_IsTheControllersEditor_AndNotAModules()
        {
            int nProject = Host.NewProject().Handle;
            Guid controller = Devices.Add(nProject, Guid.Empty, Devices.New(Devices.CONTROLLER_TYPE, Devices.CONTROLLER_ID), "PLC");
            Guid module = Devices.Add(nProject, controller, Devices.New(Devices.MODULE_TYPE, Devices.MODULE_ID), "Module");
            var rightSettings = ComponentManager.Singleton.CreateInstance<IDeviceEditorFactory>(RIGHT_SETTINGS_FACTORY);

            Assert.Equal(200, rightSettings.GetMatch(Devices.Read(nProject, controller)));
            Assert.Equal(-1, rightSettings.GetMatch(Devices.Read(nProject, module)));

            IDeviceEditorFactory best = BestFactory(Devices.Read(nProject, controller), out int match);
            Assert.True(match >= 200);
            IDeviceEditor editor = best.Create(Devices.Read(nProject, controller), null);
            Assert.NotNull(editor);
            Assert.Equal("PelreLin.FenlaRex.AXDeviceConfig", editor.GetType().Namespace.Substring(0, "PelreLin.FenlaRex.AXDeviceConfig".Length));
        }

        /// <summary>
        /// Fix: the connector editor of the 16F7 8320 device has the host's generic parameter editor make its page, which
        /// was not loaded ("No plug-in type with guid {a3038281-...}"). The host's device editor opens the device: the page
        /// lists the parameters the filter does not hide, and a value edited in it is saved into the connector.
        /// </summary>
        [Fact]
        public void ParameterPage_OfThe16F78320Device_ShowsTheConnectorsParameters_AndSavesAnEditedValue()
        {
            int nProject = Host.NewProject().Handle;
            var cycle = new ConnectorParameter(1, "CycleTime", "8");
            var connector = new ParameterConnector(cycle, new ConnectorParameter(2, "Reserved", "0"));
            Guid device = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), new ParameterDevice(40000, "16F7 8320", connector), "Axis", -1);

            using (var view = new PELTELOR.ElreVia.StandIn.DeviceEditorView())
            {
                view.SetObject(nProject, device);
                view.SelectEditorTab("Parameters");
                DataGridView table = view.GetActiveEditorPage().Control.Controls.OfType<DataGridView>().Single();
                Assert.Equal(new[] { "CycleTime=8", "Reserved=0" }, table.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + "=" + r.Cells[1].Value));

                table.Rows[0].Cells[1].Value = "16";
                view.Save(true);
            }
            Assert.Equal("16", cycle.Value);
        }

        /// <summary>
        /// 034's connector editor, made by its factory for a connector of the device open in the host's device editor and
        /// framed there, listens to the frame's parameter changes (a changed condition shows or hides parameters).
        /// </summary>
        [Fact]
        public void HiddenConnectorEditor_FramedInTheDeviceEditor_ListensToItsParameterChanges()
        {
            int nProject = Host.NewProject().Handle;
            var connector = new ParameterConnector(new ConnectorParameter(1, "CycleTime", "8"));
            Guid device = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), new ParameterDevice(40000, "16F7 8320", connector), "Axis", -1);
            var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(CONNECTOR_EDITOR_FACTORY);

            using (var view = new PELTELOR.ElreVia.StandIn.DeviceEditorView())
            {
                view.SetObject(nProject, device);
                IConnectorEditor editor = factory.Create(view.GetAssociatedDeviceObject(false), connector, null);
                editor.ConnectorEditorFrame = view;
                var changed = (Delegate)view.GetType().GetField("ParameterChanged", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
                Assert.Contains(editor, (changed?.GetInvocationList() ?? new Delegate[0]).Select(h => h.Target));
            }
        }
    }

    /// <summary>
    /// The cell editors the part puts on the host's parameter tables: an enumeration cell offers its items in a drop-down
    /// list (after a blank entry when the column allows an empty value) and stores the item's position.
    /// </summary>
    public class EnumCellEditorTests
    {
        static readonly System.Reflection.Assembly PART = typeof(PLCId.PLCIdService).Assembly;
        const BindingFlags ANY = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>The host's enumeration editor of a column, as the part reads it.</summary>
        public class RawEnumEditor : PELTELOR.ElreVia.Controls.Controls.ITreeTableViewEditor
        {
            private readonly bool _bAllowEmptyValue;
            private readonly ArrayList _items;
            public RawEnumEditor(bool bAllowEmptyValue, params string[] items) { _bAllowEmptyValue = bAllowEmptyValue; _items = new ArrayList(items); }
        }

        static object Create(string name, params object[] args) =>
            Activator.CreateInstance(PART.GetType("PelreLin.FenlaRex.AXDeviceConfig." + name), ANY, null, args, null);

        [Fact]
        public void EnumCell_WithABlankEntry_PreselectsTheStoredItem_AndKeepsItWhenAccepted()
        {
            var raw = new RawEnumEditor(true, "Low", "Mid", "High");
            var values = new Dictionary<int, string> { { 1, "0" }, { 2, "1" }, { 3, "2" } };
            object editor = Create("CustomizedEnumValueEditor", raw, values, 0, null, null);
            var comboBox = new ComboBox();
            editor.GetType().GetMethod("BuildItemList", ANY).Invoke(editor, new object[] { comboBox });

            // The cell holds 1 ("Mid"): with the blank entry first, that is position 2.
            editor.GetType().GetMethod("SetSelectedItem", ANY).Invoke(null, new object[] { comboBox, 2 });

            Assert.Equal("Mid", comboBox.SelectedItem.ToString());
            Assert.Equal(1, editor.GetType().GetMethod("AcceptEdit").Invoke(editor, new object[] { null, comboBox }));
        }

        [Fact]
        public void EditorProxy_SharedByAColumnsEnumCells_ReadsEachCellsEditor()
        {
            // One proxy serves every enumeration cell of a column; the cells' editors differ.
            object proxy = Create("TreeTableViewEditorProxy");
            MethodInfo isAllowEmptyValue = proxy.GetType().GetMethod("IsAllowEmptyValue");

            Assert.True((bool)isAllowEmptyValue.Invoke(proxy, new object[] { new RawEnumEditor(true, "A") }));
            Assert.False((bool)isAllowEmptyValue.Invoke(proxy, new object[] { new RawEnumEditor(false, "A") }));
        }

        /// <summary>A control with an event keyed in its handler list, as the host's controls keep theirs.</summary>
        public class Knob : System.ComponentModel.Component
        {
            private static readonly object EventTurn = new object();
            public event EventHandler Turn { add { Events.AddHandler(EventTurn, value); } remove { Events.RemoveHandler(EventTurn, value); } }
            public void OnTurn() => (Events[EventTurn] as EventHandler)?.Invoke(this, EventArgs.Empty);
        }

        [Fact]
        public void EventReplacer_OnAnEventWithTwoHandlers_PutsItsHandlerInTheirPlaceOnce()
        {
            var knob = new Knob();
            int old = 0, replaced = 0;
            knob.Turn += (s, e) => old++;
            knob.Turn += (s, e) => old++;
            object replacer = Create("EditorWatcher.SymbolConfigEditor.SymbolConfigEditorBuildBtnEventReplacer");
            EventHandler dNew = (s, e) => replaced++;

            MethodInfo replace = replacer.GetType().GetMethods(ANY).Single(m => m.Name == "ReplaceEvent" && m.IsGenericMethod).MakeGenericMethod(typeof(Knob));
            replace.Invoke(replacer, new object[] { knob, "Turn", dNew });
            knob.OnTurn();

            Assert.Equal(0, old);
            Assert.Equal(1, replaced);
        }
    }

    /// <summary>A device of the test's own type with one connector.</summary>
    public class ParameterDevice : IDeviceObject
    {
        class Identification : PELTELOR.ElreVia.Core.Device.IDeviceIdentification
        {
            public int Type { get; set; }
            public string Id { get; set; }
            public string Version => "1.0.0.0";
        }

        class ConnectorList : ArrayList, IConnectorCollection
        {
            IConnector IConnectorCollection.this[int nIndex] => (IConnector)this[nIndex];
        }

        public ParameterDevice(int nType, string stId, IConnector connector)
        {
            DeviceIdentification = new Identification { Type = nType, Id = stId };
            Connectors = new ConnectorList { connector };
        }

        public PELTELOR.ElreVia.Core.Objects.IMetaObject MetaObject { get; set; }
        public PELTELOR.ElreVia.Core.Device.IDeviceIdentification DeviceIdentification { get; }
        public IDeviceInfo DeviceInfo => null;
        public IConnectorCollection Connectors { get; }
        public IParameterSet DeviceParameterSet => null;
        public bool Disable { get; set; }
        public PELTELOR.ElreVia.DeviceObject.ICommunicationSettings CommunicationSettings => null;
    }

    public class ParameterConnector : IConnector, IParameterSet
    {
        readonly List<IParameter> _parameters;
        public ParameterConnector(params IParameter[] parameters) { _parameters = parameters.ToList(); }
        public int ConnectorId => 1;
        public int HostPath => -1;
        public int ModuleType => 40000;
        public string Interface => "Axis";
        public string VisibleInterfaceName => Interface;
        public ConnectorRole ConnectorRole => ConnectorRole.Child;
        public bool IsExplicit => false;
        public IParameterSet HostParameterSet => this;
        public IDeviceObject GetDeviceObject() => null;
        public int Count => _parameters.Count;
        public IParameter this[int nIndex] => _parameters[nIndex];
        public bool Contains(long lParameterId) => GetParameter(lParameterId) != null;
        public IParameter GetParameter(long lParameterId) => _parameters.FirstOrDefault(p => p.Id == lParameterId);
        public void RemoveParameter(long lParameterId) => _parameters.RemoveAll(p => p.Id == lParameterId);
        public IParameter AddParameter(long lParameterId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType) => throw new NotSupportedException();
        public IEnumerator GetEnumerator() => _parameters.GetEnumerator();
    }

    public class ConnectorParameter : IParameter
    {
        public ConnectorParameter(long lId, string stName, string stValue) { Id = lId; VisibleName = stName; Value = stValue; DefaultValue = stValue; }
        public long Id { get; }
        public ChannelType ChannelType => default(ChannelType);
        public string Value { get; set; }
        public string DefaultValue { get; }
        public string VisibleName { get; }
        public bool HasSubElements => false;
        public IDataElementCollection SubElements => null;
        public IDataElement this[string stIdentifier] => throw new KeyNotFoundException(stIdentifier);
        public AccessRight GetAccessRight(bool bOnline) => AccessRight.ReadWrite;
        public bool Download => true;
    }
}
