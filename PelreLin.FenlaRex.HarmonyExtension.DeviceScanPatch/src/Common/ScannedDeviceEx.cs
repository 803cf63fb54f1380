// Missing code of part 029 (written for this build, compiled into 029): a device of the extended scan dialog — the host's scanned
// device with the comparison result, the action that merging it into the project takes, its place (parent, connector) and alias.
using System;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Interfaces;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common
{
    public class ScannedDeviceEx : ScannedDevice, IScannedDevice
    {
        bool? _bFixedDevice;

        /// <summary>The result of comparing it with the other list (scanned or configured).</summary>
        public Result ComparisonResult { get; set; }

        /// <summary>What merging it into the project does with it (move, disable, enable).</summary>
        public Result ResultAction { get; set; }

        /// <summary>Its place as the comparison sees it (set when a comparison lists it).</summary>
        public IScannedDeviceInfo DeviceInfo { get; set; }

        /// <summary>The device (or junction) above it; null at the top.</summary>
        public ScannedDeviceEx ParentScannedDevice { get; set; }

        /// <summary>The id of the connector of the parent it hangs on; -1 for none.</summary>
        public int ConnectorID { get; set; } = -1;

        /// <summary>The id of the explicit connector (junction) it hangs on.</summary>
        public new int ExplicitConnectorID
        {
            get { return iExplicitConnectorID; }
            set { iExplicitConnectorID = value; }
        }

        /// <summary>The scanned device it was copied from.</summary>
        public ScannedDevice OriginalScannedDevice { get; set; }

        /// <summary>The project object it became (or is) after merging.</summary>
        public Guid GuidDevice { get; set; }

        /// <summary>Its project node as a stream, to paste it elsewhere when it moves.</summary>
        public Stream NodeStream { get; set; }

        /// <summary>Whether merging puts it into the project.</summary>
        public bool bShouldInserted { get; set; } = true;

        /// <summary>Whether its alias is also the alias of another device.</summary>
        public bool DuplicatedAliasAddress { get; set; }

        /// <summary>Whether its rows are highlighted (as the match of the device selected in the other list).</summary>
        public bool Highlight { get; set; }

        /// <summary>Whether it stands for an empty slot.</summary>
        public bool IsEmptySlotWrapper { get; set; }

        /// <summary>
        /// Whether the device is fixed in its parent: the family's device repository says the user can neither remove, add,
        /// copy nor reconnect it (such a device keeps its alias and place).
        /// </summary>
        public bool FixedDevice
        {
            get
            {
                if (_bFixedDevice == null)
                    _bFixedDevice = IsFixedByRepository();
                return _bFixedDevice.Value;
            }
        }

        bool IsFixedByRepository()
        {
            IDeviceIdentification identification = devsdesc?.DeviceIdentification;
            if (identification == null)
                return false;
            try
            {
                if (!APEnvironment.DiaDeviceRepo.GetDeviceProperty(identification, out IDiaDeviceProperty property) || property?.NodeInfo == null)
                    return false;
                return !property.NodeInfo.CanRemoveByUser && !property.NodeInfo.CanAddByUser
                    && !property.NodeInfo.CanCopyPaste && !property.NodeInfo.CanReConnect;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Sets its device description (null: none installed).</summary>
        public void SetDevsdesc(IDeviceDescription description)
        {
            SetDeviceDescriptions(description == null ? null : new[] { description });
            _bFixedDevice = null;
        }

        public bool IsFixedDevice()
        {
            return FixedDevice;
        }

        /// <summary>The guid it shares with the device it was matched with in the other list; empty when unmatched.</summary>
        public Guid GetMatchedGuid()
        {
            return DeviceInfo == null ? Guid.Empty : DeviceInfo.MatchedGuid;
        }

        /// <summary>The nearest device above it that is not a junction; null at the top.</summary>
        public ScannedDeviceEx GetParentRootDevice()
        {
            ScannedDeviceEx parent = ParentScannedDevice;
            while (parent is ScannedJunctionEx)
                parent = parent.ParentScannedDevice;
            return parent;
        }

        /// <summary>Whether it is the same device (name and id).</summary>
        public bool IsSameDevice(IScannedDevice device)
        {
            return device != null && ScannedDeviceHelper.IsSameDevice(this, device);
        }

        /// <summary>Whether it sits in a slot of its parent (a slot number, or a slot object in the project).</summary>
        public bool IsInSlot()
        {
            if (iSlotnumber >= 0)
                return true;
            if (guidConfig == Guid.Empty)
                return false;
            try
            {
                int nProjectHandle = APEnvironment.PSHelper.GetCurrentProjectHandle();
                return APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidConfig)
                    && typeof(ISlotDeviceObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidConfig).ObjectType);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Whether devices below it sit in its slots.</summary>
        public bool HasSlot()
        {
            return subDevices.OfType<ScannedDeviceEx>().Any(d => d.IsInSlot());
        }

        /// <summary>Whether the scanned device is an empty slot (its id is that of an empty slot of its vendor).</summary>
        public bool IsEmptySlot()
        {
            return Utilities.IsEmptySlot(this);
        }

        /// <summary>Its alias (1 to 65535) from its alias value; false when it has none.</summary>
        public bool TryGetAlias(out int alias)
        {
            alias = 0;
            DeviceScanAdditionalParameters parameter = AliasParameter;
            return parameter != null && int.TryParse(parameter.stValue, out alias)
                && alias >= Constants.STATION_ALIAS_MINIMUM && alias <= Constants.STATION_ALIAS_MAXIMUM;
        }

        DeviceScanAdditionalParameters AliasParameter
        {
            get
            {
                return AdditionalParams?.Find(p => string.Equals(p.stColumnName, Resource.ALIASADDRESS, StringComparison.OrdinalIgnoreCase))
                    ?? AdditionalParams?.Find(p => p.lParameterID == Constants.ETC_STATION_ALIAS);
            }
        }

        DeviceScanAdditionalParameters EnableAliasParameter
        {
            get { return AdditionalParams?.Find(p => string.Equals(p.stColumnName, Resource.ENABLEALIASADDRESS, StringComparison.OrdinalIgnoreCase)); }
        }

        /// <summary>Whether it has alias addressing switched on (its enable value says so; false without one).</summary>
        public bool IsEnableAlias()
        {
            DeviceScanAdditionalParameters parameter = EnableAliasParameter;
            return parameter != null && bool.TryParse(parameter.stValue, out bool bEnabled) && bEnabled;
        }

        /// <summary>Like <see cref="IsEnableAlias"/>, but a device without an enable value (a scanned one) counts as enabled.</summary>
        public bool IsEnableAliasOrDefault()
        {
            return EnableAliasParameter == null || IsEnableAlias();
        }

        /// <summary>Sets its alias value.</summary>
        public void UpdateAlias(int alias)
        {
            DeviceScanAdditionalParameters parameter = AliasParameter;
            if (parameter != null)
                parameter.stValue = alias.ToString(System.Globalization.CultureInfo.InvariantCulture);
            else
                this.UpdateAdditionalParameters(DeviceScanAdditionalParametersHelper.CreateAliasAddress(alias.ToString(System.Globalization.CultureInfo.InvariantCulture), IsEnableAlias()));
        }

        /// <summary>
        /// Gives a device put into the configuration its alias values: alias addressing is on when it has an alias (then the alias
        /// is editable); a fixed device gets none.
        /// </summary>
        public void AddEnableAliasParameters()
        {
            if (FixedDevice)
                return;
            bool bEnabled = TryGetAlias(out int alias);
            if (EnableAliasParameter == null)
                this.UpdateAdditionalParameters(DeviceScanAdditionalParametersHelper.CreateEnableAliasAddress(bEnabled));
            DeviceScanAdditionalParameters aliasParameter = AliasParameter;
            if (aliasParameter == null)
                this.UpdateAdditionalParameters(DeviceScanAdditionalParametersHelper.CreateAliasAddress(bEnabled ? alias.ToString(System.Globalization.CultureInfo.InvariantCulture) : string.Empty, bEnabled));
            else
                aliasParameter.bEditable = IsEnableAlias();
        }

        /// <summary>It was moved into the list (below the parent, at the index): it remembers the move and its new place.</summary>
        public void Moved(ScannedDeviceEx parentScannedDevice, LList<ScannedDevice> newDeviceList, int index)
        {
            ParentScannedDevice = parentScannedDevice;
            ResultAction |= Result.Moved;
            DeviceInfo?.Moved(parentScannedDevice, this, newDeviceList);
        }
    }
}
