namespace PELTELOR.ElreVia.TestDriverIECUnitTest.TestAgent.TestExecution
{
	/// <summary>
	/// A data transfer object that represents a pou that failed a test in the observation layer.
	/// </summary>
	internal class FailedPou
	{
		/// <summary>
		/// Both fields are set once in the constructor and never change; neither argument is
		/// checked, so null values pass through to the properties.
		/// </summary>
		private readonly TestPouInformation _pouinfo;
		private readonly string _stError;

		/// <summary>
		/// This ctor is called by the TestExecutionContext and PouRepository
		/// </summary>
		/// <param name="pouinfo">the complete information about the pou that failed the test</param>
		/// <param name="stError">the error string for what failed in the pou</param>
		internal FailedPou(TestPouInformation pouinfo, string stError)
		{
			_pouinfo = pouinfo;
			_stError = stError;
		}

		internal TestPouInformation PouInfo
		{
			get { return _pouinfo; }
		}

		internal string Error
		{
			get { return _stError; }
		}

	}
}
