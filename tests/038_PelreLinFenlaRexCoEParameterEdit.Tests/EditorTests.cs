using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CoEParameterEditor.CoEParameters;
using PelreLin.FenlaRex.CoEParameterEditor.Resources;
using Xunit;

namespace PelreLin.FenlaRex.CoEParameterEditor.Tests
{
    /// <summary>
    /// Job: the CoE parameter view of an EtherCAT slave in the device editor: the host's device editor finds the part's
    /// connector editor for the slave connector; its page's view model shows the favourite, startup and all parameters
    /// (by the description's categories). The view itself is WPF and is not shown here.
    /// </summary>
    public class EditorTests
    {
        /// <summary>The connector editor the host's device editor takes for the slave connector: the best match of the loaded factories.</summary>
        internal static CoEParametersViewModel Open(Slave slave, out IConnectorEditor editor)
        {
            IDeviceObject drive = slave.Read(slave.Drive);
            IConnectorEditorFactory factory = ComponentManager.Singleton.PlugInCache.GetTypes(typeof(IConnectorEditorFactory).FullName)
                .Select(g => ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(g))
                .OrderByDescending(f => f.GetMatch(drive, slave.Connector)).First();
            Assert.IsType<CoEParametersConnectorEditorFactory>(factory);
            editor = factory.Create(drive, slave.Connector, null);
            editor.ConnectorEditorFrame = new TestEditorFrame(slave.Project.Handle, slave.Drive);
            editor.ConnectorId = 1;
            editor.Reload();
            return ((CoEParametersEditorPage)Assert.Single(editor.Pages)).ViewModel;
        }

        [Fact]
        public void SlaveConnector_IsEditedByTheCoEPage_WithFavouriteStartupAndAllParametersByCategory()
        {
            CoEParametersViewModel viewModel = Open(new Slave(), out IConnectorEditor _);

            Assert.Equal(new[] { Resource.FAVORITES_PARAMETERS, Resource.STARTUP_PARAMETERS, Resource.All_PARAMETERS }, viewModel.RootCategories.Select(c => c.Name));
            Assert.Equal(RootCatetory.StartupParameters, viewModel.CurrentRootCatetory);
            CategoryTreeItem motion = Assert.Single(viewModel.RootCategories[2].SubCategories);
            Assert.Equal("Motion", motion.Name);

            viewModel.SelectedItemChangedCommand.Execute(motion);
            Assert.Equal(RootCatetory.AllParameters, viewModel.CurrentRootCatetory);
            Assert.Equal(Resource.All_PARAMETERS + ">Motion", viewModel.CategoryContent);
            Assert.Equal(new[] { "Max speed", "Modes of operation", "Target position" }, viewModel.AllParamsVM.Parameters.Select(p => p.Name));
        }

        [Fact]
        public void ParametersAddedToFavourites_AreSavedWithTheDevice_AndShownAsFavouritesWhenOpenedAgain()
        {
            var slave = new Slave();
            CoEParametersViewModel viewModel = Open(slave, out IConnectorEditor editor);
            viewModel.SelectedItemChangedCommand.Execute(viewModel.RootCategories[2].SubCategories[0]);
            viewModel.AllParamsVM.SelectedParamters.Add(viewModel.AllParamsVM.Parameters.First(p => p.Name == "Max speed"));
            viewModel.AllParamsVM.AddParasToFavoritesCommand.Execute(null);
            editor.Save(true);

            CoEParametersViewModel reopened = Open(slave, out IConnectorEditor _);
            reopened.SelectedItemChangedCommand.Execute(reopened.RootCategories[0]);
            Assert.Equal("Max speed", Assert.Single(reopened.FavParamsVM.Parameters).Name);
        }

        [Fact]
        public void ParametersAddedToTheStartupList_AreListedWithTheirValues_ButNotReadOnlyOrProcessDataOnes()
        {
            CoEParametersViewModel viewModel = Open(new Slave(), out IConnectorEditor _);
            viewModel.SelectedItemChangedCommand.Execute(viewModel.RootCategories[2]);
            foreach (string name in new[] { "Max speed", "Device type", "Sync manager 2 assignment - SubIndex 001" })
                viewModel.AllParamsVM.SelectedParamters.Add(viewModel.AllParamsVM.Parameters.First(p => p.Name == name));
            viewModel.AllParamsVM.AddParasToStartupCommand.Execute(null);

            SDOConfigGridItem startup = Assert.Single(viewModel.StartParamsVM.StartupParameters);
            Assert.Equal("Max speed", startup.Name);
            Assert.Equal("1500", startup.Value);
        }
    }
}
