// Missing vendor code (ImportExport.Attributes), written for this build from its callers (071's bindings); not the vendor's own file.
using System;

namespace ImportExport.Attributes
{
    /// <summary>Marks a property of a device binding as one that a device export writes and an import reads.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class ExportableAttribute : Attribute
    {
    }
}
