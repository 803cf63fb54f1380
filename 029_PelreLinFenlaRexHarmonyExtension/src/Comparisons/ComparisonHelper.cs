/*
 * Compares two device trees, a source side and a configured side, and writes flag-style Result
 * values onto every device that takes part. The constructor flattens both trees into lists in
 * parent-before-child order and resets earlier results. Compare() is the scan path: it matches by
 * alias, then by moves, then marks what is left as Added or Removed, and finally flags parents of
 * changed children. MergeWithProjectTree() is the project-tree path: it matches by guidConfig,
 * assigns moved, disabled and enabled actions, and pulls removed devices out of their trees. Both
 * paths run their matching passes first, because the later mismatch steps only pick devices whose
 * result is still None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.GraphicConfig.Resources;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using ScannedDeviceHelper = PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common.ScannedDeviceHelper;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Comparisons {
    public class ComparisonHelper {
        /// <summary>
        /// Flattened in pre-order by BuildDeviceList. Junctions and devices whose type is not in
        /// Constants.CompareDevTypes are left out.
        /// </summary>
        private readonly List<ScannedDeviceEx> _sourceDeviceList;
        private readonly List<ScannedDeviceEx> _configuredDeviceList;

        public ComparisonHelper(IList<ScannedDevice> scannedDevices, IList<ScannedDevice> configuredDevices) {
            _sourceDeviceList = BuildDeviceList(scannedDevices);
            _configuredDeviceList = BuildDeviceList(configuredDevices);
        }

        /// <summary>
        /// The argument order differs from the other constructor: the project-tree devices become
        /// the source list. This constructor is the only place IgnoreRemoved is set.
        /// </summary>
        public ComparisonHelper(IList<ScannedDevice> configuredDevices, IList<ScannedDevice> projectTreeDevices, bool ignoreRemoved) {
            IgnoreRemoved = ignoreRemoved;

            _configuredDeviceList = BuildDeviceList(configuredDevices);
            _sourceDeviceList = BuildDeviceList(projectTreeDevices);
        }

        public IList<ScannedDeviceEx> ConfiguredDeviceList => _configuredDeviceList;

        public IList<ScannedDeviceEx> SourceDeviceList => _sourceDeviceList;

        /// <summary>
        /// When true, devices already marked Removed keep that mark while the lists are built.
        /// Removed results are then written directly, without the recursive None-only rule.
        /// </summary>
        private bool IgnoreRemoved { get; }

        /// <summary>
        /// Virtual, so a derived class can return a different instance than APEnvironment's.
        /// </summary>
        protected virtual IObjectManager2 ObjectMgr => APEnvironment.ObjectMgr;

        protected virtual IProjectStructureHelper PSHelper => APEnvironment.PSHelper;

        /// <summary>
        /// AssignMismatched must follow both matching steps, since it picks only devices still at
        /// None. CheckSubDevices runs last, so it sees every Added or Removed mark.
        /// </summary>
        public void Compare() {
            CompareMatched();
            CompareMovedWithAlias();

            AssignMismatched();
            CheckSubDevices(_configuredDeviceList);
        }

        /// <summary>
        /// The guid match is run again after AssignMovedDevices. Removed devices are detached from
        /// their trees and inserted at the front of configDevices. Stream copies for moved devices
        /// are made only when streamHelper is not null.
        /// </summary>
        public void MergeWithProjectTree(LList<ScannedDevice> configDevices, IMemStreamHelper streamHelper) {
            Compare(Result.Matched, Result.Matched, new MatchedWithGuidConfigComparer());
            AssignMovedDevices();
            Compare(Result.Matched, Result.Matched, new MatchedWithGuidConfigComparer());
            AssignDisabledDevices();
            AssignEnabledDevices();

            var removedDevices = new List<ScannedDeviceEx>();
            AssignMismatchedWithProjectTree(ref removedDevices);
            GetRemovedDevices(_configuredDeviceList, ref removedDevices, ref configDevices);
            configDevices.InsertRange(0, removedDevices);
            PrepareForMove(_configuredDeviceList, streamHelper);
        }

        /// <summary>
        /// The list is flattened, so nested devices get their own stream too. Position is reset to
        /// 0 so a later reader starts at the beginning of the copied data.
        /// </summary>
        private void PrepareForMove(List<ScannedDeviceEx> configuredDeviceList, IMemStreamHelper streamHelper) {
            if (streamHelper == null) {
                return;
            }

            foreach (var device in configuredDeviceList) {
                if (device.ResultAction.HasFlag(Result.Moved) && device.guidConfig != Guid.Empty) {
                    device.NodeStream = streamHelper.CopyToStream(new List<Guid>() { device.guidConfig });
                    device.NodeStream.Position = 0;
                }
            }
        }

        /// <summary>
        /// Children are handled before their parent's own check. Because the flat list also holds
        /// those children, a device can be visited twice; the Contains check stops duplicates. A
        /// removed device whose root parent is also removed is skipped, since it leaves together
        /// with that parent.
        /// </summary>
        private void GetRemovedDevices(List<ScannedDeviceEx> devices, ref List<ScannedDeviceEx> removedDevices, ref LList<ScannedDevice> configDevices) {
            foreach (var device in devices) {
                if (device.subDevices.Any()) {
                    GetRemovedDevices(
                        device.subDevices.OfType<ScannedDeviceEx>().ToList(), ref removedDevices, ref configDevices);
                }

                if (!device.ComparisonResult.HasFlag(Result.Removed)) {
                    continue;
                }

                ScannedDeviceEx parent = device.GetParentRootDevice();
                if (parent != null && parent.ComparisonResult.HasFlag(Result.Removed)) {
                    continue;
                }
                if (!removedDevices.Contains(device)) {
                    removedDevices.Add(device);
                }
                // ResultAction is cleared here, but ComparisonResult keeps its Removed flag.
                device.ResultAction = Result.None;
            }

            // This also detaches entries that AssignMismatchedWithProjectTree placed in the list
            // before this call. Nested devices are cut from their parent; top-level ones are found
            // in configDevices by guidConfig.
            foreach (var device in removedDevices) {
                if (device.ParentScannedDevice != null) {
                    device.ParentScannedDevice.subDevices.Remove(device);
                }
                else {
                    var configDevice = configDevices.FirstOrDefault(d => {
                        return d is ScannedDeviceEx tempDevice && tempDevice.guidConfig.Equals(device.guidConfig);
                    });

                    if (configDevice != null) {
                        configDevices.Remove(configDevice);
                    }
                }
                device.subDevices.Clear();
            }

            // Devices with an empty guidConfig are detached above but are left out of the list the
            // caller reinserts.
            removedDevices = removedDevices.FindAll(d => (!d.guidConfig.Equals(Guid.Empty)));
        }

        private void CheckSubDevices(List<ScannedDeviceEx> configuredDeviceList) {
            // The bool key puts childless devices first, so leaf changes are applied before any
            // device with children is examined.
            foreach (var device in configuredDeviceList.FindAll(d => d != null).Cast<ScannedDeviceEx>().OrderByDescending(d => !d.subDevices.Any())) {
                var deviceResult = device.ComparisonResult;

                // The Equals checks are exact. Combined values such as Matched|Changed, and Added
                // or Removed, count as changes to report upward.
                if (deviceResult.Equals(Result.None) || deviceResult.Equals(Result.Matched) ||
                    deviceResult.Equals(Result.Moved)) {
                    continue;
                }

                var deviceParent = device.ParentScannedDevice;
                if (deviceParent == null) {
                    continue;
                }

                // A junction is not a compared device, so the change is passed on to the
                // junction's own parent instead.
                if (deviceParent is ScannedJunctionEx junction && junction.ParentScannedDevice != null) {
                    deviceParent = junction.ParentScannedDevice;
                }

                var parentResult = deviceParent.ComparisonResult;
                // Example: a Removed child under a Matched parent turns the parent into
                // Matched|Changed. A parent that is Added or Removed is left as it is.
                if (parentResult.Equals(Result.Matched) || parentResult.Equals(Result.Moved)) {
                    ScannedDeviceHelper.UpdateResult(deviceParent, parentResult | Result.Changed);
                }
            }
        }

        /// <summary>
        /// The alias pass runs first, so devices it matches have results before the per-type passes
        /// that ignore the alias.
        /// </summary>
        private void CompareMatched() {
            //Compare matched with alias device that was configured
            Compare(Result.Matched, Result.Matched, new MatchedWithAliasComparer());

            //Next step
            //Compare rest matched without alias device that was configured
            foreach (var type in Constants.CompareDevTypes) {
                Compare(Result.Matched, Result.Matched, new MatchedWithoutAliasComparer(type));
            }
        }

        private void CompareMovedWithAlias() {
            //First step
            //Compare moved with alias device that was configured
            Compare(Result.Moved, Result.Moved, new MovedWithAliasComparer());

            //Next step
            //Compare rest matched without alias device that was configured
            foreach (var type in Constants.CompareDevTypes) {
                Compare(Result.Matched, Result.Matched, new MatchedWithoutAliasComparer(type));
            }
        }

        /// <summary>
        /// The match is two-way. Source devices must match something on the configured side, and
        /// configured devices must match one of those matched source devices. This keeps configured
        /// devices from pairing with source devices the first pass rejected.
        /// </summary>
        private void Compare(Result resultSource, Result resultConfigured, BaseComparison comparer) {
            var matchedSourceDevices =
                _sourceDeviceList.FindAll(d => comparer.IsMatched(d, _configuredDeviceList));
            var matchedConfiguredDevices =
                _configuredDeviceList.FindAll(d => comparer.IsMatched(d, matchedSourceDevices));


            UpdateResults(matchedSourceDevices, resultSource);
            UpdateResults(matchedConfiguredDevices, resultConfigured);
        }

        /// <summary>
        /// Same as the other overload, but also returns the matched configured devices so callers
        /// can set ResultAction on them.
        /// </summary>
        private void Compare(Result resultSource, Result resultConfigured, BaseComparison comparer,
            out List<ScannedDeviceEx> matchedConfiguredDevices) {
            var matchedSourceDevices =
                _sourceDeviceList.FindAll(d => comparer.IsMatched(d, _configuredDeviceList));
            matchedConfiguredDevices =
                _configuredDeviceList.FindAll(d => comparer.IsMatched(d, matchedSourceDevices));


            UpdateResults(matchedSourceDevices, resultSource);
            UpdateResults(matchedConfiguredDevices, resultConfigured);
        }

        /// <summary>
        /// Despite the local names, leftover devices from the source list become Added and leftover
        /// configured devices become Removed. Only devices with DeviceInfo and a result still at
        /// None are taken.
        /// </summary>
        private void AssignMismatched() {
            var configuredDevices =
                _sourceDeviceList.FindAll(d => d.DeviceInfo != null && d.ComparisonResult.Equals(Result.None));

            var sourceDevices =
                _configuredDeviceList.FindAll(d => d.DeviceInfo != null && d.ComparisonResult.Equals(Result.None));

            UpdateResults(configuredDevices, Result.Added);
            UpdateResults(sourceDevices, Result.Removed);
        }

        private void AssignMismatchedWithProjectTree(ref List<ScannedDeviceEx> removedDevices) {
            // A configured device with an empty guidConfig has no project counterpart, so it is
            // marked Added.
            var notConfiguredDevices = _configuredDeviceList.FindAll(d => d.guidConfig.Equals(Guid.Empty));

            // Source devices still at None or marked Disabled whose guidConfig is missing on the
            // configured side are treated as removed from the project.
            var NotConfiguredSourceDevices = _sourceDeviceList.FindAll(d =>
                (d.ComparisonResult.Equals(Result.None) || d.ComparisonResult.HasFlag(Result.Disabled)) && !_configuredDeviceList.Exists(s => s.guidConfig.Equals(d.guidConfig)));

            // Drops a device when the device returned by GetParentRootDevice is also in the set,
            // so only the top of a removed branch is kept and moved.
            NotConfiguredSourceDevices = NotConfiguredSourceDevices.FindAll(d =>
            {
                if (d.ParentScannedDevice == null)
                {
                    return true;
                }
                var parent = d.GetParentRootDevice();
                return !NotConfiguredSourceDevices.Contains(parent);
            });

            UpdateResults(notConfiguredDevices, Result.Added);
            UpdateResults(NotConfiguredSourceDevices, Result.Removed);
            removedDevices.AddRange(NotConfiguredSourceDevices);
        }

        private void AssignDisabledDevices() {
            var comparer = new DisabledWithGuidConfigComparer();
            Compare(Result.Disabled, Result.Disabled, comparer, out var matchedConfiguredDevices);
            matchedConfiguredDevices.ForEach(d => {
                // The Enabled bit is cleared first, so ResultAction never carries both Enabled and
                // Disabled.
                d.ResultAction &= ~Result.Enabled;
                d.ResultAction |= Result.Disabled;
            });
        }

        private void AssignEnabledDevices() {
            var comparer = new EnabledWithGuidConfigComparer();
            // The comparison result written here is Disabled, as in AssignDisabledDevices; only
            // the ResultAction bits differ.
            Compare(Result.Disabled, Result.Disabled, comparer, out var matchedConfiguredDevices);
            matchedConfiguredDevices.ForEach(d => {
                d.ResultAction &= ~Result.Disabled;
                d.ResultAction |= Result.Enabled;
            });
        }

        private void AssignMovedDevices() {
            Compare(Result.Moved, Result.Moved, new MovedWithGuidConfigComparer(), out var matchedConfiguredDevices);
            matchedConfiguredDevices.ForEach(d => {
                // A fixed device still gets the Moved comparison result but no Moved action, so
                // PrepareForMove makes no stream for it.
                if (!d.FixedDevice) {
                    d.ResultAction |= Result.Moved;
                }
            });
        }

        /// <summary>
        /// A null input gives an empty list rather than null, so the comparisons can run on it.
        /// </summary>
        private List<ScannedDeviceEx> BuildDeviceList(IList<ScannedDevice> devices) {
            var deviceList = new List<ScannedDeviceEx>();
            if (devices != null) {
                BuildDeviceList(devices, null, ref deviceList);
            }
            return deviceList;
        }

        /// <summary>
        /// Added, and Removed when IgnoreRemoved is false, go through the recursive None-only
        /// update. Every other result is written directly, overwriting the current value.
        /// </summary>
        private void UpdateResults(List<ScannedDeviceEx> deviceList, Result result) {
            foreach (var device in deviceList) {
                if (result.HasFlag(Result.Added)) {
                    UpdateResult(device, result);
                }
                else if (result.HasFlag(Result.Removed)) {
                    if (IgnoreRemoved) {
                        ScannedDeviceHelper.UpdateResult(device, result);
                    }
                    else {
                        UpdateResult(device, result);
                    }
                } else {
                    ScannedDeviceHelper.UpdateResult(device, result);
                }
            }
        }

        /// <summary>
        /// Children are updated first, and the same rule applies to them. Example: applying Added
        /// to a Matched device with a None child turns the child into Added and leaves the device
        /// Matched. A Disabled device gains Added on top of Disabled.
        /// </summary>
        private static void UpdateResult(ScannedDeviceEx device, Result result) {
            if (device == null) {
                return;
            }

            foreach (var subDevice in device.subDevices) {
                // Entries that are not ScannedDeviceEx become null here and are skipped by the
                // guard above.
                UpdateResult(subDevice as ScannedDeviceEx, result);
            }

            if (device.ComparisonResult.HasFlag(Result.Disabled) && result.HasFlag(Result.Added)) {
                ScannedDeviceHelper.UpdateResult(device, device.ComparisonResult | Result.Added);
            }
            else if (device.ComparisonResult == Result.None) {
                ScannedDeviceHelper.UpdateResult(device, result);
            }
        }

        private void BuildDeviceList(IEnumerable<IScannedDevice> devices, ScannedDeviceEx parentDevice,
            ref List<ScannedDeviceEx> deviceList) {
            // Cast throws if an entry is not a ScannedDeviceEx, so both input trees must hold only
            // that type.
            foreach (var device in devices.Cast<ScannedDeviceEx>()) {
                if (device is ScannedJunctionEx junction) {
                    var subDevices = device.subDevices;
                    if (subDevices.Any()) {
                        // The junction itself is not listed; only its children are considered.
                        BuildDeviceList(subDevices, junction, ref deviceList);
                    }
                }
                else {
                    var deviceId = ScannedDeviceHelper.GetDeviceId(device);
                    // The continue also skips this device's children, so a whole branch under an
                    // unknown or uncompared type stays out of the list.
                    if (deviceId == null || !Constants.CompareDevTypes.Contains(deviceId.Type)) {
                        continue;
                    }

                    // The surrounding sibling collection is passed along with the device.
                    device.DeviceInfo = new ScannedDeviceInfo(device, devices);
                    UpdateResult(device);
                    // A device with the unknown-device name is listed only when
                    // IgnoreUnknownDevices is not set. Its children are walked either way.
                    if (device.DeviceName.Contains(Resources.DEVICE_SCANNER_UNKNOWN_DEVICE_NAME)) {
                        if (!Utilities.IgnoreUnknownDevices) {
                            deviceList.Add(device);
                        }
                    }
                    else {
                        deviceList.Add(device);
                    }

                    var subDevices = device.subDevices;
                    if (subDevices.Any()) {
                        BuildDeviceList(subDevices, device, ref deviceList);
                    }
                }
            }
        }

        /// <summary>
        /// Added and Disabled marks survive a rebuild. A Removed mark survives only when
        /// IgnoreRemoved is set. Anything else is reset to None so the comparison passes start
        /// fresh.
        /// </summary>
        private void UpdateResult(ScannedDeviceEx device) {
            var comparisonResult = device.ComparisonResult;
            if (comparisonResult.HasFlag(Result.Added) || comparisonResult.HasFlag(Result.Disabled)) {
                return;
            }

            if (!IgnoreRemoved) {
                ScannedDeviceHelper.UpdateResult(device, Result.None);
            }
            else if (!comparisonResult.HasFlag(Result.Removed)) {
                ScannedDeviceHelper.UpdateResult(device, Result.None);
            }
        }
    }
}
