// Stand-in of the host (IDE core) type IMetaObject2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IMetaObject2 : IMetaObject
    {
        /// <summary>Puts another object in the place of the one this meta object holds (while it is to modify).</summary>
        void ReplaceObject(IObject obj);
    }
}
