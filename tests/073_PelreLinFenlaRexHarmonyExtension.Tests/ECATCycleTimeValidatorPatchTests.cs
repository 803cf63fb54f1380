using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.StandIn;
using PELTELOR.ElreVia.TaskEditor.Configuration;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using Xunit;

namespace PelreLin.FenlaRex.HarmonyExtension.ECATCycleTimeValidatorPatch.Tests
{
    /// <summary>
    /// The patcher as the program runs it: the host started from the test bin/, the hub (019) hands the UI-ready event to
    /// the part's patcher; afterwards the task editor's interval input warns when the interval of the task
    /// "EtherCAT_Task" differs from the DC cycle time of the project's EtherCAT master.
    /// </summary>
    public class ECATCycleTimeValidatorPatchTests
    {
        const int CONTROLLER_TYPE = 4096;
        const int MASTER_TYPE = 64;
        const string MASTER_ID = "16F7 0190";
        const string VERSION = "1.0.0.0";
        static readonly Guid DEVICE_OBJECT_FACTORY = new Guid("{A7C3E1F4-2B6D-4E89-9F05-3D8B1C6E4A72}");

        static ECATCycleTimeValidatorPatchTests()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            SystemInstances.Engine.Initialize();
            ((HarmonyHub.HarmonyHub)ComponentManager.Singleton.GetSystemInstance<IHarmonyHub>()).Raise(EventId.UIReady, null);
        }

        static IDeviceObject NewDevice(int nType, string stId)
        {
            return (IDeviceObject)ComponentManager.Singleton.CreateInstance<IObjectFactory>(DEVICE_OBJECT_FACTORY).Create(new[] { nType.ToString(), stId, VERSION });
        }

        /// <summary>Runs the action; the caption of the message box it shows (closed at once), or null.</summary>
        static string MessageBoxShownBy(Action action)
        {
            string caption = null;
            using (var closer = new Timer { Interval = 200 })
            {
                closer.Tick += (s, e) =>
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        caption = form.Text;
                        form.Close();
                        break;
                    }
                };
                closer.Start();
                action();
            }
            return caption;
        }

        [Fact]
        public void TaskIntervalOtherThanTheMastersDcCycleTimeIsWarnedWhenValidated()
        {
            // The master's description: connector 2 with the operational config's DC cycle time, 2000 µs.
            IDeviceObject holder = NewDevice(1, "holder");
            ((IParameterSet2)holder.DeviceParameterSet).AddParameter(0x30005000, null, null, AccessRight.Read, AccessRight.Read, ChannelType.None, "std:UDINT", "2000");
            TestDeviceRepository.Install(new TestDescription
            {
                DeviceIdentification = new Identification { Type = MASTER_TYPE, Id = MASTER_ID, Version = VERSION },
                Connectors = new DescriptionConnectors { new DescriptionConnector { ConnectorId = 2, ModuleType = MASTER_TYPE, HostParameterSet = holder.DeviceParameterSet } }
            });
            string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(location);
            int nProject = SystemInstances.Engine.Projects.CreateProject(location, "Machine", ProjectAttributes.Primary).Handle;
            Guid plc = SystemInstances.ObjectMgr.AddObject(nProject, Guid.Empty, Guid.NewGuid(), NewDevice(CONTROLLER_TYPE, "1001 0001"), "PLC", -1);
            SystemInstances.ObjectMgr.AddObject(nProject, plc, Guid.NewGuid(), NewDevice(MASTER_TYPE, MASTER_ID), "EtherCAT_Master", -1);
            Guid task = SystemInstances.ObjectMgr.AddObject(nProject, plc, Guid.NewGuid(), new FolderObject(), "EtherCAT_Task", -1);

            using (var window = new TaskConfigWindow(nProject, task))
            {
                TextBox interval = window.Controls.OfType<IECTimeInput>().Single().Controls.OfType<TextBox>().Single();

                interval.Text = "T#1ms";
                Assert.Equal("DIADesigner-AX", MessageBoxShownBy(() => window.ValidateChildren()));

                interval.Text = "T#2ms";
                Assert.Null(MessageBoxShownBy(() => window.ValidateChildren()));
            }
        }
    }
}
