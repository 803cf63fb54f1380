// Stand-in of the host (IDE core) type IComposerExtension5: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A composer extension, fifth version: its page of the composer's options, names of new instances, the sections it inserts.</summary>
    public interface IComposerExtension5 : IComposerExtension4
    {
        /// <summary>The extension's page of the composer's options; null when it has none.</summary>
        PELTELOR.ElreVia.Core.Options.IOptionEditor ComposerOptionsEditor { get; }
        /// <summary>The name the extension proposes for a new instance of the module below the parent; null: the composer's.</summary>
        string ProposeModuleInstanceName(IModuleInstanceObject mioParent, IModule module);
        IEnumerable<IInsertDeclSpec> InsertDeclSpecs { get; }
        /// <summary>Sets the extension's data of a new instance from the default section of its module.</summary>
        void SetDefaultModuleInstanceData(ISec defSec, IModuleInstanceObject mio);
    }
}
