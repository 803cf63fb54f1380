// Stand-in of the host (IDE core) type IHasLocalizedDisplayName: a plain replacement so the parts compile and run; not the real host.

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object that names itself in the user's language. (Members are added as parts need them.)</summary>
    public interface IHasLocalizedDisplayName
    {
        string LocalizedDisplayName { get; }
    }
}
