// Stand-in of the host (IDE core) type IComposerExtension6: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A composer extension, sixth version: function block instances it adds to the generated code of an instance.</summary>
    public interface IComposerExtension6 : IComposerExtension5
    {
        IEnumerable<IAdditionalFBInstance> GetAdditionalFBInstances(IGeneratorArgs args, IModuleInstance mi);
    }
}
