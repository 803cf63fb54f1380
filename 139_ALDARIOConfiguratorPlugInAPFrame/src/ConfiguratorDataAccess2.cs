/*
 * Wraps the Database member inherited from DBInitializer in a DatabaseInfo object and returns it
 * as an IDatabaseInfo to users of this data-access class.
 */
using ObjectManagement.TypeSystem.ProjectStructure;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.DeviceObject;
using ALDARIO.Configurator.Interfaces.Constants;
using ALDARIO.Configurator.Interfaces.DataAccess;
using ALDARIO.Configurator.Interfaces.DataModels;
using ALDARIO.Configurator.Interfaces.FileSystem;
using ALDARIO.Configurator.Interfaces.Structures;
using ALDARIO.Tools.Xml;
using ALDARIO.Configurator.Interfaces.Adapter;
using System.Windows;
using XceedToolkitExtented.Controls.Wpf.Utils;

namespace ALDARIO.Configurator.PlugIn.AP_Framework
{
    [TypeGuid("{5D210092-69CA-4B22-BD7B-9A5FDBAAB4DE}")]
    class ConfiguratorDataAccess2 : DBInitializer, IConfiguratorDataAccess2, IConfiguratorDataAccess
    {

        public IDatabaseInfo GetDatabaseInfo()
        {
            // A new wrapper is built on every call, so two calls return distinct DatabaseInfo
            // objects around the same DBInitializer.Database value.
            IDatabaseInfo databaseInfo = new DatabaseInfo(DBInitializer.Database);
            return databaseInfo;
        }
    }
}
