// Stand-in of the host's application composer (an IDE core plug-in) type ICleanupAction2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A cleanup action that cleans what was generated for one toplevel module instance.</summary>
    public interface ICleanupAction2 : ICleanupAction
    {
        void Clean(Guid gdToplevel);
    }
}
