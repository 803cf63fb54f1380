using System.Linq;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.DeviceEditor.AXModules.Loader;
using PelreLin.FenlaRex.DeviceEditor.AXModules.PU.ViewModel;
using PelreLin.FenlaRex.DeviceEditor.AXModules.ViewModel;
using PelreLin.FenlaRex.DeviceEditor.AXModules.Views;
using Xunit;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Tests
{
    /// <summary>
    /// Job: the hardware I/O configuration editor of a motion control module: its factory takes the module's connector,
    /// the view model shows the pins of each axis, and the pin selection dialog sets which pin takes which function. The
    /// editor page and the views are WPF (in an element host) and are not shown here; their view models are.
    /// </summary>
    public class EditorTests
    {
        internal static PUIOConfigVM Open(Module module)
        {
            var loader = new PinDescriptionLoader();
            loader.Load(module.Read());
            var viewModel = new PUIOConfigVM(loader, module.Frame);
            viewModel.Reload();
            return viewModel;
        }

        [Fact]
        public void ModuleConnector_IsTakenByTheFactory_AndTheChosenPinFunctionsAreWrittenToTheModule()
        {
            var module = new Module();
            var factory = new IOConfigConnectorEditorFactory();
            Assert.Equal(100, factory.GetMatch(module.Read(), module.Connector));
            var other = new Module("7001 1008", pins: null);
            Assert.Equal(-1, factory.GetMatch(other.Read(), other.Connector));

            PUIOConfigVM viewModel = Open(module);
            Assert.Equal(new[] { "X0", "X1" }, viewModel.PinLayout.ChannelFunctions[0].Select(p => p.Name));
            Assert.Equal("None", viewModel.PinLayout.ChannelFunctions[0][1].FunctionName);

            var dialog = new PinSelectionVMBase(viewModel.Model, 0);
            Assert.Equal(new[] { 1, 2, 3 }, dialog.Data.Select(d => d.FunctionValue));
            Assert.Equal(new[] { "", "X0", "X1" }, dialog.Data[0].AvailablePins);
            dialog.Data[0].CurrentSelectedPin = "X1";
            dialog.Save();

            Assert.Equal("1", SDOUtility.GetSDOValue(module.Connector, 0x2020, 0));
            Assert.Equal("0", SDOUtility.GetSDOValue(module.Connector, 0x2010, 0));
            Assert.Equal("Home switch", Open(module).PinLayout.ChannelFunctions[0][1].FunctionName);
        }
    }
}
