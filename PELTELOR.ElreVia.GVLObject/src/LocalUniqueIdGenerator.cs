// Missing code of part 177 (GVL object), written for this build: the list's own unique-id generator (the host's default generator as an IUniqueIdGenerator).
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>The host's default unique-id generator, handed out as the object's IUniqueIdGenerator.</summary>
    class LocalUniqueIdGenerator : PELTELOR.ElreVia.Utilities.DefaultUniqueIdGenerator, IUniqueIdGenerator
    {
    }
}
