// Stand-in of the host (IDE core) type ILibraryPropertyCheckerService: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Checks the company and title a library is given (implemented by part 146's LibraryPropertyCheckerService).</summary>
    public interface ILibraryPropertyCheckerService
    {
        /// <summary>The rules the company breaks, or Ok.</summary>
        IEnumerable<ELibraryPropertyCheckResult> CheckCompany(string stCompany);

        /// <summary>The rules the title breaks, or Ok.</summary>
        IEnumerable<ELibraryPropertyCheckResult> CheckTitle(string stTitle);
    }
}
