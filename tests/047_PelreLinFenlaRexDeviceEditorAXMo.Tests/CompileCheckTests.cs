using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.DeviceEditor.AXModules.PU.ViewModel;
using Xunit;

namespace PelreLin.FenlaRex.DeviceEditor.AXModules.Tests
{
    /// <summary>Job: the compile check of the module's pin configuration: every pin setting must be a startup parameter, once.</summary>
    public class CompileCheckTests
    {
        internal static ICompileValidator Validator() => ComponentManager.Singleton.PlugInCache.GetTypes(typeof(ICompileValidator).FullName)
            .Select(g => ComponentManager.Singleton.CreateInstance(g)).OfType<ICompileValidator>().Single(v => v.GetType().Assembly == typeof(Constants).Assembly);

        [Fact]
        public void PinSettingsThatAreNoStartupParameters_AreWarnedOf_UntilEveryPinIsConfigured()
        {
            var module = new Module();
            ICompileValidator validator = Validator();
            Assert.Equal(MatchCode.Device, validator.GetMatch(module.Read().DeviceIdentification));

            var result = new ValidationResult();
            Assert.False(validator.ValidateAfterCompile(module.Read(), result));
            Assert.Equal(8, result.Messages.Count);
            Assert.All(result.Messages, m => Assert.Equal(Severity.Warning, m.Severity));

            PUIOConfigVM viewModel = EditorTests.Open(module);
            viewModel.Model.UpdatePinSelectionSDO();
            foreach (IPin pin in viewModel.Model.PinCollection)
            {
                viewModel.Model.UpdatePolaritySDO(pin);
                viewModel.Model.UpdateFilterSDO(pin);
            }
            Assert.True(validator.ValidateAfterCompile(module.Read(), new ValidationResult()));
        }
    }

    /// <summary>Rules of the pin configuration the editor and the check rest on.</summary>
    public class PinConfigurationFaultTests
    {
        [Fact]
        public void ModuleWithoutPinDescriptions_IsWarnedOf_AndNotChecked()
        {
            var module = new Module(pins: "<PinGroups/>");
            var result = new ValidationResult();

            Assert.False(CompileCheckTests.Validator().ValidateAfterCompile(module.Read(), result));
            Assert.Equal(Resources.MISSING_CUSTOM_NODE_PINS, Assert.Single(result.Messages).Text);
        }

        [Fact]
        public void StartupParameterSetTwice_IsWarnedOf()
        {
            var module = new Module();
            PUIOConfigVM viewModel = EditorTests.Open(module);
            viewModel.Model.UpdatePinSelectionSDO();
            foreach (IPin pin in viewModel.Model.PinCollection)
            {
                viewModel.Model.UpdatePolaritySDO(pin);
                viewModel.Model.UpdateFilterSDO(pin);
            }
            var handler = (IAddSDOHandler)APEnvironment.ConfigHandlerFactory.GetDeviceConfigHandler(Constants.ADD_SDO_OPERATION_TYPE);
            var copy = handler.AddParameter(module.Connector, "X0 polarity", string.Empty, PELTELOR.ElreVia.DeviceObject.AccessRight.Read,
                PELTELOR.ElreVia.DeviceObject.AccessRight.ReadWrite, PELTELOR.ElreVia.DeviceObject.ChannelType.None, Constants.SDO_STRUCT_TYPE, Constants.PARAMETER_SECTION_NAME);
            copy.SubElements["Index"].Value = "16#2011";
            copy.SubElements["Subindex"].Value = "0";
            copy.SubElements["Value"].Value = "1";

            var result = new ValidationResult();
            Assert.False(CompileCheckTests.Validator().ValidateAfterCompile(module.Read(), result));
            Assert.Single(result.Messages);
        }

        [Fact]
        public void PinChosenForAnotherFunction_IsTakenFromTheFirst_AndTheOtherPinsBecomeGeneralInputs()
        {
            var module = new Module();
            PUIOConfigVM viewModel = EditorTests.Open(module);
            var dialog = new ViewModel.PinSelectionVMBase(viewModel.Model, 0);
            dialog.Data[0].CurrentSelectedPin = "X0";
            dialog.Data[1].CurrentSelectedPin = "X0";
            dialog.Save();

            Assert.Equal("", dialog.Data[0].CurrentSelectedPin);
            Assert.Equal("2", SDOUtility.GetSDOValue(module.Connector, 0x2010, 0));
            Assert.Equal("0", SDOUtility.GetSDOValue(module.Connector, 0x2020, 0));
        }

        [Fact]
        public void PinsOfAnAxisWhoseFiltersHaveOneSubIndex_AreFilteredTogether()
        {
            var module = new Module(Module.HC_ID);
            var loader = new Loader.PinDescriptionLoader();
            loader.Load(module.Read());
            var viewModel = new HC.ViewModel.HCIOConfigVM(loader, module.Frame);
            viewModel.Reload();

            ViewModel.PinFilterVMBase row = Assert.Single(viewModel.FilterCollection[0]);
            Assert.Equal(new[] { "X0", "X1" }, row.PinNames);
            Assert.Equal(new[] { "No filter", "1 ms", "4 ms" }, row.AvailableFilters);
            row.SelectedFilter = "4 ms";
            Assert.Equal("2", SDOUtility.GetSDOValue(module.Connector, 0x2012, 0));
            Assert.Equal("2", SDOUtility.GetSDOValue(module.Connector, 0x2022, 0));
        }
    }
}
