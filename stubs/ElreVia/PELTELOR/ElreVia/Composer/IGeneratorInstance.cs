// Stand-in of the host (IDE core) type IGeneratorInstance: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A generator as the generator configuration has it.</summary>
    public interface IGeneratorInstance
    {
        Guid GeneratorGuid { get; }
        bool Enabled { get; set; }
    }
}
