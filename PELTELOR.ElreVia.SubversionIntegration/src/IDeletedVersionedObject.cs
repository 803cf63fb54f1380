// Written for this build: a type of the Subversion integration plug-in (part 126) that its interfaces name but that was not shipped.
namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
    /// <summary>The versioning side of an object that was deleted in the working copy but is still in the repository (scripts reach it as "svn").</summary>
    public interface IDeletedVersionedObject : IVersionedObject
    {
    }
}
