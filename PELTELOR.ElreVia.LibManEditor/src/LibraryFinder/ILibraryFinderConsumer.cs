// Missing code of part 141 (library manager editor), written for this build: who shows what the library finder found.
using System.Collections.Generic;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor.LibraryFinder
{
    /// <summary>Shows the places (nodes of the library hierarchy) a library is referenced at.</summary>
    public interface ILibraryFinderConsumer
    {
        void ShowOccurrences(IEnumerable<ILibManNode> nodes);
    }
}
