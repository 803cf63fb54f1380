// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>Names an object (or the project itself, with an empty object guid) of an open project for the repository operations.</summary>
    public interface ISvnObjectId : IEquatable<ISvnObjectId>
    {
        int ProjectHandle { get; }

        /// <summary>The object guid; empty for the project itself.</summary>
        Guid ObjectGuid { get; }
    }
}
