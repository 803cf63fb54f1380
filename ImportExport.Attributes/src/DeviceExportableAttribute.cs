// Missing vendor code (ImportExport.Attributes), written for this build from its callers (071's bindings); not the vendor's own file.
using System;

namespace ImportExport.Attributes
{
    /// <summary>Marks a device binding type as exportable, under the element name <see cref="Name"/>.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class DeviceExportableAttribute : Attribute
    {
        public DeviceExportableAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
