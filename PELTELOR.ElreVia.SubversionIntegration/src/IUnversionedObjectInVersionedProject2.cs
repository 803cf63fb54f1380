// Written for this build: a type of the Subversion integration plug-in (part 126) that its script driver implements but that was not shipped.
namespace PELTELOR.ElreVia.SubversionIntegration.ScriptDriver
{
    /// <summary>An object not under version control in a versioned project, with the "is_added" flag of the later levels.</summary>
    public interface IUnversionedObjectInVersionedProject2 : IUnversionedObjectInVersionedProject, IObjectInVersionedProject2
    {
    }
}
