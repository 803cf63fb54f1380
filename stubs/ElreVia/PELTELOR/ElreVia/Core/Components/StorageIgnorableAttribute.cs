// Stand-in of the host (IDE core) type StorageIgnorableAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>A stored member that an older reader may skip when it does not know it.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class StorageIgnorableAttribute : Attribute
    {
    }
}
