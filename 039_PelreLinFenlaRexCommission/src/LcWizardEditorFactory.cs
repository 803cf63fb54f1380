/*
 * Lets the host's device editor choose LcModuleEditor for a device connector. GetMatch and
 * ShowEditor both return 100 only when three things hold: the device matches one of two
 * identifications, and a commissioning configuration item accepts both the device's root
 * controller and the device with that connector. Otherwise they return -1. ShowEditor also
 * requires connector ID 2, while GetMatch accepts any connector ID that passes the configuration
 * check.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface.Constants;
using System;
using System.Collections.Generic;
using System.Windows;

namespace PelreLin.FenlaRex.Commission
{
    [TypeGuid("{202E2271-6165-4DCD-B096-63B2528B7E40}")]
    public class LcWizardEditorFactory : IConnectorEditorFactory, IAppearancePageFactory2
    {
        private const int CONNECTOR_ID = 2;
        private IObjectManager _objectMgr;
        /// <summary>
        /// These shared configuration items decide which controllers, objects and connectors get
        /// the calibration page.
        /// </summary>
        private readonly CommissionConfigrationProvider _commissionConfigProvider = CommissionConfigrationProvider.Instance();

        public IConnectorEditor Create(IDeviceObject deviceObject, IConnector connector, HideParameterDelegate paramFilter)
        {
            // Every call returns a new editor, and the device, connector and filter are not used
            // here.
            return new LcModuleEditor();
        }

        public int GetMatch(IDeviceObject deviceObject, IConnector connector)
        {
            if (connector != null && IsSupportedDevice(deviceObject) && IsSupportLcWizardCalibrationPage(deviceObject, connector.ConnectorId))
            {
                return 100;
            }

            return -1;
        }

        public int SortPages(int nProjectHandle, Guid objectGuid, List<IEditorPage> pages, out List<IEditorPage> sortedPages)
        {
            // Copies the pages unchanged into a new list and returns -1.
            sortedPages = new List<IEditorPage>(pages);
            return -1;
        }

        public int ShowEditor(int nProjectHandle, Guid objectGuid, IConnector connector, IEditorPage page, out bool bShowEditor)
        {
            bShowEditor = false;
            IDeviceObject deviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(objectGuid, nProjectHandle);

            // IsSupportedDevice runs before the configuration check, so a null device returns -1
            // before any meta object lookup.
            if (connector != null && connector.ConnectorId == CONNECTOR_ID && IsSupportedDevice(deviceObject) && IsSupportLcWizardCalibrationPage(deviceObject, connector.ConnectorId))
            {
                bShowEditor = true;
                return 100;
            }

            return -1;
        }

        protected IObjectManager ObjectMgr
        {
            get { return _objectMgr ?? (_objectMgr = APEnvironment.ObjectMgr); }
        }

        private bool IsSupportLcWizardCalibrationPage(IDeviceObject deviceObject, int connectorID)
        {
            // Resolves the root controller from the device's parent, then tries each configuration
            // item in order until one supports both that controller's identification and the
            // device stub with this connector.
            var rootDevice =
                APEnvironment.PSHelper.GetRootController(deviceObject.MetaObject.ParentObjectGuid, deviceObject.MetaObject.ProjectHandle) as IDeviceObject5;

            var deviceObjectToModify = this.ObjectMgr.GetMetaObjectStub(deviceObject.MetaObject.ProjectHandle, deviceObject.MetaObject.ObjectGuid);

            foreach (var configItem in _commissionConfigProvider.CommissionConfiguration)
            {
                if (!configItem.IsSupportedController(rootDevice.DeviceIdentificationNoSimulation))
                {
                    continue;
                }

                if (configItem.IsSupportedObjectAndConnector(deviceObjectToModify, connectorID))
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsSupportedDevice(IDeviceObject deviceObject)
        {
            if (deviceObject == null)
            {
                return false;
            }

            // A device qualifies when it is the same product as the one named here, or a
            // compatible EtherCAT slave with the given identification.
            return APEnvironment.DeviceTypeHelper.IsSameProduct(deviceObject.DeviceIdentification, "AS02LC-A")
                   || APEnvironment.DeviceTypeHelper.IsCompatibleDevice(deviceObject.DeviceIdentification, DeviceTypeConstants.ETHERCAT_SLAVE_DEVICE_TYPE,
                       "1DD_1051720001000000",
                       string.Empty);
        }
    }
}
