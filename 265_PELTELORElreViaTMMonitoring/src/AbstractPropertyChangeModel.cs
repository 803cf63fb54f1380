using System.ComponentModel;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMMonitoring
{
    /// <summary>
    /// Base for models that report property changes and substitute input argument placeholders in
    /// the values they read.
    /// </summary>
    public class AbstractPropertyChangeModel : INotifyPropertyChanged
    {
        private ITestCaseInputArguments _inputArgs;

        protected AbstractPropertyChangeModel(ITestCaseInputArguments inputArgs)
        {
            // A null argument set turns substitution off, and values are then returned as read.
            _inputArgs = inputArgs;
        }

        /// <summary>
        /// Reads a string "stParamId" from data access object "data", but if it is missing, 
        /// uses "stDefault" as value. Afterwards, input argument placeholders in the value 
        /// are substituted.
        /// </summary>
        /// <param name="data">data access instance</param>
        /// <param name="stParamId">parameter name of property to read</param>
        /// <param name="stDefault">default value if the data contains no value for the property</param>
        /// <returns>the substituted string</returns>
        internal string ReadStringSubstituted(ITestDataAccess data, string stParamId, string stDefault)
        {
            // Substitution runs after the default is applied, so placeholders inside the default
            // are replaced too.
            string stValue = data.ReadString(stParamId, stDefault);
            return SubstitutePlaceHolders(stValue, stParamId);
        }

        /// <summary>
        /// Replaces input argument placeholders with the corresponding values of the input arguments.
        /// If no input arguments are set or the value is null, the value is returned unchanged.
        /// </summary>
        /// <param name="stValue">the string to substitute</param>
        /// <param name="stParamId">parameter name of the property the value belongs to</param>
        /// <returns>the substituted string</returns>
        protected string SubstitutePlaceHolders(string stValue, string stParamId)
        {
            if (_inputArgs == null || stValue == null)
                return stValue;
            // The parameter id is passed along with the value so the helper knows which property
            // is being substituted.
            return APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(stValue, _inputArgs, stParamId);
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        #endregion
    }
}
