/*
 * Supplies the diagnosis entry for devices of two device types that share one module ID,
 * registered through the DeviceType attributes so DiagnosisBuilder's type lookup can select this
 * class. It differs from DiagnosisBase only in how the display name is built.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Diagnosis
{
    [DeviceType(deviceType: 4102, moduleId: BUILT_IN_IO_MODULE_ID)]
    [DeviceType(deviceType: 4096, moduleId: BUILT_IN_IO_MODULE_ID)]
    class BuiltInIODiagnosis : DiagnosisBase
    {
        /// <summary>
        /// Used by both DeviceType attributes on the class.
        /// </summary>
        public const string BUILT_IN_IO_MODULE_ID = "385320784";

        protected string _deviceName;

        public BuiltInIODiagnosis(IDeviceObject deviceObject, IParameter2 parameter,
            IConnector connector = null,
            PELTELOR.ElreVia.Core.Objects.IObjectManager10 objMgr = null,
            PelreLin.FenlaRex.Core.Utilities.IDeviceTypeTranslater devTypeTranslater = null)
            : base(deviceObject, parameter, connector, objMgr, devTypeTranslater)
        {

        }

        public override string DeviceName
        {
            get
            {
                // The name is built on first read and cached, so a later change to the connector
                // or stub name is not picked up.
                if(_deviceName == null)
                {
                    if(_connector != null)
                    {
                        // For example, stub name "Dev" and interface name "IF1" give "Dev : IF1".
                        _deviceName = string.Format("{0} : {1}", _metaObjectStub.Name, _connector.VisibleInterfaceName);
                    }
                    else
                    {
                        _deviceName = _metaObjectStub.Name;
                    }
                }
                return _deviceName;
            }
        }
    }
}
