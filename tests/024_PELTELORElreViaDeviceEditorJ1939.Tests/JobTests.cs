using System;
using System.Linq;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceEditorJ1939;
using PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;

namespace DeviceEditorJ1939.Tests
{
    [Collection("Program")]
    public class JobTests
    {
        const string ENGINE_TEMPERATURE = "<PG pgn='65262' name='ET1' length='8' priority='6' enabled='true' mode='CYCLIC' cycleTimeFactor='10' destination='255' />";

        static ITreeTableNode Row(TreeTableView list, int nIndex) => list.GetModelNode(list.Nodes[nIndex]);

        [Fact]
        public void TheSignalPageOfAnEcuShowsItsGroupsAndSignals_AndSavesADeletion()
        {
            int nProject = Host.NewProject(out Guid plc);
            Guid ecu = Host.AddEcu(nProject, plc, "Engine", false, (ENGINE_TEMPERATURE,
                "<Signals><Signal spn='110' name='Coolant' bitSize='8' bitPos='0' /><Signal spn='174' name='Fuel' bitSize='8' bitPos='8' /></Signals>"));
            var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(Host.EDITOR_FACTORY);
            IDeviceObject device = (IDeviceObject)Host.ObjectMgr.GetObjectToRead(nProject, ecu).Object;
            IDeviceObject controller = (IDeviceObject)Host.ObjectMgr.GetObjectToRead(nProject, plc).Object;
            Assert.Equal(new[] { 1000, 1000 }, new[] { factory.GetMatch(device, Host.Connector(device, Host.ECU)), factory.GetMatch(controller, Host.Connector(controller, Host.MANAGER)) });

            IConnectorEditor editor = Host.OpenEditor(nProject, ecu, out Host.Frame frame);
            var txPage = (SignalEditorPage)editor.Pages[0];
            TreeTableView list = Host.Find<TreeTableView>(txPage);
            ITreeTableNode group = Row(list, 0);

            Assert.Equal(new[] { "Transmitted signals", "Received signals" }, editor.Pages.Select(p => p.PageName));
            Assert.Equal(new object[] { 65262u, "ET1", "Broadcast", (ushort)8 }, new[] { group.GetValue(1), group.GetValue(2).ToString(), group.GetValue(5), group.GetValue(4) });
            Assert.Equal(new object[] { "Fuel", 8u }, new[] { group.GetChild(1).GetValue(2).ToString(), group.GetChild(1).GetValue(3) });

            list.GetViewNode(group.GetChild(0)).Selected = true;
            txPage.DeleteSelectedItems();
            editor.Save(true);
            frame.Commit();

            string signals = Host.Connector(nProject, ecu, Host.ECU, false).HostParameterSet.GetParameter(Host.TX_FIRST + 1).Value;
            Assert.DoesNotContain("Coolant", signals);
            Assert.Contains("name=\"Fuel\"", signals);
        }

