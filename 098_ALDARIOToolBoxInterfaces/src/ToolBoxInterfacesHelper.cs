/*
 * Gives static access to the toolbox data-access plug-in through the component manager singleton.
 * One property reports whether a plug-in type exists under the data-access Guid. The other creates
 * that instance on first read and keeps it in a static field for later reads.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ScriptEngine;
using ALDARIO.ToolBox.Interfaces.DataAccess;
using System;
using System.Windows;

namespace ALDARIO.ToolBox.Interfaces
{
    public static class ToolBoxInterfacesHelper
    {
        #region Member

        private static IToolBoxPluginDataAccess _dataAccess;
        #endregion

        #region Public Property
        public static Boolean ToolBoxPluginAvailable
        {
            get
            {
                // The plug-in name found by the lookup is discarded; only the existence result is
                // returned.
                PlugInName Test;

                ComponentManager Manager = ComponentManager.Singleton;
                return Manager.IsPlugInTypeExisting(ToolBoxGuids.GUID_TOOLBOXDATAACCESS, out Test);

            }

        }


        public static IToolBoxPluginDataAccess DataAccess
        {
            get
            {
                // A null result is not cached, so the next read tries creation again.
                if (_dataAccess == null)
                {
                    _dataAccess = ComponentManager.Singleton.CreateInstance<IToolBoxPluginDataAccess>(ToolBoxGuids.GUID_TOOLBOXDATAACCESS);
                }

                return _dataAccess;
            }

        }



        #endregion


    }
}
