/*
 * Observable remote device type model whose numeric DDF value alone drives equality, hashing and
 * conversion to RemoteDeviceType.
 */
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using GalaSoft.MvvmLight;
using System;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    public class DeviceType : ObservableObject, IDeviceType
    {
        private string _devType;
        private int _ddfValue;
        public string DevType
        {
            get { return _devType; }
            set { this.Set<string>(ref _devType, value); }
        }
        public int DDFValue
        {
            get { return _ddfValue; }
            set { this.Set<int>(ref _ddfValue, value); }
        }

        public RemoteDeviceType GetDeviceTypeEnum()
        {
            // Parses the decimal string of DDFValue: for example, 3 becomes "3" and then
            // (RemoteDeviceType)3. Numeric strings parse even when no enum member has that value.
            return (RemoteDeviceType)Enum.Parse(typeof(RemoteDeviceType), this.DDFValue.ToString());
        }

        public override bool Equals(object other)
        {
            // Any IDeviceType with the same DDFValue counts as equal. DevType is ignored, which
            // keeps Equals consistent with GetHashCode.
            if (!(other is IDeviceType)) return false;

            return (this._ddfValue == (other as IDeviceType).DDFValue);
        }

        public override int GetHashCode()
        {
            return _ddfValue.GetHashCode();
        }
    }
}
