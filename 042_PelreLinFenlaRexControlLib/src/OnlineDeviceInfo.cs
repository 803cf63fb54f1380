/*
 * Holds one online device's identity and descriptive strings as bindable properties, filled either
 * from an IOnlineDevicePath, from separate strings, or from a Uid alone. Identity is the Uid only:
 * ==, Equals and GetHashCode all compare it ordinally and ignore case, so two instances with
 * different names but the same Uid count as equal in collections and lookups.
 */
using System;

namespace PelreLin.FenlaRex.ControlLib
{
    public class OnlineDeviceInfo : ValidatableViewModelBase, IOnlineDevicePath
    {
        private string _uid = string.Empty;

        private readonly IOnlineDevicePath _onlineDevicePath;

        private string _deviceName = string.Empty;

        private string _deviceAddress = string.Empty;

        private string _deviceType = string.Empty;

        private string _deviceId = string.Empty;

        private string _deviceVersion = string.Empty;

        public string Uid
        {
            get
            {
                return _uid;
            }
            set
            {
                Set(ref _uid, value);
            }
        }

        public string Name
        {
            get
            {
                return _deviceName;
            }
            set
            {
                Set(ref _deviceName, value);
            }
        }

        public string Address
        {
            get
            {
                return _deviceAddress;
            }
            set
            {
                Set(ref _deviceAddress, value);
            }
        }

        public string Type
        {
            get
            {
                return _deviceType;
            }
            set
            {
                Set(ref _deviceType, value);
            }
        }

        public string Id
        {
            get
            {
                return _deviceId;
            }
            set
            {
                Set(ref _deviceId, value);
            }
        }

        public string Version
        {
            get
            {
                return _deviceVersion;
            }
            set
            {
                Set(ref _deviceVersion, value);
            }
        }

        /// <summary>
        /// Unlike the other properties, Gateway is a plain auto-property that does not go through
        /// Set, and it stays null when only a Uid is given.
        /// </summary>
        public string Gateway { get; set; }

        /// <summary>
        /// Copies every field from the path once; later changes to the path are not reflected, but
        /// the path itself stays available through OnlineDevicePath.
        /// </summary>
        public OnlineDeviceInfo(IOnlineDevicePath onlineDevicePath)
        {
            _onlineDevicePath = onlineDevicePath;
            Uid = _onlineDevicePath.Uid;
            Name = _onlineDevicePath.Name;
            Address = _onlineDevicePath.Address;
            Id = _onlineDevicePath.Id;
            Type = _onlineDevicePath.Type.ToString();
            Version = _onlineDevicePath.Version;
            Gateway = _onlineDevicePath.Gateway;
        }

        public OnlineDeviceInfo(string name, string gateWay, string address, string id, string type, string version)
        {
            Uid = gateWay + "/" + address;
            Name = name;
            Gateway = gateWay;
            Address = address;
            Id = id;
            Type = type.ToString();
            Version = version;
        }

        public IOnlineDevicePath OnlineDevicePath
        {
            get
            {
                return this._onlineDevicePath;
            }
        }

        /// <summary>
        /// Only the Uid is set, which is enough for equality lookups; the other strings stay empty,
        /// and Gateway and OnlineDevicePath stay null.
        /// </summary>
        public OnlineDeviceInfo(string uid)
        {
            this.Uid = uid;
        }

        public static bool operator ==(OnlineDeviceInfo lObj, OnlineDeviceInfo rObj)
        {
            // Casting to object avoids calling this operator again; two nulls compare equal and a
            // single null compares unequal.
            if ((object)lObj == null || (object)rObj == null)
            {
                return (object)lObj == (object)rObj;
            }
            return lObj.Equals(rObj);
        }

        public static bool operator !=(OnlineDeviceInfo lObj, OnlineDeviceInfo rObj)
        {
            return !(lObj == rObj);
        }

        public override int GetHashCode()
        {
            // Hashing with the same case-insensitive comparer as Equals keeps equal Uids such as
            // "GW1/A" and "gw1/a" in the same hash bucket; a null Uid hashes like an empty one.
            return StringComparer.OrdinalIgnoreCase.GetHashCode(this.Uid ?? string.Empty);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || !(obj is OnlineDeviceInfo))
            {
                return false;
            }
            // A zero result from the case-insensitive compare means the Uids match, regardless of
            // the other fields.
            return string.Compare(Uid, (obj as OnlineDeviceInfo).Uid, StringComparison.OrdinalIgnoreCase) == 0;
        }
    }
}