        [Fact]
        public void TheGroupTableChecksItsGroups_AndTheGroupAndSignalSettingsFollowTheGrid()
        {
            int nProject = Host.NewProject(out Guid plc);
            Guid ecu = Host.AddEcu(nProject, plc, "Engine", true, ("<PG pgn='65262' name='ET1' length='1' />",
                "<Signals><Signal spn='110' name='Coolant' bitSize='8' bitPos='0' /><Signal spn='174' name='Fuel' bitSize='8' bitPos='4' /></Signals>"));
            IConnectorEditor editor = Host.OpenEditor(nProject, ecu, out _);
            TreeTableView list = Host.Find<TreeTableView>(editor.Pages[0].Control);
            var group = (ITreeTableNode2)Row(list, 0);

            // Fuel ends beyond the one byte of the group and overlaps Coolant.
            Assert.Equal(new[] { "Signals of this parameter group have errors.", "Overlaps the signal 'Fuel' (SPN 174).", "The signal does not fit into the data length of its parameter group." },
                new[] { group.GetToolTipText(2), ((ITreeTableNode2)group.GetChild(0)).GetToolTipText(2), ((ITreeTableNode2)group.GetChild(1)).GetToolTipText(2) });

            group.SetValue(4, (ushort)2);
            Assert.Equal("Overlaps the signal 'Coolant' (SPN 110).", ((ITreeTableNode2)group.GetChild(1)).GetToolTipText(2));

            // The settings of the group and of its signals, as the property grid beside the table changes them.
            var grid = Host.Find<RPropertyGrid>(editor.Pages[0].Control);
            list.GetViewNode(group).Selected = true;
            var groupRows = (PropertyContainer)grid.SelectedObject;
            Assert.True(groupRows[ConfigParameterGroup.CYCLETIMEFACTOR_ID].IsReadOnly);
            groupRows[ConfigParameterGroup.TRANSMISSIONMODE_ID].Value = "Cyclic";
            Assert.False(groupRows[ConfigParameterGroup.CYCLETIMEFACTOR_ID].IsReadOnly);

            list.DeselectAll();
            list.GetViewNode(group.GetChild(0)).Selected = true;
            list.GetViewNode(group.GetChild(1)).Selected = true;
            ((PropertyContainer)grid.SelectedObject)[SignalMultiSelectGroup.ENABLECONV_ID].Value = "False";
            list.DeselectAll();
            list.GetViewNode(group.GetChild(1)).Selected = true;
            var signalRows = (PropertyContainer)grid.SelectedObject;
            Assert.Equal(new object[] { "False", "" }, new[] { signalRows[ConfigSignal.ENABLECONV_ID].Value, signalRows[ConfigSignal.IECTYPE_ID].Value });
            signalRows[ConfigSignal.ENABLECONV_ID].Value = "True";
            Assert.Equal("USINT", signalRows[ConfigSignal.IECTYPE_ID].Value);
        }

        [Fact]
        public void SavingMakesAnIoChannelASignal_AndTheMappingOfAChannelIsKeptWhenTheGroupsAreSavedAgain()
        {
            int nProject = Host.NewProject(out Guid plc);
            Guid ecu = Host.AddEcu(nProject, plc, "PLC", true, (ENGINE_TEMPERATURE,
                "<Signals><Signal spn='110' name='Coolant' bitSize='8' bitPos='0' conversion='true' offset='-40' /><Signal spn='174' name='Fuel' bitSize='8' bitPos='8' conversion='true' /></Signals>"));
            IConnectorEditor editor = Host.OpenEditor(nProject, ecu, out Host.Frame frame);
            TreeTableView list = Host.Find<TreeTableView>(editor.Pages[0].Control);
            list.GetViewNode(Row(list, 0).GetChild(1)).Selected = true;
            ((SignalEditorPage)editor.Pages[0]).DeleteSelectedItems();
            editor.Save(true);
            frame.Commit();

            // A sent broadcast group of the controller itself: its signals are outputs, of the converted type.
            IParameterSet set = Host.Connector(nProject, ecu, Host.ECU, false).HostParameterSet;
            IParameter channel = set.GetParameter(Host.FIRST_CHANNEL);
            Assert.Equal(new object[] { ChannelType.Output, "ET1.Coolant", "std:INT" }, new object[] { channel.ChannelType, channel.VisibleName, channel.BaseType });
            Assert.False(set.Contains(Host.FIRST_CHANNEL + 1));

            IConnector connector = Host.Connector(nProject, ecu, Host.ECU, true);
            connector.HostParameterSet.GetParameter(Host.FIRST_CHANNEL).IoMapping.VariableMappings.AddMapping("coolant", true);
            Host.ObjectMgr.SetObject(connector.GetDeviceObject().MetaObject, true, null);

            editor = Host.OpenEditor(nProject, ecu, out frame);
            list = Host.Find<TreeTableView>(editor.Pages[0].Control);
            Row(list, 0).SetValue(2, new IconLabelTreeTableViewCellData(null, "Engine"));
            editor.Save(true);
            frame.Commit();

            channel = Host.Connector(nProject, ecu, Host.ECU, false).HostParameterSet.GetParameter(Host.FIRST_CHANNEL);
            Assert.Equal("Engine.Coolant", channel.VisibleName);
            Assert.Equal(new[] { "coolant" }, channel.IoMapping.VariableMappings.Cast<IVariableMapping>().Select(m => m.Variable));
        }
    }
}
