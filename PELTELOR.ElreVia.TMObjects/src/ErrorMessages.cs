// Written for this build: the older object driver's error texts built from its string table (not shipped with 266).
using System.Collections.Generic;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMObjects
{
    static class ErrorMessages
    {
        /// <summary>The value is not one of the allowed ones (they are named).</summary>
        public static string InvalidParameterValue(string[] stsAllowed)
        {
            return Strings.InvalidArgumentValueError + " (" + string.Join(", ", stsAllowed) + ")";
        }

        public static string ObjectFactoryNotAvailable(string stFactoryName)
        {
            return string.Format(Strings.ObjectFactoryNotAvailable_Pattern, stFactoryName);
        }

        /// <summary>A failure naming the objects of the paste or import that conflicted with existing ones and those it skipped.</summary>
        public static TestFailedException BuildExceptionBecauseOfConflicts(string stPattern, PasteCallbackHelper callback)
        {
            List<string> parts = new List<string>();
            foreach (PasteConflict conflict in callback.PasteConflicts)
                parts.Add(conflict.Name + " " + Strings.Conflicting);
            foreach (string stSkipped in callback.SkippedObjects)
                parts.Add(stSkipped + " " + Strings.Skipped);
            return new TestFailedException(string.Format(stPattern, string.Join(", ", parts)));
        }
    }
}
