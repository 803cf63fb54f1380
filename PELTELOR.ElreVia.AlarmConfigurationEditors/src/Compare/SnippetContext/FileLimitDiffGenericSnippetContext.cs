// Written for this build: part of 116's own code that was not shipped: the context of the compare's file limit snippet.
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Compare.SnippetContext
{
    internal interface IFileLimitDiffGenericSnippetContext : IDiffGenericSnippetContext
    {
        IFileLimit FileLimit { get; }
    }

    internal sealed class FileLimitDiffGenericSnippetContext : IFileLimitDiffGenericSnippetContext
    {
        public IFileLimit FileLimit { get; set; }

        public IDiffGenericViewer ParentViewer { get; set; }
    }
}
