// Stand-in of the host (IDE core) type IObjectProvider: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Hands a compared object to a diff content provider, for reading or for modifying.</summary>
    public interface IObjectProvider
    {
        IObject GetToRead();

        IObject GetToModify();
    }
}
