// Written for this build: the common half of the report actions' models (not shipped with 269): reading a setting of
// the action with the test case's arguments filled in, and telling bound page controls of a change.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDrvTestReport.ConfigPages
{
    public abstract class ReportModelBase : INotifyPropertyChanged
    {
        public const string CFG_PATH = "Path";
        public const string CFG_REGEX = "Regex";
        public const string CFG_DEPTH = "Depth";
        public const string CFG_ALTERNATIVES = "Alternatives";

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The action's text setting; with input arguments (a run, not the page), "{name}" references are filled in.</summary>
        protected static string Read(ITestDataAccess data, string stKey, ITestCaseInputArguments inputArgs)
        {
            string stValue = data.ReadString(stKey, string.Empty);
            if (inputArgs != null && !string.IsNullOrEmpty(stValue))
                stValue = APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(stValue, inputArgs, stKey);
            return stValue;
        }

        protected static string PrettyPrint(string stRegEx)
            => string.IsNullOrEmpty(stRegEx) ? Strings.FILTER_REGEX_NONE : string.Format(Strings.FILTER_REGEX_PRINTED, stRegEx);

        protected void Set<T>(ref T field, T value, [CallerMemberName] string stProperty = null)
        {
            if (Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(stProperty));
        }
    }
}
