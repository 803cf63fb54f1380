// Written for this build: 034's overview data of one EtherCAT slave (not shipped; only the members its callers use): the
// slave's name, address, optional flag, identification mode and station alias, read from and written to the slave's
// EtherCAT parameters (the ids in Utilities). Two data of the same values are equal, so a fresh read tells a change.
using System;
using System.Collections.Generic;
using System.Globalization;
using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Interfaces;
using PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor.Views;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.EtherCATMasterOverviewEditor
{
    internal class ECATMasterOverviewData : IECATMasterOverviewData
    {
        private readonly IDeviceObject _slave;
        private bool _optional;

        public ECATMasterOverviewData(IDeviceObject masterDevice, IMetaObject metaObject, DIAEtherCATMasterOverviewEditor editor)
        {
            MetaObject = metaObject;
            _slave = metaObject?.Object as IDeviceObject;
            IsAutoConfig = masterDevice is IIoProvider master && Utilities.IsAutoConfig(master);
            Name = metaObject?.Name ?? string.Empty;
            Address = GetValue(Utilities.ETC_PHYS_ADR_PARA_ADR) ?? string.Empty;
            _optional = bool.TryParse(GetValue(Utilities.ETC_OPTIONAL), out bool optional) && optional;
            int mode = int.TryParse(GetValue(Utilities.ETC_DEVICE_IDENTITY_MODE), NumberStyles.Integer, CultureInfo.InvariantCulture, out int m) ? m : 0;
            Identification = Enum.IsDefined(typeof(Identifications), mode) ? (Identifications)mode : Identifications.Disabled;
            EnableIdentification = Identification != Identifications.Disabled;
            Alias = decimal.TryParse(GetValue(Utilities.ETC_STATION_ALIAS), NumberStyles.Number, CultureInfo.InvariantCulture, out decimal alias) ? alias : 0m;
            IdentificationList = (Identifications[])Enum.GetValues(typeof(Identifications));
        }

        public event EventHandler OnOptionalChanged;

        public bool IsAutoConfig { get; }

        public IMetaObject MetaObject { get; }

        public IList<Identifications> IdentificationList { get; }

        public string Name { get; }

        public string Address { get; }

        public bool Optional
        {
            get => _optional;
            set
            {
                if (_optional == value)
                {
                    return;
                }
                _optional = value;
                OnOptionalChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool EnableIdentification { get; set; }

        public Identifications Identification { get; set; }

        public decimal Alias { get; set; }

        private string GetValue(long parameterId)
        {
            return _slave?.DeviceParameterSet?.GetParameter(parameterId)?.Value;
        }

        public override bool Equals(object obj)
        {
            return obj is IECATMasterOverviewData other
                && other.Name == Name && other.Address == Address && other.Optional == Optional
                && other.EnableIdentification == EnableIdentification && other.Identification == Identification && other.Alias == Alias;
        }

        public override int GetHashCode()
        {
            return (Name ?? string.Empty).GetHashCode() ^ (Address ?? string.Empty).GetHashCode() ^ Alias.GetHashCode();
        }
    }
}
