// Stand-in of the host (IDE core) type IProjectStructure: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>The tree of a project's objects.</summary>
    public interface IProjectStructure
    {
        /// <summary>The top-level nodes.</summary>
        IPSNode[] GetNodes();

        /// <summary>The node of the object (searched below the top nodes too when <paramref name="bRecursive"/>), or null.</summary>
        IPSNode FindNode(System.Guid objectGuid, bool bRecursive);

        /// <summary>Adds the object at the top of the project; returns its node.</summary>
        IPSNode AddNode(System.Guid objectGuid, IObject obj, string stName);

        /// <summary>The name, or the name with "_1", "_2", ..., that no object of the name space has yet.</summary>
        string GetUniqueName(System.Guid namespaceGuid, string stBaseName, out System.Guid conflictingObjectGuid);
    }
}
