// Stand-in of the host's application composer (an IDE core plug-in) type IModuleInstanceDataFactory2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>Creates the data an extension keeps per module instance, second version: the texts of it that a search finds.</summary>
    public interface IModuleInstanceDataFactory2 : IModuleInstanceDataFactory
    {
        IDictionary<Guid, SearchableTextBlock[]> GetSearchableTextBlocks(IInstanceData data, IModuleInstanceObject mio);
    }
}
