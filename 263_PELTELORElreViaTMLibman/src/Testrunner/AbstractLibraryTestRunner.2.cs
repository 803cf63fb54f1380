namespace PELTELOR.ElreVia.TMLibman.Testrunner
{
	using System;
	using System.Diagnostics;
	using System.Windows.Forms;

	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.TestManager;
	using PELTELOR.ElreVia.TestManager.Execution;
	using PELTELOR.ElreVia.TestManager.Storage;
	using PELTELOR.ElreVia.Views;

	/// <summary>
	/// Provides common function for all library test runners.
	/// </summary>
	internal abstract class AbstractLibraryTestRunner
	{
		/// <summary>
		/// This function retrieves the value of the configuration item.
		/// </summary>
		/// <param name="action">The action to retrieve the configuration items from</param>
		/// <param name="configurationParameterName">The name of the parameter to retrieve</param>
		/// <param name="allowEmptyParameter">Specifies whether an empty value is allowed</param>
		/// <returns>The value of the parameter</returns>
		protected static string RetrieveConfigurationValue(ITestAction action, string configurationParameterName, bool allowEmptyParameter)
		{
			// A missing key throws TestPreconditionsException, so the test is reported as unable
			// to run rather than as failed.
			if (!action.Config.ContainsKey(configurationParameterName))
			{
				throw new TestPreconditionsException(String.Format(Strings.ConfigurationValueNotFound, configurationParameterName));
			}

			string retVal = action.Config[configurationParameterName];
			// Null and empty are rejected only when allowEmptyParameter is false; when it is true,
			// this may return null or an empty string.
			if (!allowEmptyParameter && (retVal == null || retVal.Length == 0))
			{
				throw new TestPreconditionsException(String.Format(Strings.ConfigurationValueIsEmpty, configurationParameterName));
			}

			return retVal;
		}

		/// <summary>
		/// This function retrieves the boolean value of the configuration item.
		/// </summary>
		/// <param name="action">The action to retrieve the configuration items from</param>
		/// <param name="configurationParameterName">The name of the parameter to retrieve</param>
		/// <returns>The boolean value of the parameter</returns>
		protected static bool RetrieveBooleanConfigurationValue(ITestAction action, string configurationParameterName)
		{
			// Empty values are rejected before parsing. Boolean.Parse accepts "true" or "false" in
			// any case, with surrounding whitespace. Other text, such as "1", throws
			// FormatException instead of TestPreconditionsException.
			return Boolean.Parse(RetrieveConfigurationValue(action, configurationParameterName, false));
		}

		/// <summary>
		/// This method returns a template file with the specified extension. If the file already exists, 
		/// everything is remove (recursively).
		/// </summary>
		/// <param name="extension">The extension of the file inkl. the leading dot</param>
		/// <returns>The path to a fresh file, which is nonexistent</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Reliability", "CA2000", Justification = "the filstream is disposed but CA doesn't realize this")]
		protected static string GetTemporaryPath(string extension)
		{
			Raise.IfArgumentNull(extension, "extension");
			// GetTempFileName creates an empty file with a unique name. Only the name with the
			// changed extension is returned.
			string tempName = System.IO.Path.GetTempFileName();
			// A temp name such as tmp1A2B.tmp with ".lib" becomes tmp1A2B.lib. That path may
			// already exist as a file or a directory, so it is cleared below.
			tempName = System.IO.Path.ChangeExtension(tempName, extension);

			if (System.IO.File.Exists(tempName))
			{
				System.IO.File.Delete(tempName);
			}
			else if (System.IO.Directory.Exists(tempName))
			{
				// The delete is recursive, so a directory with that name is removed together with
				// all its contents.
				System.IO.Directory.Delete(tempName, true);
			}

			return tempName;
		}

		/// <summary>
		/// This method opens a specified project and makes it primary.
		/// </summary>
		/// <param name="projectPath">The path to the project.</param>
		protected static void OpenProject(string projectPath)
		{
			if (projectPath == null || projectPath.Length == 0)
			{
				// An empty path is also reported as ArgumentNullException.
				throw new ArgumentNullException(nameof(projectPath));
			}
			Debug.Indent();
			Debug.WriteLine("Loading project");
			Debug.WriteLine("Path of the project: " + projectPath);

			// Every open project is closed first, so the project opened next is the only one and
			// becomes primary.
			CleanAllOpenProjects();
					
			IProjectHandle handle = APEnvironment.ActiveSession.OpenProject(projectPath);
			handle.SetPrimary();
		}

		/// <summary>
		/// This methods opens a project handle that belongs to a specific project. 
		/// </summary>
		/// <param name="projectPath">The path to the specified project</param>
		/// <returns>A project handle.</returns>
		/// <exception cref="ArgumentNullException">The specified <paramref name="projectPath"/> must not be <c>null</c></exception>
		/// <exception cref="InvalidObjectOperationException">No project with the specified path can be found.</exception>
		protected static IProjectHandle GetProjectHandleProjectPath(string projectPath)
		{
			if (projectPath == null || projectPath.Length == 0)
			{
				throw new ArgumentNullException(nameof(projectPath));
			}

			IProjectHandle[] projects = APEnvironment.ActiveSession.GetProjects();
			for (int i = 0; i < projects.Length; i++)
			{
				// String.Equals is ordinal and case-sensitive. The path must match the stored path
				// exactly, so a differently cased or relative path is not found.
				if (projects[i].Path.Equals(projectPath))
				{
					return projects[i];
				}
			}

			throw new InvalidObjectOperationException("Invalid ProjectPath");
		}

		/// <summary>
		/// This method saves all opened Projects.
		/// </summary>
		protected static void SaveAllOpenProjects()
		{
			IProjectHandle[] projects = APEnvironment.ActiveSession.GetProjects();
			for (int i = 0; i < projects.Length; i++)
			{
				// Saving to the project's own path writes it in place.
				projects[i].SaveAs(projects[i].Path);
			}
		}

		/// <summary>
		/// Checks whether the value of a <see cref="string"/> parameter might
		/// be a password and returns an appropriate message which contains
		/// the value if it is not a password or just informs that a value
		/// for a password was used. It should be used in all messages and
		/// exceptions which may report the value of a configuration parameter.
		/// </summary>
		/// <param name="parameter">The name of the configuration parameter.</param>
		/// <param name="parameterValue">The configuration value.</param>
		/// <returns>Localized <see cref="string"/> containing information about the usage of the configuration value.</returns>
		protected string GetParameterValueMessage(string parameter, string parameterValue)
		{
			// Only the exact parameter name for the project password, compared ordinally, has its
			// value suppressed.
			if (parameter.Equals(LibmanTestDriver.CFG_PROJECT_PASSWORD, StringComparison.Ordinal))
			{
				return Strings.ParameterValueMessagepasswordsuppressed;
			}
			return String.Format(Strings.ParameterValueMessage, parameterValue);
		}

		/// <summary>
		/// This method searches all opened projects after the Library Project and returns it.
		/// </summary>
		/// <returns>The opened Library Project</returns>
		/// <exception cref="InvalidObjectOperationException">No project file was found, indicating that no library project was found and package import helper does not work this way</exception>
		protected static IProjectHandle GetLibraryProject()
		{
			IProjectHandle[] projects = APEnvironment.ActiveSession.GetProjects();

			foreach (IProjectHandle handle in projects)
			{
				// The first project that holds the library manager object is returned. The handle
				// is disposed before returning.
				using (IObjectHandle co = APEnvironment.ObjectMgr.GetObjectHandle(handle.Handle, Constants.guidLibmgrAssembly))
				{
					if (co != null)
					{
						return handle;
					}
				}
			}
			throw new InvalidObjectOperationException("Library project not found");
		}

		/// <summary>
		/// This function closes all open projects.
		/// </summary>
		protected static void CleanAllOpenProjects()
		{
			APEnvironment.ActiveSession.CloseProjects();
		}
	}
}
