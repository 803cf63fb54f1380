// Stand-in of the host (IDE core) type ConflictResolve of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.PLCopenXML
{
    /// <summary>What an import does with an object that is already in the project.</summary>
    public enum ConflictResolve
    {
        Skip,
        Replace,
        Rename
    }
}
