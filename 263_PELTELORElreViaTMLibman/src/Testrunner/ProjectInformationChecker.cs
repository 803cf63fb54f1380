namespace PELTELOR.ElreVia.TMLibman.Testrunner
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Objects.Cmd;
	using PELTELOR.ElreVia.TestManager;
	using PELTELOR.ElreVia.TestManager.Execution;
	using PELTELOR.ElreVia.TestManager.Storage;
	using PELTELOR.ElreVia.ProjectInfoObject;

	/// <summary>
	/// Checks values of the project information of the primary project.
	/// </summary>
	sealed class ProjectInformationChecker : AbstractLibraryTestRunner
	{
		/// <summary>
		/// Holds the instance of the singleton.
		/// </summary>
		private static ProjectInformationChecker _instance;

		/// <summary>
		/// Gets the only instance of the project information checker.
		/// </summary>
		internal static ProjectInformationChecker Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new ProjectInformationChecker();
				}
				return _instance;
			}
		}

		/// <summary>
		/// Prevents a default instance of the <see cref="ProjectInformationChecker"/> class from being created.
		/// </summary>
		private ProjectInformationChecker()
		{
			//prevent creation
		}

		/// <summary>
		/// This method checks if for a specified property value pair within the project information a value in the project 
		/// information object is set.
		/// </summary>
		/// <param name="action">The action to check</param>
		internal void CheckProperty(ITestAction action)
		{
			// This is checked before the configuration is read, so a missing primary project is
			// reported as a precondition and not as a failure.
			if (APEnvironment.Engine.Projects.PrimaryProject == null)
			{
				throw new TestPreconditionsException("No primary project loaded!");
			}
			string property = RetrieveConfigurationValue(action, LibmanTestDriver.CFG_PROPERTY, false);
			string value = RetrieveConfigurationValue(action, LibmanTestDriver.CFG_VALUE, false);
			int projHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			IMetaObject mo = null;
			try
			{
				mo = APEnvironment.ObjectMgr.GetObjectToRead(projHandle, ProjectInformationSetter.GUID_PROJECTINFOOBJECT);
			}
			catch (InvalidObjectGuidException)
			{
				// A missing information object makes the test unable to run rather than failing
				// it.
				throw new TestPreconditionsException("Project has no project information object");
			}

			try
			{
				IProjectInfoObject pinfo = (IProjectInfoObject)mo.Object;
				string actualvalue = null;
				object getval = pinfo.GetValue(property);
				// A missing property compares as an empty string. The expected value may not be
				// empty, so the check then always fails.
				if (getval == null)
				{
					getval = string.Empty;
				}
				// a boolean release state is compared as "1" or "0"
				if ("Released".Equals(property) && getval is bool)
				{
					if ((bool)getval)
					{
						actualvalue = "1";
					}
					else
					{
						actualvalue = "0";
					}
				}
				else
				{
					// Booleans under any property other than "Released" compare as "True" or
					// "False".
					actualvalue = getval.ToString();
				}
				// The comparison is ordinal and case-sensitive.
				if (!actualvalue.Equals(value))
				{
					throw new TestFailedException(string.Format(Strings.CheckProjectInfoError1, property, actualvalue, value));
				}
			}
			catch (System.Exception ex)
			{
				// Test manager exceptions keep their type. Any other error, such as a failed cast
				// of mo.Object, becomes a test failure with the original as inner exception.
				if (ex is TestManagerException)
				{
					throw;
				}
				throw new TestFailedException(Strings.CheckProjectInfoError + ex.Message, ex);
			}
		}
	}
}
