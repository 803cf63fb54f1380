/*
 * Builds device criteria as delegates that compare a device identification with an expected type
 * and id, optionally with a version check, or combine several criteria so that any one of them
 * suffices. The argument checks run once when a criterion is created, and the captured values are
 * then used on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CodeObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using CodeBase;
using NetExtensions;

namespace DeviceService
{
    [TypeGuid("{23a62435-318b-4ab9-bdcd-2f0a69b5d529}")]
    public class MatchDeviceFactory : IMatchDeviceFactory
    {
        private static readonly Regex VersionRegex = new Regex(@"^[0-9]+\.[0-9]+(\.[0-9]+)+$", RegexOptions.Compiled);

        private static readonly MatchDeviceCriteria MatchAnyDevice =
            new MatchDeviceCriteria(deviceIdentification => true);

        public MatchDeviceCriteria DefaultMatchAnyDevice
        {
            get
            {
                return MatchAnyDevice;
            }
        }

        /// <summary>
        /// Negative types throw, while zero is allowed through. A null id or version throws
        /// ArgumentNullException.
        /// </summary>
        public MatchDeviceCriteria Create(int expectedType, string expectedId, string expectedVersion)
        {
            if (expectedType < 0)
            {
                throw new ArgumentException("Argument must be greater than zero.", "expectedType");
            }

            if (expectedId == null)
            {
                throw new ArgumentNullException("expectedId");
            }

            if (expectedVersion == null)
            {
                throw new ArgumentNullException("expectedVersion");
            }

            return new MatchDeviceCriteria(deviceIdentification =>
                    MatchExpectedDevice(deviceIdentification, expectedType, expectedId, expectedVersion));
        }

        /// <summary>
        /// Same checks as the versioned overload, without the version argument; the criterion
        /// ignores the device version.
        /// </summary>
        public MatchDeviceCriteria Create(int expectedType, string expectedId)
        {
            if (expectedType < 0)
            {
                throw new ArgumentException("Argument must be greater than zero.", "expectedType");
            }

            if (expectedId == null)
            {
                throw new ArgumentNullException("expectedId");
            }

            return new MatchDeviceCriteria(deviceIdentification =>
                    MatchExpectedDevice(deviceIdentification, expectedType, expectedId));
        }

        /// <summary>
        /// The criteria are copied into an array when this is called, so later changes to the
        /// source do not affect the result. An empty list yields a criterion that matches no
        /// device.
        /// </summary>
        public MatchDeviceCriteria CreateAny(IEnumerable<MatchDeviceCriteria> matchesCriteria)
        {
            if (matchesCriteria == null)
            {
                throw new ArgumentNullException("matchesCriteria");
            }

            var matchesCriteriaArray = matchesCriteria.ToArray();
            return new MatchDeviceCriteria(
                deviceIdentification => matchesCriteriaArray.Any(
                    p => p(deviceIdentification)));
        }

        /// <summary>
        /// Type and id are tested by IsDevice first; only then is the device's Version passed to
        /// SemVer.Satisfies with the expected version string, and its answer is the result.
        /// </summary>
        private static bool MatchExpectedDevice(IDeviceIdentification deviceIdentification, int expectedDeviceType,
            string expectedDeviceId, string expectedDeviceVersion)
        {
            if (!deviceIdentification.IsDevice(expectedDeviceType, expectedDeviceId))
            {
                return false;
            }

            var revMatched = SemVer.Satisfies(deviceIdentification.Version, expectedDeviceVersion);
            return revMatched;
        }

        /// <summary>
        /// A null identification fails. Otherwise the type must be equal and the id is compared
        /// through IsMatch.
        /// </summary>
        private static bool MatchExpectedDevice(IDeviceIdentification deviceIdentification, int expectedDeviceType, string expectedDeviceId)
        {
            if (deviceIdentification == null)
            {
                return false;
            }

            if (deviceIdentification.Type != expectedDeviceType)
            {
                return false;
            }

            if (!deviceIdentification.IsMatch(expectedDeviceId, ""))
            {
                return false;
            }

            return true;
        }

        private static bool IsValidVersion(string version)
        {
            return IsScapeVersion(version) || VersionRegex.IsMatch(version);
        }

        private static bool IsScapeVersion(string version)
        {
            return version == "*";
        }
    }
}
