/*
 * Offers a customized editor for connectors of one module type when the device's root controller
 * appears in the loaded customization config. GetMatch checks the connector's module type, then
 * IsMatched resolves the root controller and scans the config's parameter sets, storing the first
 * matching set in _param. Create passes that stored set to the new editor, so it depends on a
 * successful GetMatch on the same instance having run before it.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using System;
using System.Diagnostics;
using System.Linq;


namespace PelreLin.FenlaRex.AXDeviceConfig
{
    /// <summary>
    /// Customized Editor Factory
    /// </summary>
    [TypeGuid("{A31483D6-9322-4854-97FB-3683D99C31F3}")]
    public class NativePageCustomizationEditorFactory : PELTELOR.ElreVia.DeviceEditor.IConnectorEditorFactory
    {
        private static readonly int CUSTOMIZED_MATCH_VALUE = 99;

        private static readonly int MODULE_TYPE = 111;

        /// <summary>
        /// Not reset when a later match fails, so it keeps the set found by the last successful
        /// IsMatched call.
        /// </summary>
        private NativePageCustomizationParam _param = null;
        #region IConnectorEditorFactory

        public PELTELOR.ElreVia.DeviceEditor.IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            // Uses whatever set the last successful GetMatch left in _param; before any match it
            // passes null.
            return new NativePageCustomizationEditor(_param);
        }

        /// <summary>
        /// Check if editor factory can support controller and returns compatible mark level
        /// </summary>
        /// <param name="deviceObject"></param>
        /// <param name="connector"></param>
        /// <returns>Connector Editor factory's compatible mark. 
        /// A greater returning value means the editor factory is more compatible with given control.
        /// -1 indicates that the editor factory is not compatible with given control at all.</returns>
        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
             // Connectors of any other module type are rejected before any controller lookup.
             if (connector.ModuleType != MODULE_TYPE)
             {
                return -1;
             }

            if (IsMatched(deviceObject))
            {
                return CUSTOMIZED_MATCH_VALUE;
            }
            else
            {
                return -1;
            }
        }

        private bool IsMatched(IDeviceObject deviceObject)
        {
            try
            {
                if (deviceObject == null)
                {
                    return false;
                }

                //get controller for comparison
                Guid rootControllerGuid = APEnvironment.PSHelper.GetRootControllerGuid(deviceObject.MetaObject.ObjectGuid,
                                                                                    deviceObject.MetaObject.ProjectHandle);

                var rootObj = APEnvironment.DeviceObjectHelper.GetDeviceObject(rootControllerGuid,
                                                                                deviceObject.MetaObject.ProjectHandle);
                // Only IDeviceObject5 exposes DeviceIdentificationNoSimulation, which the version
                // comparison below needs, so any other device object gives no match.
                var controllerObj = rootObj as IDeviceObject5;
                if (controllerObj == null)
                {
                    return false;
                }

                var configData = NativePageCustomizationProvider.Instance.ConfigData;
                if (configData == null)
                {
                    return false;
                }

                // Sets are tried in list order and the first whose Controllers has a type, id and
                // compatible-version match wins, even when a later set also matches.
                foreach (var param in configData.ParamSetList)
                {
                    if (param.Controllers.Any(devObjInfo =>
                        ControlLib.Utility.Utility.IsMatchWithCompatibleVersion(controllerObj.DeviceIdentificationNoSimulation.Type, controllerObj.DeviceIdentificationNoSimulation.Id, controllerObj.DeviceIdentificationNoSimulation.Version,
                        devObjInfo.Type, devObjInfo.Id, devObjInfo.CompatibleVersion)))
                    {
                        _param = param;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                // Any failure during the lookup is traced and reported as no match, so GetMatch
                // returns -1.
                Trace.WriteLine(ex.Message);
                return false;
            }
        }
        #endregion
    }
}
