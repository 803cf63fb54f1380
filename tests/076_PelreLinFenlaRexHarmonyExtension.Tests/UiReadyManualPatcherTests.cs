using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EthercatTests;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.EthercatSDOSelectPatch.Tests
{
    /// <summary>
    /// The patcher as the hub runs it: the host starts from the test bin/, the hub of 019 hands the patchers the UI-ready
    /// event; afterwards "Insert..." on the process-data page of a drive (W3) shows only the objects of the axis of the
    /// selected PDO in the selection dialog (before the patch it showed all PDO-mappable objects of the drive).
    /// </summary>
    public class UiReadyManualPatcherTests
    {
        const string W3DriveId = "1DD_1030608500000000";

        /// <summary>A drive with two axes: axis 1's PDOs are 16#10 above axis 0's, its objects 16#800 above.</summary>
        const string Drive = @"<?xml version=""1.0"" encoding=""utf-8""?>
<EtherCATInfo>
  <Vendor><Id>#x000001DD</Id><Name LcId=""1033"">Test Vendor</Name></Vendor>
  <Descriptions>
    <Devices>
      <Device Physics=""YY"">
        <Type ProductCode=""#x10306085"" RevisionNo=""#x00000000"">TW3</Type>
        <Name LcId=""1033"">Test drive</Name>
        <Profile>
          <ProfileNo>402</ProfileNo>
          <Dictionary>
            <DataTypes><DataType><Name>UINT</Name><BitSize>16</BitSize></DataType></DataTypes>
            <Objects>
              <Object><Index>#x2000</Index><Name>Vendor setting</Name><Type>UINT</Type><BitSize>16</BitSize><Flags><Access>rw</Access><PdoMapping>R</PdoMapping></Flags></Object>
              <Object><Index>#x6040</Index><Name>Controlword axis 0</Name><Type>UINT</Type><BitSize>16</BitSize><Flags><Access>rw</Access><PdoMapping>R</PdoMapping></Flags></Object>
              <Object><Index>#x6840</Index><Name>Controlword axis 1</Name><Type>UINT</Type><BitSize>16</BitSize><Flags><Access>rw</Access><PdoMapping>R</PdoMapping></Flags></Object>
            </Objects>
          </Dictionary>
        </Profile>
        <Sm DefaultSize=""128"" StartAddress=""#x1000"" ControlByte=""#x26"" Enable=""1"">MBoxOut</Sm>
        <Sm DefaultSize=""128"" StartAddress=""#x1080"" ControlByte=""#x22"" Enable=""1"">MBoxIn</Sm>
        <Sm StartAddress=""#x1100"" ControlByte=""#x64"" Enable=""1"">Outputs</Sm>
        <Sm StartAddress=""#x1180"" ControlByte=""#x20"" Enable=""1"">Inputs</Sm>
        <Slots SlotIndexIncrement=""#x800"" SlotPdoIncrement=""#x10""></Slots>
        <RxPdo Sm=""2""><Index>#x1600</Index><Name>Axis 0 outputs</Name>
          <Entry><Index>#x6040</Index><SubIndex>0</SubIndex><BitLen>16</BitLen><Name>Controlword</Name><DataType>UINT</DataType></Entry>
        </RxPdo>
        <RxPdo Sm=""2""><Index>#x1610</Index><Name>Axis 1 outputs</Name>
          <Entry><Index>#x6840</Index><SubIndex>0</SubIndex><BitLen>16</BitLen><Name>Controlword</Name><DataType>UINT</DataType></Entry>
        </RxPdo>
        <Mailbox><CoE SdoInfo=""true"" /></Mailbox>
      </Device>
    </Devices>
  </Descriptions>
</EtherCATInfo>";

        static UiReadyManualPatcherTests()
        {
            Host.Start();
            ((HarmonyHub.HarmonyHub)ComponentManager.Singleton.GetSystemInstance<IHarmonyHub>()).Raise(EventId.UIReady, null);
        }

        static T Field<T>(object obj, string stName) =>
            (T)obj.GetType().GetField(stName, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);

        [Fact]
        public void InsertOnAnAxisPdoOffersOnlyTheObjectsOfThatAxis()
        {
            using (var project = new EthercatProject())
            using (var form = new Form())
            {
                var drive = new TestDevice(65, W3DriveId);
                drive.Info.Name = "Drive";
                drive.AddConnector(65, ConnectorRole.Child);
                drive.Connector.Parameters.Set(ETCConstants.ETC_PRODUCTCODESLAVE, "16#10306085");
                drive.Connector.Parameters.Set(ETCConstants.ETC_REVNUMBEROFSLAVE, "16#00000000");
                drive.Info.AddFile(ETCConstants.FILEKEY_COMMON_XML, Host.WriteFile(Drive, "TW3.xml"));
                PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.AddObject(project.Handle, project.Master.MetaObject.ObjectGuid, Guid.NewGuid(), drive, "Drive", -1);

                var editor = (EthercatSlaveConnectorEditor)Host.Create<IConnectorEditorFactory>("{6E1F4A28-93C5-4B7D-8A02-5D3E7B9C1F46}").Create(drive, drive.Connector, null);
                editor.ConnectorEditorFrame = new TestEditorFrame(drive);
                editor.ConnectorId = 1;
                var page = editor.Pages.OfType<EthercatProcessDataPage>().Single();
                // The page as the device editor shows it (a list view selects only once it has its window).
                form.Controls.Add(page);
                form.Show();
                page.IsHidden = false;
                ListViewItem axis1 = Field<ListView>(page, "_lvPDOList").Items.Cast<ListViewItem>().Single(i => i.Text == "16#1610");
                axis1.Selected = true;

                // The dialog is modal: read what it offers once it is shown, then cancel it.
                var offered = new List<string>();
                var timer = new Timer { Interval = 100 };
                timer.Tick += (sender, e) =>
                {
                    EthercatSDOSelect dialog = Application.OpenForms.OfType<EthercatSDOSelect>().FirstOrDefault();
                    if (dialog == null)
                        return;
                    timer.Stop();
                    offered.AddRange(Field<TreeTableView>(dialog, "_parametersTree").Nodes.Select(n => n.Item.Text.Split(':')[0]));
                    dialog.DialogResult = DialogResult.Cancel;
                };
                timer.Start();
                typeof(EthercatProcessDataPage).GetMethod("menuItemInsertPDO_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(page, new object[] { null, EventArgs.Empty });
                timer.Dispose();

                Assert.Equal(new[] { "16#2000", "16#6840" }, offered.OrderBy(s => s));
            }
        }
    }
}
