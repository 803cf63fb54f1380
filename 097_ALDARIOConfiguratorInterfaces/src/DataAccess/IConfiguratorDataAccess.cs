using System;
using System.Collections.Generic;
using System.Linq;
using ALDARIO.ToolBox.Interfaces.DiagramDesignerReference;
using System.Windows;

namespace ALDARIO.Configurator.Interfaces.DataAccess
{
    /// <summary>
    /// Interface to access the configurator, it is accesable through <see cref="PELTELOR.ElreVia.Core.Components.ComponentManager._IComponentManager.TryGetSystemInstance{T}(bool)"/>
    /// </summary>
    public interface IConfiguratorDataAccess
    {
        /// <summary>
        /// Gets all material numbers known to the configurator.
        /// </summary>
        /// <returns></returns>
        IEnumerable<string> GetAllMaterialNumbers();
        /// <summary>
        /// Gets the data base an offers it as an object. This has to be an instance of the configurator <see cref="ALDARIO.Configurator.IDataAccessDatabase" />
        /// </summary>
        /// <returns></returns>
        object GetDatabase();
        /// <summary>
        /// Gets additional property data and offers it as an object. This has to be an instance of <see cref="ALDARIO.Configurator.OnlineHelp.Controls.DeviceOfflinePropertyData" />
        /// </summary>
        /// <returns></returns>
        object GetAdditionalPropertyData();

        /// <summary>
        /// Gets a reference to a module in the configurator.
        /// </summary>
        /// <param name="projectHandle">The target project handle, this can e.g. be a runtime of a controller</param>
        /// <param name="objectGuid">The unique reference of an object in the target project. This is typical the object of a configurator component</param>
        /// <param name="moduleId">The module id of the configurator module to reference</param>
        /// <returns>A reference to the requested module.
        /// </returns>
        IReferenceItem GetItemReference(int projectHandle, Guid objectGuid, Guid moduleId);

        /// <summary>
        /// Selects the module with a module selection wizard.
        /// </summary>
        /// <param name="possibleModuleIDs">The possible module ids, from which the select can select a module. Note that this method makes no warranty regarding the ordering of modules, items can be reordered based on importance</param>
        /// <returns>A data object representing a configurator module</returns>
        DataObject SelectModuleWithWizard(IList<String> possibleModuleIDs);
        /// <summary>
        /// This overload names a category instead of listing module ids. Like the list overload, it
        /// returns a data object representing a configurator module.
        /// </summary>
        DataObject SelectModuleWithWizard(string categoryID);
    }
}
