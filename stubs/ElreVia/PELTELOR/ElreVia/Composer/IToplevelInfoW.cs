// Stand-in of the host (IDE core) type IToplevelInfoW: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>The toplevel information of an instance opened to be changed.</summary>
    public interface IToplevelInfoW : IToplevelInfo
    {
        void SetHomeLocation(string stHome);
        void SetTaskName(EStandardTask task, string stTaskName);
    }
}
