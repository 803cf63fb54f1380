/*
 * Adds the last change time in UTC and its author to the version summary, with comparison and
 * equality against the extended type.
 */
using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ISvnWorkingCopyVersionSummary2 : ISvnWorkingCopyVersionSummary, IComparable<ISvnWorkingCopyVersionSummary2>, IEquatable<ISvnWorkingCopyVersionSummary2>
    {
        DateTime LastChangeUtc { get; }

        string LastChangeAuthor { get; }
    }
}
