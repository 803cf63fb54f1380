// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>The status of an object as the status cache last saw it.</summary>
    public interface ISvnCachedStatus
    {
        SvnStatus FileStatus { get; }

        SvnStatus DirectoryStatus { get; }

        SvnCachedStatusFlags Flags { get; }
    }
}
