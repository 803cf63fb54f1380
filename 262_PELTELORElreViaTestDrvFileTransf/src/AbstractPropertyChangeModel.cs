/*
 * Base for test-case models that load and save their values through TestCaseData and raise
 * PropertyChanged for bindings. Subclasses implement Load and Save. They read strings through
 * ReadStringSubstituded, which resolves placeholders against the input arguments given to the
 * constructor.
 */
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;
using System.ComponentModel;

namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
	public abstract class AbstractPropertyChangeModel : INotifyPropertyChanged
	{
		/// <summary>
		/// May stay null, in which case strings are returned without substitution.
		/// </summary>
		ITestCaseInputArguments _inputArgs = null;

		internal abstract void Load(TestCaseData data);
		internal abstract void Save(TestCaseData data);

		protected AbstractPropertyChangeModel(ITestCaseInputArguments inputArgs)
		{
			_inputArgs = inputArgs;
		}

		/// <summary>
		/// Reads the parameter, using stDefault when it is absent, then resolves placeholders,
		/// passing the parameter id on to the helper.
		/// </summary>
		internal string ReadStringSubstituded(TestCaseData data, string stParamId, string stDefault)
		{
			string stValue = data.ReadString(stParamId, stDefault);
			return SubstitutePlaceHolders(stValue, stParamId);
		}

        protected string SubstitutePlaceHolders(string stValue, string stParamId)
        {
            // A null value or missing arguments returns the input unchanged.
            if (_inputArgs == null || stValue == null)
                return stValue;

            return APEnvironment.ArgumentsHelper.SubstitutePlaceHolders(stValue, _inputArgs, stParamId);
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Ereignis gemäß System.ComponentModel.INotifyPropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Diese Methode ruft das Ereignis PropertyChanged auf.
        /// </summary>
        /// <param name="info">Eigenschaftsname</param>
        protected void NotifyPropertyChanged(string info)
        {
            // Without subscribers nothing is raised.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        #endregion
    }
}
