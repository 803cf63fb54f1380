// Stand-in of the host (IDE core) type IAutoDeclareObject: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.AutoDeclare
{
    /// <summary>An object a variable can be declared in.</summary>
    public interface IAutoDeclareObject
    {
        Guid ObjectGuid { get; }
    }
}
