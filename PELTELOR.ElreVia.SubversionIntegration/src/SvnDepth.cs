// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>How far below an item an operation reaches.</summary>
    public enum SvnDepth
    {
        Unknown = -2,
        Undefined = -1,
        Empty = 0,
        Files = 1,
        Immediates = 2,
        Infinity = 3,
        SVN_DEPTH_FILES = Files,
        SVN_DEPTH_INFINITY = Infinity,
    }
}
