// Stand-in of the host (IDE core) type IGenericObject: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object whose members marked for serialization the archive stores. (Members are added as parts need them.)</summary>
    public interface IGenericObject : IArchivable
    {
    }
}
