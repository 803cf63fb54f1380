/*
 * Pairs a repository URL with a revision and declares equality between such targets.
 */
using System;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ISvnUrlTarget : IEquatable<ISvnUrlTarget>
    {
        Uri Url { get; }

        ISvnRevision Revision { get; }
    }
}
