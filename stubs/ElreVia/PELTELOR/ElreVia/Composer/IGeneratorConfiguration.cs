// Stand-in of the host (IDE core) type IGeneratorConfiguration: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The object of a project that configures the composer's generators.</summary>
    public interface IGeneratorConfiguration
    {
        IList<IGeneratorInstance> Generators { get; }
        IWildcardConfiguration WildcardConfiguration { get; }
    }
}
