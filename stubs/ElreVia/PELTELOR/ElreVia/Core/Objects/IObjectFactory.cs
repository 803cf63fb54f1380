// Stand-in of the host (IDE core) type IObjectFactory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Creates objects of one kind for the "add object" dialog. Implemented by many parts: a member added here must be in every implementer. (Members are added as parts need them.)</summary>
    public interface IObjectFactory
    {
        /// <summary>Creates an object of the factory's kind from its arguments (e.g. a device from type, id and version).</summary>
        IObject Create(string[] arguments);

        /// <summary>Told after the created object was added to the project.</summary>
        void ObjectCreated(int nProjectHandle, System.Guid objectGuid);
    }
}
