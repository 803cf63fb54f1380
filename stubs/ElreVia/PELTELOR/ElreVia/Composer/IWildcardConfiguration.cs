// Stand-in of the host (IDE core) type IWildcardConfiguration: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The wildcard options of the generator configuration, read from a file.</summary>
    public interface IWildcardConfiguration
    {
        string CurrentFile { get; set; }
        string LastSelectedWildcardOptionsFile { get; }
        void LoadWildcardOptions();
    }
}
