// Part 268's own code that was not shipped: the base of its settings model, written for this build with the members
// the model calls.
using System.ComponentModel;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestDrvScripting
{
    /// <summary>Base for models that report property changes and substitute input argument placeholders in the values they read.</summary>
    internal abstract class AbstractPropertyChangeModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Reads the string <paramref name="stParamId"/> (or <paramref name="stDefault"/> if missing) and replaces the
        /// input argument placeholders in it; without input arguments the value is returned as read.
        /// </summary>
        protected string ReadStringSubstituted(ITestDataAccess data, string stParamId, string stDefault, ITestCaseInputArguments inputArgs)
        {
            string stValue = data.ReadString(stParamId, stDefault);
            if (inputArgs == null || stValue == null)
                return stValue;
            return APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(stValue, inputArgs, stParamId);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string stPropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(stPropertyName));
        }
    }
}
