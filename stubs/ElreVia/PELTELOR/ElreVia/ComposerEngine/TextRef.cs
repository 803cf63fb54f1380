// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type TextRef: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A reference to a text list entry: [namespace.]textlist.id.</summary>
    public class TextRef : ITextRef2
    {
        public TextRef(string stProjectNamespacePath, string stTextlistName, string stId)
        {
            ProjectNamespacePath = stProjectNamespacePath ?? string.Empty;
            TextlistName = stTextlistName;
            Id = stId;
        }

        public string ProjectNamespacePath { get; }

        public string TextlistName { get; }

        public string Id { get; }

        public override string ToString()
        {
            return (ProjectNamespacePath.Length == 0 ? "" : ProjectNamespacePath + ".") + TextlistName + "." + Id;
        }
    }
}
