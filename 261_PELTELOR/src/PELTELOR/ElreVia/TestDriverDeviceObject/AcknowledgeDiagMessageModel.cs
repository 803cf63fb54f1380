/*
 * Reads and writes the name of the device or connector whose diagnosis messages are acknowledged,
 * stored in test case data, and announces each change of that name.
 */
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverDeviceObject
{
    /// <summary>Model to support acknowledging diagnosis messages</summary>
    public class AcknowledgeDiagMessageModel : AbstractPropertyChangeModel
    {

        /// <summary>
        /// Used both as the key in the test case data and as the name given in change
        /// notifications.
        /// </summary>
        public const string DEVICE_NAME = "DeviceName";

        /// <summary>The device or connector whose messages are acknowledged</summary>
        public string DeviceName
        {
            get
            {
                return _stDeviceName;
            }
            set
            {
                _stDeviceName = value;
                NotifyPropertyChanged(DEVICE_NAME);
            }
        }

        /// <summary>
        /// Goes through the DeviceName setter, so loading also raises a change notification.
        /// </summary>
        internal void Load(TestCaseData data)
        {
            DeviceName = data.ReadString(DEVICE_NAME);
        }

        internal void Save(TestCaseData data)
        {
            data.UpdateString(DEVICE_NAME, DeviceName);
        }

        private string _stDeviceName;
    }
}
