// Stand-in of the host (IDE core) type GenericObject2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>
    /// Base of the host's persistent objects that are stored by their public properties. The
    /// stand-in stores objects in memory, so the base adds nothing.
    /// </summary>
    public abstract class GenericObject2 : IArchivable
    {
        /// <summary>A copy of the object: the stand-in copies its fields.</summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }
    }
}
