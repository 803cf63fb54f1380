// Missing vendor code (CodeBase.DeviceBinding.DefaultDeviceVerifiers), written for this build from its callers; not the vendor's own file.
using System;

namespace CodeBase.DeviceBinding.DefaultDeviceVerifiers
{
    /// <summary>The default range check of a REAL/LREAL-typed property.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class FloatingRangeTypeVerifierAttribute : RangeTypeVerifierAttributeBase
    {
        public FloatingRangeTypeVerifierAttribute(PropertyDescription propertyDescription)
            : base(propertyDescription)
        {
        }
    }
}
