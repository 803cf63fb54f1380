// Written for this build: part of 116's own code that was not shipped: the generator of the numeric alarm ids of a group.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.AlarmGroup
{
    /// <summary>The host's default generator, as the alarm group's id generator (as 148's LocalUniqueIdGenerator).</summary>
    internal sealed class LocalUniqueIdGenerator : PELTELOR.ElreVia.Utilities.DefaultUniqueIdGenerator, IUniqueIdGenerator
    {
    }
}
