// Stand-in of the host's application composer (an IDE core plug-in) type IGeneratorFactory2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A generator factory that places its generator in the order of a generation run.</summary>
    public interface IGeneratorFactory2 : IGeneratorFactory
    {
        /// <summary>The generators that must run before this one.</summary>
        Guid[] DependsOn { get; }

        /// <summary>The generators this one must run before.</summary>
        Guid[] Before { get; }
    }
}
