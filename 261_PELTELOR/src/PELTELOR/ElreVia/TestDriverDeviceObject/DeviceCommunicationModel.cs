using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.TestDriverShared.DeviceObject;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    /// <summary>Model to support communcaiton with target devices</summary>
    public class DeviceCommunicationModel : AbstractPropertyChangeModel
    {
        public const string DEVICE_NAME = "DeviceName";
        public const string GATEWAY_NAME = "GatewayName";
        public const string TARGET_ADDRESS = "TargetAddress";
        public const string TARGET_NAME = "TargetName";
        public const string LOCAL_PLC = "LocalPlc";
        public const string INSTANCE_NUMBER = "InstanceNumber";
        public const string CERTIFICATE_HANDLING = "CertificateHandling";
        public const string DEVICE_ID = "DeviceID";

        /// <summary>Name of the device to connect</summary>
        public string DeviceName
        {
            get { return _stDeviceName; }
            set 
            { 
                _stDeviceName = value;
                NotifyPropertyChanged(DEVICE_NAME);
            }
        }

        /// <summary>Name of the device's gateway, if the gateway shall be used</summary>
        public string GatewayName
        {
            get { return _stGatewayName; }
            set 
            {
                _stGatewayName = value;
                NotifyPropertyChanged(GATEWAY_NAME);
            }
        }

        /// <summary>Address of the device to connect; used if the device name is empty</summary>
        public string TargetAddress
        {
            get { return _stTargetAddress; }
            set 
            {
                _stTargetAddress = value;
                NotifyPropertyChanged(TARGET_ADDRESS);
            }
        }

        /// <summary>Name of the target to connect via local gateway
        /// Will be ignored if the device name is given or a gateway shall be used</summary>
        public string TargetName
        {
            get { return _stTargetName; }
            set 
            {
                _stTargetName = value;
                NotifyPropertyChanged(TARGET_NAME);
            }
        }

        /// <summary>Identify the target via a name</summary>
        public bool SetByName
        {
            get { return _bSetByName; }
            set 
            {
                _bSetByName = value;
                // This and the two flags below notify with literal names that have no matching
                // constant.
                NotifyPropertyChanged("SetByName");
            }
        }
        /// <summary>Identify the target via an address</summary>
        public bool SetByAddress
        {
            get { return _bSetByAddress; }
            set
            {
                _bSetByAddress = value;
                NotifyPropertyChanged("SetByAddress");
            }
        }

        /// <summary>Use the PLC on the local machine</summary>
        public bool SetLocalPlc
        {
            get { return _bSetLocalPlc; }
            set
            {
                _bSetLocalPlc = value;
                NotifyPropertyChanged("SetLocalPlc");
            }
        }

        /// <summary>instance number of the local plc</summary>
        public int InstanceNumber
        {
            get { return _iInstanceNumber; }
            set 
            {
                _iInstanceNumber = value;
                NotifyPropertyChanged(INSTANCE_NUMBER);
            }
        }

        public CertificateHandling CertificateHandling
        {
            get { return _certHandling; }
            set 
            {
                _certHandling = value;
                NotifyPropertyChanged(CERTIFICATE_HANDLING);
            }
        }

        public string DeviceID
        {
            get { return _stDeviceId; }
            set
            {
                _stDeviceId = value;
                // Notifies "DeviceId", while the constant DEVICE_ID is "DeviceID"; listeners
                // compare these names exactly.
                NotifyPropertyChanged("DeviceId");
            }
        }


        private string _stDeviceName;
        private string _stGatewayName;
        private string _stTargetAddress;
        private string _stTargetName;
        private bool _bSetByName;
        private bool _bSetByAddress;
        private bool _bSetLocalPlc;
        /// <summary>
        /// -1 is the initial instance number before any value is set.
        /// </summary>
        private int _iInstanceNumber = -1;
        private CertificateHandling _certHandling;
        private string _stDeviceId;
    }

}
