// Missing vendor code (CodeBase.DeviceBinding.ParameterBinding), written for this build from its callers (013's device adapter,
// 014's grid, the bindings of 071 and 166); not the vendor's own file. Compiled into 013_CodeBase.
using System;

namespace CodeBase.DeviceBinding.ParameterBinding
{
    /// <summary>
    /// Binds a property of a device binding to a parameter: a fixed id (optionally a group id), or, with only a
    /// sub-element name, the entry of the type's parameter list (<see cref="ParametersListHeaderAttribute"/>).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ParameterBindAttribute : Attribute
    {
        public ParameterBindAttribute(long id)
        {
            Id = id;
        }

        public ParameterBindAttribute(long id, int groupId)
            : this(id)
        {
            GroupId = groupId;
        }

        public ParameterBindAttribute(long id, string subElementName)
            : this(id)
        {
            SubElementName = subElementName;
        }

        public ParameterBindAttribute(string subElementName)
        {
            SubElementName = subElementName;
        }

        /// <summary>The parameter id; null for an entry of the type's parameter list.</summary>
        public long? Id { get; }

        public string SubElementName { get; set; }

        public int? GroupId { get; }

        public bool IgnoreDefaultVerifier { get; set; }

        public bool IgnoreWhenNonExistent { get; set; }

        public string ExistPropertyName { get; set; }

        public object DefaultValue { get; set; }
    }
}
