// Stand-in of the host (IDE core) type IModuleInstanceSubeditorFactory2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A subeditor factory that gives the page the module instance editor it lies in.</summary>
    public interface IModuleInstanceSubeditorFactory2 : IModuleInstanceSubeditorFactory
    {
        IModuleInstanceSubeditor Create(IModuleInstanceEditor MIE);
    }
}
