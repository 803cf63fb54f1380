/*
 * Holds a device type name and a number, raising change notifications through the MvvmLight Set
 * helper. Equality and hashing use only the number, which can also be turned into a
 * RemoteDeviceType.
 */
using PelreLin.FenlaRex.ModbusEditor.Channel;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;
using GalaSoft.MvvmLight;
using System;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Models
{
    public class DeviceType :ObservableObject, IDeviceType
    {
        #region Private Variables
        private string _devType;
        private int _ddfValue;
        #endregion

        #region Constructor(s)
        #endregion

        #region Override Members

        /// <summary>
        /// Any IDeviceType with the same DDFValue counts as equal, whatever its DevType or class;
        /// null and other types give false.
        /// </summary>
        public override bool Equals(object other)
        {
            if (!(other is IDeviceType)) return false;

            return this._ddfValue == (other as IDeviceType).DDFValue;
        }

        public override int GetHashCode() => DDFValue.GetHashCode();
        #endregion

        #region Public Properties
        public string DevType
        {
            get => _devType;
            set => Set(ref _devType, value);
        }

        public int DDFValue
        {
            get => _ddfValue;
            set => Set(ref _ddfValue, value);
        }
        #endregion 

        #region Public Methods

        /// <summary>
        /// Parses the number as text, so a DDFValue of 5 yields the enum value 5. Enum.Parse
        /// accepts numeric strings even when no named member has that value.
        /// </summary>
        public RemoteDeviceType GetDeviceTypeEnum() =>
            (RemoteDeviceType)Enum.Parse(typeof(RemoteDeviceType), DDFValue.ToString());

        #endregion

        #region Protected Methods
        #endregion

        #region Other Members (Events,...)
        #endregion
    }
}
