// Stand-in of the host (IDE core) type ILibManEditor3: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManEditor
{
    public interface ILibManEditor3 : ILibManEditor2
    {
    }
}
