/*
 * Creates a project and opens the given scope file in it.
 */
namespace ALDARIO.Combivis.Base.Scope
{
    public interface IScopeImporter
    {
        void CreateProjectAndOpenScopeFile(string filename);
    }
}
