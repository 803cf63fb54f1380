/*
 * Converts a device parameter's array-string value into IP address bytes when it is wrapped, and
 * exposes them directly or through implicit conversion to byte[].
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorModbusSerialSlave.Util
{
    public class IPAddressParameter : ParamAdapter
    {
        private byte[] _addressBytes;

        protected override void Wrap(IParameter param)
        {
            // Without an existing parameter the bytes stay null, so AddressBytes and the
            // conversion return null.
            if (Exists)
            {
                _addressBytes = ParamUtil.CreateIPfromArrayString(((IDataElement)param).Value);
            }
        }

        public byte[] AddressBytes
        {
            get
            {
                return _addressBytes;
            }
        }

        /// <summary>
        /// Returns the stored array itself, not a copy.
        /// </summary>
        public static implicit operator byte[](IPAddressParameter param)
        {
            return param.AddressBytes;
        }
    }
}
