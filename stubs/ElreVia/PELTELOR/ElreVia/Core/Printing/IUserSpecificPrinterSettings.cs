// Stand-in of the host (IDE core) type IUserSpecificPrinterSettings: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>The print settings of the user for the project: what "Document" documented last.</summary>
    public interface IUserSpecificPrinterSettings
    {
        IEnumerable<Guid> DocumentProjectSelectedObjects { get; set; }

        bool DocumentProjectTitlePage { get; set; }

        bool DocumentProjectTableOfContents { get; set; }
    }
}
