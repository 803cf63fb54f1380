/*
 * Marks a class with the type of its device properties verifier. The constructor rejects any type
 * that does not implement IDevicePropertiesVerifier.
 */
using System;

namespace CodeBase.DeviceBinding.Verifiers
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DevicePropertiesVerifierAttribute : Attribute
    {
        public DevicePropertiesVerifierAttribute(
            Type verifierType)
        {
            // A null verifierType also fails this check, because IsAssignableFrom returns false
            // for null, so ArgumentException is thrown in that case too.
            if (!typeof(IDevicePropertiesVerifier).IsAssignableFrom(verifierType))
            {
                throw new ArgumentException(
                    "The argument does not implement the interface IDevicePropertiesVerifier.", "verifierType");
            }

            VerifierType = verifierType;
        }

        public Type VerifierType { get; private set; }
    }
}
