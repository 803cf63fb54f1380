using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CoEParameterEditor.CoEParameters;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.CoEParameterEditor.Resources;
using Xunit;

namespace PelreLin.FenlaRex.CoEParameterEditor.Tests
{
    /// <summary>Rules that the view's compare, upload and download rest on: when the slave is talked to, and how a compared value is marked.</summary>
    public class CompareRulesTests
    {
        [Fact]
        public void SlaveThatIsNotOperational_IsNotTalkedTo_AndTheUserIsWarned()
        {
            var slave = new Slave();
            SimulatedDrive drive = OnlineServiceTests.Attach(slave);
            CoEParametersViewModel viewModel = EditorTests.Open(slave, out IConnectorEditor _);
            viewModel.SelectedItemChangedCommand.Execute(viewModel.RootCategories[2]);
            var controller = (PELTELOR.ElreVia.StandIn.DeviceController)APEnvironment.DeviceController;

            viewModel.AllParamsVM.Compare(OnlineServiceTests.Service(slave));
            controller.ReportModuleStatus(slave.Project.Handle, slave.Drive, 1, ModuleStatus.ISLAVE | ModuleStatus.CYCLE | ModuleStatus.SUBBUS | ModuleStatus.RUNNING);
            viewModel.AllParamsVM.Compare(OnlineServiceTests.Service(slave));

            Assert.Empty(drive.Requests);
            IMessageStorage storage = SystemInstances.MessageStorage;
            Assert.Single(storage.Categories.SelectMany(c => storage.GetMessages(c)), m => m.Text == Resource.MODULE_NOT_WORK_WELL);
        }

        [Theory]
        [InlineData(0x2000, "1500", "", "NA")]
        [InlineData(0x2000, "1500", "-", "NA")]
        [InlineData(0x2000, "1500", "16#5DC", "=")]
        [InlineData(0x2000, "1500", "1499", "≠")]
        [InlineData(0x6060, "8", "Cyclic sync position", "=")]
        [InlineData(0x6060, "8", "Profile position", "≠")]
        public void ComparedValue_IsMarkedSameDifferentOrNotComparable(int index, string value, string deviceValue, string mark)
        {
            IODTreeItemObject item = OnlineServiceTests.Load(new Slave()).FindItemObject((uint)index, 0);
            item.Value = value;
            var row = new ConfigGridItem(item) { CurrentValue = deviceValue };

            Assert.Equal(mark, row.Filter);
        }
    }
}
