// Stand-in of the host (IDE core) type IFolderObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A folder object: it groups objects and names the structured view its content belongs to. Implemented by parts: a member added here must be in every implementer.</summary>
    public interface IFolderObject : IObject
    {
        System.Guid StructuredViewGuid { get; set; }
    }
}
