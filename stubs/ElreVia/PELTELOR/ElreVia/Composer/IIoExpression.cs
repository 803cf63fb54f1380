// Stand-in of the host (IDE core) type IIoExpression: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>An I/O connected to an expression.</summary>
    public interface IIoExpression : IIoConnection
    {
    }
}
