/*
 * Checks a device tree against the PLC's constraints. For each device it checks the total number
 * of child devices, which kinds of child device it supports, and how many of each kind it allows.
 * The constructor selects the matching constraints entry once, and Verify looks up the
 * relationship for each device's own identification. Verify then yields errors for that device and
 * recurses into its children, depth first. Every error is attached to the parent device, and
 * messages are produced lazily as the sequence is enumerated.
 */
namespace DeviceService
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Device;
    using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.DeviceObject;
    using CodeBase;
    using CodeBase.Extensions;
    using NetExtensions;

    public class ParentChildRelationshipVerifier
    {
        private readonly IDeviceIdentification _plcIdentification;

        /// <summary>
        /// Null when no provider matches the PLC; GetDeviceRelationship then returns null, and
        /// every level skips its checks while still recursing.
        /// </summary>
        private IDeviceConstraints _constraintsToPlc;

        public ParentChildRelationshipVerifier(IDeviceIdentification plcIdentification)
        {
            if (plcIdentification == null)
            {
                throw new ArgumentNullException(nameof(plcIdentification));
            }

            this._plcIdentification = plcIdentification;
            this._constraintsToPlc = AP.DeviceConstraintsProviders.SelectMany(c => c.GetDevicesConstraints()).Where(c => c.MatchPlc(this._plcIdentification)).FirstOrDefault();
        }

        public IEnumerable<IMessage> Verify(IMetaObjectStub deviceStub)
        {
            if (deviceStub == null)
            {
                yield break;
            }

            if (!typeof(IDeviceObject).IsAssignableFrom(deviceStub.ObjectType))
            {
                yield break;
            }

            var relationship = this.GetDeviceRelationship(deviceStub);
            // Children are fetched outside the relationship check because the recursion at the end
            // needs them even when this device has no relationship.
            var childrenStubs = GetChildrenDevices(deviceStub);

            if (relationship != null)
            {
                var devicesCount = childrenStubs.Length;
                var maxChildrenCount = relationship.Filter.MaxChildrenCount;

                // MaxChildrenCount is nullable, and the lifted comparison is false when it has no
                // value, so a null means no limit and .Value is only read when a limit exists; for
                // example, 5 children with a limit of 4 yields one error reporting 5 and 4.
                if (devicesCount > maxChildrenCount)
                {
                    yield return CreateMaxChildrenCountExceededErrorMessage(deviceStub, devicesCount, maxChildrenCount.Value);
                }

                // deviceCounter counts children per include entry, and deviceCounterErrors
                // remembers, for each include over its limit, the first child that went over it.
                var deviceCounter = new Dictionary<IDeviceInclude, int>();
                var deviceCounterErrors = new Dictionary<IDeviceInclude, IMetaObjectStub>();
                foreach (var childrenStub in childrenStubs)
                {
                    var childDevierIdentification = childrenStub.GetDeviceIdentification();

                    var include = relationship.Filter.GetInclude(childDevierIdentification);
                    if (include != null)
                    {
                        // A missing key leaves counter at 0, so the first child of a kind starts
                        // the count.
                        deviceCounter.TryGetValue(include, out var counter);

                        // The check runs before the increment, so it matches exactly once, on the
                        // first child beyond the limit; with MaxCount 2, the third child is
                        // recorded and the fourth is not. A null MaxCount never matches.
                        if (counter == include.MaxCount)
                        {
                            deviceCounterErrors[include] = childrenStub;
                        }

                        deviceCounter[include] = counter + 1;
                    }
                    else
                    {
                        // Each child matching no include gets its own unsupported error, emitted
                        // during the loop and ahead of any count errors.
                        yield return CreateUnsupporteDeviceErrorMessage(deviceStub, childrenStub);
                    }
                }

                // One message per include over its limit, reporting the final total; with MaxCount
                // 2 and four children, the count is 4.
                foreach (var kvp in deviceCounterErrors)
                {
                    var include = kvp.Key;
                    var childStub = kvp.Value;

                    var count = deviceCounter[include];

                    yield return CreateMaxCountExceededErrorMessage(deviceStub, childStub, count, include.MaxCount.Value);
                }
            }

            // Children are verified after the parent's messages, each against the relationship for
            // its own identification.
            foreach (var message in childrenStubs.SelectMany(c => this.Verify(c)))
            {
                yield return message;
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:AvoidUncalledPrivateCode", Justification = "TODO: Fix and remove this when possible.")]
        private IMessage CreateMaxChildrenCountExceededErrorMessage(IMetaObjectStub parentStub, int count, int maxCount)
        {
            string deviceName = VerifierHelper.GetDeviceName(parentStub);

            var text = string.Format(CultureInfo.InvariantCulture, Strings.ParentChildRelationshipVerifier_MaxChildrenExceeded, deviceName, count, maxCount);

            var message = VerifierHelper.CreateErrorMessage(parentStub.ProjectHandle, parentStub.ObjectGuid, text);

            return message;
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "TODO: Fix and remove this when possible.")]
        private IMessage CreateMaxCountExceededErrorMessage(IMetaObjectStub parentStub, IMetaObjectStub childStup, int count, int maxCount)
        {
            string parentDeviceName = VerifierHelper.GetDeviceName(parentStub);
            string childDeviceName = VerifierHelper.GetDeviceName(childStup);

            var text = string.Format(CultureInfo.InvariantCulture, Strings.ParentChildRelationshipVerifier_MaxChildrenDevicesPerDevice, parentDeviceName, childDeviceName, count, maxCount);

            var message = VerifierHelper.CreateErrorMessage(parentStub.ProjectHandle, parentStub.ObjectGuid, text);

            return message;
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "TODO: Fix and remove this when possible.")]
        private IMessage CreateUnsupporteDeviceErrorMessage(IMetaObjectStub parentStub, IMetaObjectStub unsupportedChildStub)
        {
            string parentDeviceName = VerifierHelper.GetDeviceName(parentStub);
            string childdeviceName = VerifierHelper.GetDeviceName(unsupportedChildStub);

            var text = string.Format(CultureInfo.InvariantCulture, Strings.ParentChildRelationshipVerifier_DeviceDoesntSupportDevice, parentDeviceName, childdeviceName);

            var message = VerifierHelper.CreateErrorMessage(parentStub.ProjectHandle, parentStub.ObjectGuid, text);

            return message;
        }

        /// <summary>
        /// The relationship is looked up by the given device's identification inside the
        /// constraints chosen for the PLC.
        /// </summary>
        private IDeviceRelationship GetDeviceRelationship(IMetaObjectStub parentStub)
        {
            if (this._constraintsToPlc == null)
            {
                return null;
            }

            var deviceIdentification = parentStub.GetDeviceIdentification();

            return this._constraintsToPlc.GetDeviceRelationship(deviceIdentification);
        }

        [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "TODO: Fix and remove this when possible.")]
        [Obsolete("Old API. Don't use. Re-evaluate the code.")]
        private IMetaObjectStub[] GetChildrenDevices(IMetaObjectStub parentStub)
        {
            // Only direct sub-objects are looked up, requested with the device object type.
            return AP.ObjectMgr.GetAllObjectsAsStub<IDeviceObject>(parentStub.ProjectHandle, parentStub.SubObjectGuids).ToArray();
        }
    }
}
