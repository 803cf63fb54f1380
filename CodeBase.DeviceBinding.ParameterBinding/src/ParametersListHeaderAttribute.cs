// Missing vendor code (CodeBase.DeviceBinding.ParameterBinding), written for this build from its callers; not the vendor's own file.
using System;

namespace CodeBase.DeviceBinding.ParameterBinding
{
    /// <summary>Marks an indexed device binding type as the entries of the parameter list with header <see cref="HeaderId"/>.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ParametersListHeaderAttribute : Attribute
    {
        public ParametersListHeaderAttribute(long headerId)
        {
            HeaderId = headerId;
        }

        public long HeaderId { get; }
    }
}
