// Written for this build: what an import tells the ImportObject action (not shipped with 252): the names of the objects
// that conflicted with existing ones and of the objects that were skipped.
using System.Collections.Generic;
using PELTELOR.ElreVia.PLCopenXML;

namespace PELTELOR.ElreVia.TestDriverObjects
{
    class NativeImportProgressReporter
    {
        public ICollection<string> ConflictingObjects { get; } = new List<string>();

        public ICollection<string> SkippedObjects { get; } = new List<string>();
    }

    class PLCopenXMLImportReporter : IPLCopenXMLImportReporter
    {
        public ICollection<string> ConflictingObjects { get; } = new List<string>();

        public ICollection<string> SkippedObjects { get; } = new List<string>();

        public ICollection<string> Errors { get; } = new List<string>();

        public void ReportError(string stMessage)
        {
            Errors.Add(stMessage);
        }

        public void ReportWarning(string stMessage)
        {
        }
    }
}
