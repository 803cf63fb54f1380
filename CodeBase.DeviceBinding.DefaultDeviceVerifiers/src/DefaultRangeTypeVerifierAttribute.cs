// Missing vendor code (CodeBase.DeviceBinding.DefaultDeviceVerifiers), written for this build from its callers; not the vendor's own file.
using System;

namespace CodeBase.DeviceBinding.DefaultDeviceVerifiers
{
    /// <summary>The default range check of an integer-typed property.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DefaultRangeTypeVerifierAttribute : RangeTypeVerifierAttributeBase
    {
        public DefaultRangeTypeVerifierAttribute(PropertyDescription propertyDescription)
            : base(propertyDescription)
        {
        }
    }
}
