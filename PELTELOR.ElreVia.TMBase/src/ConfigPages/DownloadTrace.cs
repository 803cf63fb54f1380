// Written for this build: the page of DownloadTrace (not shipped with 259): the trace object to download.
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    public class DownloadTrace : EntriesPage
    {
        public DownloadTrace(ITestAction action) : base(action)
        {
            AddEntry(BaseTestRunner.CFG_TRACE_NAME, "Trace:", EntryKind.Text);
        }
    }
}
