// Stand-in of the host (IDE core) type IJSONDocExport: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DocExport
{
    /// <summary>Exports the documentation of a project's objects as JSON (no part of this build provides one).</summary>
    public interface IJSONDocExport
    {
        /// <summary>Writes the documentation of the project into the folder; the result's text (the written file), or null.</summary>
        string Export(int nProjectHandle, string stTargetFolder, Formatting formatting);
    }
}
