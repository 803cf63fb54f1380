using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.GraphicConfig.Resources;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Comparisons;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Interfaces;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.ScanControlPatch;
using PELTELOR.ElreVia.DeviceScanDialogs;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common
{
    /// <summary>
    /// Reconciles a scan with the configured devices in place. Stages run in order: Added, Moved,
    /// Removed, then deferred additions. Scanned devices whose configured parent was not found yet
    /// are held in NeedToAddLater until the last stage.
    /// </summary>
    public class AutoResolveHelper
    {
        public AutoResolveHelper(IScanControlEx scanControl)
        {
            NeedToAddLater   = new LList<ScannedDeviceEx>();
            ScanControl      = scanControl;
        }

        private readonly IScanControlEx ScanControl;

        #region Auto Resolving
        /// <summary>
        /// Gets or sets the config devices.
        /// </summary>
        /// <value>
        /// The config devices.
        /// </value>
        private LList<ScannedDevice> ConfigDevices { get; set; }

        /// <summary>
        /// Need to which the config device dependent on later.
        /// </summary>
        private LList<ScannedDeviceEx> NeedToAddLater { get; }

        /// <summary>
        /// Performs auto resolving for the unmatched devices.
        /// </summary>
        /// <param name="scannedDevices">The scanned devices.</param>
        /// <param name="configDevices">The config devices.</param>
        /// <remarks>
        /// This method resolve according to following rules
        ///     1. *Added Devices  rule. Add them to the end of their corresponding drives.
        ///         a. When revoked, will have priority to move devices into the Removed devices by the internal method to increase the matched other scanned devices.
        ///     2. *Moved Devices  rule. Move them to their corresponding drives.
        ///         a. When revoked, will have priority to move devices into the Removed devices by the internal method to increase the matched other scanned devices.
        ///     3. *Removed Devices rule. Move them to end of their current drives.
        ///         a. When revoked, compare the devices with the scanned device list again.
        ///     4. **Re-resolving!!!!! ( Re-resolving the config device who had dependency to scanned pending device)
        ///         a. When revoked, Add the scanned device again.
        ///  *performs back to (3.) once again
        /// </remarks>
        public void AutoResolve(LList<ScannedDevice> scannedDevices, LList<ScannedDevice> configDevices)
        {
            // #01 Added devices
            var comparisonHelper = new ComparisonHelper(scannedDevices, configDevices);
            // Each stage builds a fresh ComparisonHelper and compares again, because the previous
            // stage has changed the config list and the results it sets decide what the next stage
            // picks up.
            comparisonHelper.Compare();
            AutoResolve(scannedDevices, configDevices, Result.Added);
            var runOriginal = true;
            // Refreshes the table after the Added stage so that Moved works on the devices that
            // were just inserted; runOriginal is passed by ref only because Prefix takes it.
            AddConfigDeviceToTablePatch.Prefix(ScanControl, configDevices, null, ref runOriginal);
            
            // #02 Moved devices
            comparisonHelper = new ComparisonHelper(scannedDevices, configDevices);
            comparisonHelper.Compare();
            AutoResolve(scannedDevices, configDevices, Result.Moved);
            
            // #03 Removed devices
            comparisonHelper = new ComparisonHelper(scannedDevices, configDevices);
            comparisonHelper.Compare();
            // The Removed stage calls the three-argument overload with tryToPair left true, so
            // removed config devices are paired with added duplicates instead of only being moved
            // to the end.
            AutoResolve(configDevices, Result.Removed);

            // #04 Needs to check again, because there is some config devices which had dependency to scanned device which was pending
            AddRestAddedDevices();
            // The table is refreshed a second time because AddRestAddedDevices can insert devices
            // after the first refresh.
            AddConfigDeviceToTablePatch.Prefix(ScanControl, configDevices, null, ref runOriginal);
        }

        /// <summary>
        /// Performs auto resolving for the specific result of unmatched devices.
        /// </summary>
        /// <param name="scannedDevices">The scanned devices.</param>
        /// <param name="configDevices">The config devices.</param>
        /// <param name="result">The result.</param>
        /// <remarks>
        /// It is called at the Added, Moved and Removed(just moving removed devices) stage of the #AutoResolve method
        /// and it resolve the unmatched scanned devices by specific result type for
        /// mostly 1 scanned device vs ... configured devices
        /// </remarks>
        private void AutoResolve(LList<ScannedDevice> scannedDevices
            , LList<ScannedDevice> configDevices
            , Result result)
        {
            // This must be set before any resolve step, since the pairing, finding and moving
            // helpers read ConfigDevices rather than the argument.
            ConfigDevices = configDevices;

            // Move not found Devices to end
            MoveRemovedDevicesToEnd(configDevices);

            AutoResolve(scannedDevices, result);
        }

        private void MoveRemovedDevicesToEnd(LList<ScannedDevice> configDevices)
        {
            AutoResolve(configDevices, Result.Removed, false);
        }
        
        private void AddRestAddedDevices()
        {
            // Adds are retried against ConfigDevices as it stands now; a device whose parent is
            // still missing gets re-queued by TryGetTargetParentConfiguredDev, and is then dropped
            // by the Clear below.
            if(NeedToAddLater.Any())
            {
                // Could be whole scanned device list was gone, then just add again for the removed config devices
                NeedToAddLater.ForEach(d =>
                {
                    AddToConfiguredDevices(d, ConfigDevices);
                });
            }
            
            // Cleared every time so that a later AutoResolve call on the same helper never retries
            // stale devices.
            NeedToAddLater.Clear();
        }
        
        /// <param name="scannedDevices">The scanned devices.</param>
        /// <param name="targetResult">The result.</param>
        /// <param name="tryToPair">The try to pair.</param>
        private void AutoResolve(LList<ScannedDevice> scannedDevices, Result targetResult, bool tryToPair = true)
        {
            // Walks in iIndex order so that earlier insertions shift the later targets' positions
            // in a predictable way. Iterating over a copy lets the helpers remove or insert in the
            // source list while the loop runs.
            var targetDevices = scannedDevices.OrderBy(s => s.iIndex).ToList();
            foreach(var scannedDevice in targetDevices)
            {
                if(IsTarget(scannedDevice, out ScannedDeviceEx targetDevice, out ScannedJunctionEx targetJunctionDevice))
                {
                    var result = targetDevice.ComparisonResult;
                    // Disabled is masked off so a disabled device is still resolved under its main
                    // result. Note that AutoResolveScannedDevice receives this masked value.
                    result &= ~Result.Disabled;
                    
                    // Found tasks by this result type
                    if (targetJunctionDevice == null)
                    {
                        var autoResolveDevice = targetResult.Equals(result);
                        if (autoResolveDevice)
                        {
                            if (AutoResolveScannedDevice(targetDevice, result, tryToPair) == false)
                            {
                                // A true return from AddToConfiguredDevices means the whole
                                // subtree was copied by AddDeviceRecursive, so its children are
                                // skipped to avoid adding them twice.
                                continue;
                            }
                        }
                    }
                    
                    if (targetDevice.subDevices.Count > 0)
                    {
                        // Children are visited even when the parent was not resolved, because a
                        // child can carry a different result from its parent.
                        AutoResolve(targetDevice.subDevices, targetResult, tryToPair);
                    }
                }
            }
        }

        /// <summary>
        /// auto resolve
        /// NOTE : there are async methods and return before completed, so return value (when false) is for not to do not needed job
        /// </summary>
        /// <param name="scannedDevice"></param>
        /// <param name="result"></param>
        /// <param name="tryToPair"></param>
        /// <returns></returns>
        private bool AutoResolveScannedDevice(ScannedDeviceEx scannedDevice
            , Result result
            , bool tryToPair)
        {
            switch (result)
            {
                case Result.Matched:
                    MatchToConfiguredDevices(scannedDevice, ConfigDevices);
                    break;
                case Result.Added:
                case Result.Added | Result.Disabled:
                    if (AddToConfiguredDevices(scannedDevice, ConfigDevices))
                    {
                        // Returns false so that the caller skips the subtree, which was already
                        // added recursively.
                        return false;
                    }
                    break;
                case Result.Moved:
                    MoveToConfiguredDevices(scannedDevice, ConfigDevices);
                    break;
                case Result.Removed:
                    HandleRemovedDevice(tryToPair, scannedDevice);
                    break;
                case Result.Disabled:
                    break;
            }

            return true;
        }

        private void HandleRemovedDevice(bool tryToPair, ScannedDeviceEx scannedDevice)
        {
            // Try to pair
            if (tryToPair)
            {
                // When pairing is enabled, a removed device is never moved to the end. Pairing
                // either matches it or leaves it where it is.
                PairRemovedDevices(scannedDevice);
                return;
            }

            // It means the devices were not resolved, so move them to end
            MoveToEnd(scannedDevice);
        }
        
        /// <summary>
        /// Returns true for every junction regardless of type, so their children get traversed.
        /// Plain devices qualify only when their id type is in Constants.CompareDevTypes, and
        /// non-Ex devices never do.
        /// </summary>
        private bool IsTarget(IScannedDevice scannedDevice, out ScannedDeviceEx scannedDeviceEx, out ScannedJunctionEx scannedJunctionEx)
        {
            scannedDeviceEx     = null;
            scannedJunctionEx   = null;
            var device          = scannedDevice as ScannedDeviceEx;
            if (device == null)
            {
                return false;
            }

            scannedDeviceEx = device;
            var junction    = scannedDevice as ScannedJunctionEx;
            if(junction != null)
            {
                scannedJunctionEx = junction;
                return true;
            }

            // A null id gives false here.
            return IsTarget(scannedDevice.GetDeviceId());
        }
        
        private static bool IsTarget(IDeviceIdentification id)
        {
            return id != null && Constants.CompareDevTypes.Contains(id.Type);
        }
        #endregion
        
        #region ResolveScannedDevice function
        private void MatchToConfiguredDevices(ScannedDeviceEx scannedDevice, LList<ScannedDevice> configDevices)
        {
            // If it has alias, then trying to find corresponding device => false
            if (scannedDevice.TryGetAlias(out int address))
            {
                // A device that has an alias address keeps its place, because the alias identifies
                // it; only devices without an alias get moved.
                return; 
            }

            // => It means the device has no alias, so add to end
            MoveToConfiguredDevices(scannedDevice, configDevices);
        }

        private void PairRemovedDevices(ScannedDeviceEx removedDevice)
        { 
            // No partner...
            if (removedDevice.subDevices.Any(d => IsECATSlave(d)))
            {
                // Devices that have an EtherCAT slave child are never paired. This is the same check
                // TryFindAddedConfiguredWithSameDeviceId uses to exclude candidates.
                return;
            }

            // Only the top-most removed device of a removed subtree is paired. Its removed
            // descendants get their partners from the sub-device transfer below.
            if (removedDevice.ParentScannedDevice == null || (removedDevice.ParentScannedDevice.ComparisonResult != Result.Removed))
            {
                if (TryFindAddedConfiguredWithSameDeviceId(removedDevice.GetDeviceId(), ConfigDevices, out ScannedDeviceEx addedConfiguredDev))
                {
                    var oldParentDevices     = removedDevice.ParentScannedDevice == null ? ConfigDevices : removedDevice.ParentScannedDevice.subDevices;
                    var destParentDevices    = addedConfiguredDev.ParentScannedDevice == null ? ConfigDevices : addedConfiguredDev.ParentScannedDevice.subDevices;
                    
                    // macth device found
                    // change alias
                    UpdateAliasAddress(addedConfiguredDev, removedDevice);
                    
                    // move the corresponding added configured device into the removed device location
                    MoveDev(addedConfiguredDev.DeviceInfo.EnabledIndex, destParentDevices, removedDevice, addedConfiguredDev.ParentScannedDevice,oldParentDevices);
                    
                    // remove added config device from the list
                    destParentDevices.Remove(addedConfiguredDev);

                    // Iterates over a copy, because MoveDev removes each child from
                    // addedConfiguredDev.subDevices.
                    foreach (var subDevice in addedConfiguredDev.subDevices.OfType<ScannedDeviceEx>().ToList())
                    {
                        var junctionSubDevice = subDevice as ScannedJunctionEx;
                        if (junctionSubDevice != null)
                        {
                            PairJunctionSubDevices(removedDevice, junctionSubDevice);
                        }
                        else
                        {
                            // set result action as the caller function called after
                            var previousResult = subDevice.ResultAction;
                            
                            // move subdevices
                            MoveDev(subDevice.DeviceInfo.EnabledIndex, removedDevice.subDevices, subDevice, removedDevice, addedConfiguredDev.subDevices);
                            
                            // recover result action
                            subDevice.ResultAction = previousResult;
                        } 
                    }

                    // update result
                    removedDevice.UpdateResult(Result.Matched);
                }
            }
        }
        
        private void PairJunctionSubDevices(ScannedDeviceEx removedDevice, ScannedJunctionEx junctionEx)
        {
            // find corresponding junction device
            var correspondingJunctionDevice = removedDevice.subDevices.Find(d => d.ExplicitConnectorID.Equals(junctionEx.ExplicitConnectorID)) as ScannedDeviceEx;
            
            // no matched junction, so ignore
            if (correspondingJunctionDevice == null)
            {
                return;
            }
            
            foreach (var subDevice in junctionEx.subDevices.OfType<ScannedDeviceEx>().ToList())
            {
                // set result action as the caller function called after
                var previousResult = subDevice.ResultAction;

                // move sub devices
                MoveDev(subDevice.DeviceInfo.EnabledIndex, correspondingJunctionDevice.subDevices, subDevice, correspondingJunctionDevice, junctionEx.subDevices);
                
                // recover result action
                subDevice.ResultAction = previousResult;
            }
        }

        private static bool IsECATSlave(ScannedDevice d)
        {
            var id = d.GetDeviceId();
            if (id == null)
            {
                return false;
            }
            return id.Type == Constants.ETHERCAT_SLAVE_DEVICE_TYPE;
        }
        
        private bool AddToConfiguredDevices(ScannedDeviceEx scannedDevice, LList<ScannedDevice> configDevices)
        {
            // find at the hierarchy level, add the config device
            if (!TryGetTargetParentConfiguredDev(scannedDevice, configDevices, out ScannedDeviceEx parentConfiguredDevice))
            {
                // False here also covers the deferred case: if the parent is not yet in the
                // config, the device is queued in NeedToAddLater and resolved again at the end.
                return false;
            }

            // find device list
            var addingList = parentConfiguredDevice == null ? configDevices : parentConfiguredDevice.subDevices;

            // check existing same device
            if (TryGetConfiguredSameDeviceId(scannedDevice, addingList, out var addedConfiguredDevice))
            {
                // Update the alias address before searching the same device child device list again
                // Because the address is used to find same child devices
                UpdateAliasAddress(scannedDevice, addedConfiguredDevice);

                // update result to show in list
                UpdateResult(scannedDevice, addedConfiguredDevice);

                // move
                MoveDev(scannedDevice.DeviceInfo.EnabledIndex, addingList, addedConfiguredDevice, parentConfiguredDevice,addingList);
                
                // The returned false means the children are not copied. They are resolved by the
                // caller's recursion against the reused device.
                SortDevices(addingList);

                return false;
            }

            // There is no same device, so add
            if (parentConfiguredDevice == null)
            {
                AddDeviceRecursive(scannedDevice, null, configDevices);
            }
            else
            {
                AddDeviceRecursive(scannedDevice, parentConfiguredDevice, parentConfiguredDevice.subDevices);
            }
            
            return true;
        }

        private void UpdateAliasAddress(ScannedDeviceEx scannedDevice, ScannedDeviceEx configDevice)
        {
            // Only applies when the config device has alias enabled and the scanned device
            // actually has an alias address; otherwise the config alias is left unchanged.
            if (configDevice.IsEnableAlias() && scannedDevice.TryGetAlias(out int address))
            {
                configDevice.UpdateAlias(address);
            }
        }
        
        private static void UpdateResult(ScannedDeviceEx scannedDevice, ScannedDeviceEx configDevice)
        {
            // skip junction device
            if (scannedDevice is ScannedJunctionEx)
            {
                return;
            }
            
            var deviceName = scannedDevice.DeviceName;  // = device type name : eg) EK1101
            // Unknown devices are never marked Matched, because their type name cannot be trusted
            // as a pairing key.
            if (deviceName.Contains(Resources.DEVICE_SCANNER_UNKNOWN_DEVICE_NAME) == true)
            {
                return;
            }

            if (scannedDevice.ComparisonResult == Result.Added)
            {
                // A shared new Guid links the scanned device and its config copy. FindDevice later
                // finds this pair by MatchedGuid, for example when looking up a parent.
                var guid = Guid.NewGuid();
                scannedDevice.DeviceInfo.MatchedGuid = guid;
                configDevice.DeviceInfo.MatchedGuid = guid;

                scannedDevice.UpdateResult(Result.Matched);
                configDevice.UpdateResult(Result.Matched);
            }
        }

        private static bool TryGetConfiguredSameDeviceId(ScannedDeviceEx scannedDevice, IList<ScannedDevice> configDevices, out ScannedDeviceEx configDevice)
        {
            configDevice = configDevices
                .OrderBy(d => d.iIndex)
                .FirstOrDefault(d =>
                {
                    var subDevice = d as ScannedDeviceEx;
                    if (subDevice == null)
                    {
                        return false;
                    }
                    
                    var targetId = scannedDevice.GetDeviceId();
                    var subId = subDevice.GetDeviceId();
                    if (targetId == null || subId == null)
                    {
                        return false;
                    }

                    // Type is same?
                    if (subId.Type != targetId.Type ||
                        subId.Id.Equals(targetId.Id, StringComparison.InvariantCultureIgnoreCase) == false)
                    {
                        return false;
                    }
                    
                    // If it is fixed device, then only find from disabled list
                    if (scannedDevice.FixedDevice == true 
                        && subDevice.FixedDevice == true
                        && subDevice.ComparisonResult.HasFlag(Result.Disabled))
                    {
                        return true;
                    }

                    // If it is generic device, then only find from removed list
                    if (subDevice.ComparisonResult.HasFlag(Result.Removed) == false)
                    {
                        return false;
                    }
                    
                    return true;

                }) as ScannedDeviceEx;

            return configDevice != null;
        }
        
        /// <summary>
        /// 일치하는 장치에 대한 이전 정보를 가지고 있는 타겟 타입의 스캔된 장치를 반환한다.
        /// </summary>
        /// <param name="targetId">The target identifier.</param>
        /// <param name="configDevices">The config devices.</param>
        /// <param name="configDevice">The scanned device matched at the remove devices with the same target type.</param>
        /// <returns></returns>
        private static bool TryFindAddedConfiguredWithSameDeviceId(IDeviceIdentification targetId, IList<ScannedDevice> configDevices, out ScannedDeviceEx configDevice)
        {
            configDevice = null;
            foreach (var device in configDevices.OfType<ScannedDeviceEx>().OrderBy(d => d.iIndex))
            {
                // Walks depth-first in iIndex order and returns the first match. A candidate must
                // be Matched, have an empty guidConfig (so it was added during this run and not
                // loaded from the project), and have no EtherCAT slave child.
                if (device is ScannedJunctionEx == false && SameDeviceIds(targetId, device.GetDeviceId()))
                {
                    // EK1110 같은 리피터 장비는 EtherCAT에 subDevice인 Slave가 있는데 
                    // EK1819도 동일한 ModuleIdent("0x047F3052") 값을 가지고 있어 EK1110까지 Added되는 문제가 발생함.
                    var hasChildEtherCAT = device.subDevices.Any(d => IsECATSlave(d));
                    if (hasChildEtherCAT == false &&
                        device.ComparisonResult.HasFlag(Result.Matched) &&
                        device.guidConfig.Equals(Guid.Empty))
                    {
                        configDevice = device;
                        return true;
                    }
                }

                // Recurses into every non-empty subtree, including junctions, which are skipped
                // only as candidates.
                if (device.subDevices.Any() && TryFindAddedConfiguredWithSameDeviceId(targetId, device.subDevices, out configDevice))
                {
                    return true;
                }
            }

            return false;
        }

        private static bool SameDeviceIds(IDeviceIdentification targetId, IDeviceIdentification configuredId)
        {
            return targetId != null && configuredId != null
                && configuredId.Type == targetId.Type && configuredId.Id.Equals(targetId.Id, StringComparison.InvariantCultureIgnoreCase);
        }
        
        /// <summary>
        /// Adds the device recursive.
        /// </summary>
        /// <param name="scannedDevice">The scanned device.</param>
        /// <param name="parentConfiguredDevice">The parent configured device.</param>
        /// <param name="devices">The devices.</param>
        private void AddDeviceRecursive(ScannedDeviceEx scannedDevice, ScannedDeviceEx parentConfiguredDevice, LList<ScannedDevice> devices)
        {
            ScannedDeviceEx newDevice;

            // Noted : Junction devices must be duplicated, since they are the items and locations of the scanned list 
            if (scannedDevice is ScannedJunctionEx)
            {
                newDevice = new ScannedJunctionEx();
                scannedDevice.CopyToEx(newDevice);
            }
            else
            {
                // Non-junction devices whose result, Disabled aside, is not Added are skipped
                // along with their whole subtree, because they are already configured.
                if ((scannedDevice.ComparisonResult & ~Result.Disabled) != Result.Added)
                {
                    return;
                }

                newDevice = new ScannedDeviceEx();
                scannedDevice.CopyToEx(newDevice);

                // Since a new device is going to be added, config device info must be created too.
                newDevice.DeviceInfo = new ScannedDeviceInfo(newDevice, devices);

                // Give the new device a unique name among the configured devices
                var names = new LList<string>();
                // Names are collected from the whole configured tree, not just this level, so the
                // new name is unique across the entire configuration.
                ScanControl.CollectNames(ScanControl.ConfigDevices, newDevice, names);
                Utilities.CreateUniqueDeviceNameEx(newDevice, names);

                UpdateResult(scannedDevice, newDevice);
            }

            // Set parent scanned device
            newDevice.ParentScannedDevice = parentConfiguredDevice;
            // The parent must be set before calling AddEnableAliasParameters and before inserting,
            // so the new device is placed in the right context.
            newDevice.AddEnableAliasParameters();

            var index = scannedDevice.iIndex;
            // The scanned iIndex is used as the target position; InsertToList clamps it and shifts
            // it past disabled entries.
            InsertToList(devices, ref index, newDevice);

            SortDevices(devices);

            // add sub devices recursively
            if (scannedDevice.subDevices.Any())
            {
                var subDevices = scannedDevice.subDevices.OrderBy(d => d.iIndex);
                var deviceEx = subDevices.OfType<ScannedDeviceEx>();
                foreach (var bscannedDevice in deviceEx)
                {
                    AddDeviceRecursive(bscannedDevice, newDevice, newDevice.subDevices);
                }
            }
        }

        private static void SortDevices(LList<ScannedDevice> devices)
        {
            if (devices == null || devices.Any() == false)
            {
                return;
            }

            var index = 0;
            // Renumbers from 0 with non-removed devices first. OrderBy is stable, so for example
            // order [A, R(removed), B] becomes A=0, B=1, R=2. The list order itself is left
            // unchanged, and non-Ex entries get no index.
            foreach (var subDevice in devices.OfType<ScannedDeviceEx>().OrderBy(d => d.ComparisonResult.HasFlag(Result.Removed)))
            {
                subDevice.iIndex = index;
                index++;
            }
        }

        private void MoveToConfiguredDevices(ScannedDeviceEx scannedDevice, LList<ScannedDevice> configDevices)
        {
            var configInfo = scannedDevice.DeviceInfo;
            if (configInfo == null)
            {
                return;
            }
            
            var configDevice = FindDevice(configDevices, configInfo.MatchedGuid);
            if (configDevice == null)
            {
                return;
            }

            // In case of both root devices, just move.
            if (scannedDevice.ParentScannedDevice == null && configDevice.ParentScannedDevice == null)
            {
                // Target index is the scanned iIndex. This relies on removed devices having been
                // moved to the end already.
                MoveDev(scannedDevice.iIndex, configDevices, configDevice, null, configDevices);
                return;
            }

            // In case of child of scanned but root of matched config device, just move
            if(scannedDevice.ParentScannedDevice == null && configDevice.ParentScannedDevice != null)
            {
                // A scanned root means the config device leaves its parent and goes to the root
                // list.
                MoveDev(scannedDevice.iIndex, configDevices, configDevice, null, configDevice.ParentScannedDevice.subDevices);
                return;
            }
            
            // If the target parent is not configured yet, the device is left where it is. It may
            // be queued in NeedToAddLater.
            if (TryGetTargetParentConfiguredDev(scannedDevice, configDevices, out ScannedDeviceEx configParentDevice) == false)
            {
                return;
            }

            // In case of 1. root config and non-root scanned device, 2. both non-root
            if(scannedDevice.ParentScannedDevice != null && configDevice.ParentScannedDevice == null)
            {
                MoveDev(scannedDevice.iIndex, configParentDevice.subDevices, configDevice, configParentDevice, configDevices);
                return;
            }
            
            // In case of both non-root
            MoveDev(scannedDevice.iIndex, configParentDevice.subDevices, configDevice, configParentDevice, configDevice.ParentScannedDevice.subDevices);
        }

        private void MoveToEnd(ScannedDeviceEx configDevice)
        {
            // This is root device!
            if (configDevice.ParentScannedDevice == null)
            {
                // Passing the count as the index appends the device; the same list is used as
                // source and destination, so it is removed first.
                MoveDev(ConfigDevices.Count, ConfigDevices, configDevice, null, ConfigDevices);
                return;
            }

            var parent = configDevice.ParentScannedDevice;
            if(parent != null)
            {
                MoveDev(parent.subDevices.Count, parent.subDevices, configDevice, parent, parent.subDevices);
            }
        }

        /// <summary>
        /// Gets the target parent configured device. ex) (target device X) & parent=A ==> A
        /// </summary>
        /// <param name="scannedDevice">The scanned device.</param>
        /// <param name="configDevices">The config devices.</param>
        /// <param name="parentConfiguredDev"></param>
        /// <returns></returns>
        private bool TryGetTargetParentConfiguredDev(ScannedDeviceEx scannedDevice, LList<ScannedDevice> configDevices
            , out ScannedDeviceEx parentConfiguredDev)
        {
            IScannedDevice parentScannedDevice = null;
            ScannedJunctionEx scannedJunctionDev = null;
            parentConfiguredDev = null;
            // A junction parent is skipped to reach its owning device, and then resolved back to
            // the matching config junction by ExplicitConnectorID.
            if (scannedDevice.ParentScannedDevice is ScannedJunctionEx junction)
            {
                scannedJunctionDev = junction;

                // Not found : it means no parent
                if (junction.ParentScannedDevice == null)
                {
                    return false;
                }

                parentScannedDevice = junction.ParentScannedDevice;
            }
            else
            {
                // root device : then no need parent.
                if (scannedDevice.ParentScannedDevice == null)
                {
                    // Returns true with a null parent, which callers read as "use the root list".
                    return true;
                }

                parentScannedDevice = scannedDevice.ParentScannedDevice;
            }

            if(!(parentScannedDevice is ScannedDeviceEx scannedParent) || scannedParent.DeviceInfo == null)
            {
                return false;
            }

            // First looks up by MatchedGuid, for a parent matched or added in this run; if that
            // fails, by guidConfig, for a parent that is already configured.
            parentConfiguredDev = FindDevice(configDevices, scannedParent.DeviceInfo.MatchedGuid)
                                   ?? FindDeviceByConfigGuid(configDevices, scannedParent.guidConfig);
            
            if (parentConfiguredDev == null)
            {
                // 이 부근에서 상위 장비를 Added 시키다가 상위 장비(서버)가 Removed (가상으로 시리얼 번호 붙임) 되면서 parentConfiguredDev를 못찾기도 하는데 DID에 장비가 추가되었다는 표시가 안되는 버그가 발생함.
                NeedToAddLater.Add(scannedDevice);
                return false;
            }
            
            if (scannedJunctionDev != null)
            {
                // find config junction
                var configJunction = parentConfiguredDev.subDevices.Find(d => d.ExplicitConnectorID.Equals(scannedJunctionDev.ExplicitConnectorID)) as ScannedDeviceEx;
                
                if (configJunction == null)
                {
                    return false;
                }

                parentConfiguredDev = configJunction;
                return true;
            }

            return true;
        }

        private static void MoveDev(int index, LList<ScannedDevice> newDeviceList, ScannedDeviceEx moveDev, ScannedDeviceEx parentScannedDevice, LList<ScannedDevice> previousDeviceList)
        {
            // previous list
            if(previousDeviceList != null)
            {
                // The device is removed first, so with the same list it is not held twice and the
                // index refers to the list without it.
                if(previousDeviceList.Contains(moveDev))
                {
                    previousDeviceList.Remove(moveDev);
                }
            }
            
            // new list
            InsertToList(newDeviceList, ref index, moveDev);

            // sort index
            SortDevices(newDeviceList);
            // Both lists are renumbered so that iIndex stays contiguous in the source list as
            // well; a null source is ignored by SortDevices.
            SortDevices(previousDeviceList);

            // Moved receives the clamped, adjusted index that was actually used for the insert.
            moveDev.Moved(parentScannedDevice, newDeviceList, index);
        }

        private static void InsertToList<T>(LList<T> deviceList, ref int index, T dev) where T: ScannedDevice
        {
                // If the index is past the end, it is clamped to an append. An index equal to
                // Count already appends.
                if (index > deviceList.Count)
                {
                    index = deviceList.Count;
                }
                else if (index < deviceList.Count)
                {
                    // Each disabled entry at or before the target pushes the index up by one, so
                    // disabled entries do not count as positions. For example, index 1 with
                    // [D(disabled), A, B] becomes 2, giving [D, A, new, B]. The loop bound grows
                    // along with the index.
                    for (int i = 0; i <= index; ++i)
                    {
                        var device = deviceList[i] as ScannedDeviceEx;
                        if (device != null)
                        {
                            if (device.ComparisonResult.HasFlag(Result.Disabled))
                            {
                                ++index;
                            }
                        }

                        // Stops when the shifted index reaches the end, so that deviceList[i] is
                        // never read past the last element.
                        if (index == deviceList.Count)
                        {
                            break;
                        }
                    }
                }


            deviceList.Insert(index, dev);
        }

        private ScannedDeviceEx FindDevice(LList<ScannedDevice> configDevices, Guid guid)
        {
            foreach(var configDev in configDevices)
            {
                var configScannedDev = configDev as ScannedDeviceEx;
                if (configScannedDev != null)
                {
                    var scannedDeviceInfo = configScannedDev.DeviceInfo;
                    if (scannedDeviceInfo != null)
                    {
                        // Returns the first match in depth-first order. Devices with no DeviceInfo
                        // are still searched through for their children.
                        if(scannedDeviceInfo.MatchedGuid.Equals(guid))
                        {
                            return configScannedDev;
                        }
                    }

                    if (configDev.GetSubDevices().Count > 0)
                    {
                        var dev = FindDevice(configScannedDev.subDevices, guid);
                        if(dev != null)
                        {
                            return dev;
                        }
                    }
                }
            }

            return null;
        }
        
        private ScannedDeviceEx FindDeviceByConfigGuid(LList<ScannedDevice> configDevices, Guid guid)
        {
            foreach(var configDev in configDevices)
            {
                var configScannedDev = configDev as ScannedDeviceEx;
                if (configScannedDev != null)
                {
                    if(configScannedDev.guidConfig.Equals(guid))
                    {
                        return configScannedDev;
                    }

                    if (configDev.GetSubDevices().Count > 0)
                    {
                        var dev = FindDeviceByConfigGuid(configScannedDev.subDevices, guid);
                        if(dev != null)
                        {
                            return dev;
                        }
                    }
                }
            }

            return null;
        }
        #endregion
    }
}
