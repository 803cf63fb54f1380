// Stand-in of the host (IDE core) type InjectFrameFormAttribute : a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>Injects an <see cref="IWinFormWrapperProxy"/> for the main window.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class InjectFrameFormAttribute : Attribute
    {
    }
}
