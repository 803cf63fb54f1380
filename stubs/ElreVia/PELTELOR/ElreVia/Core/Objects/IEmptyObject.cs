// Stand-in of the host (IDE core) type IEmptyObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A placeholder for an object whose type no loaded plug-in has. Implemented by parts: a member added here must be in every implementer.</summary>
    public interface IEmptyObject : IObject
    {
        /// <summary>The type guid of the object it stands for.</summary>
        System.Guid OriginalObjectTypeGuid { get; }
    }
}
