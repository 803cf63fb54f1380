/*
 * Tracks one flag per project as the presence of a marker file beside the project file, named from
 * the primary project's id with a "cleaned" extension. Reading Enable checks whether that file
 * exists. Setting it true creates an empty file and setting it false deletes it, so the flag lasts
 * beyond the running session. The path is rebuilt from the current primary project on every
 * access, so opening another project switches to that project's flag.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PelreLin.FenlaRex.CommonUtilities;
using System.IO;

namespace PelreLin.FenlaRex.CompileInfoReload
{
	/// <summary>
	/// (based on the sensing of files)
	/// ** exist => "enable" is true
	/// ** nonexistent => "enable" is false
	/// </summary>
	internal class CleanAndCleanAllIndicator
	{
		private static CleanAndCleanAllIndicator instance_;
		private const string INDICATOR_FILE_EXTENSION = "cleaned";

		protected CleanAndCleanAllIndicator() { }

		public static CleanAndCleanAllIndicator Instance
		{
			get
			{
				if (instance_ == null)
				{
					instance_ = new CleanAndCleanAllIndicator();
				}
				return instance_;
			}
		}

		public bool Enable
		{
			// With no primary project or no existing directory the path is empty, and File.Exists
			// then reports false.
			get { return File.Exists(IndicatorFileName); }

			set
			{
				try
				{
					if (value)
					{
						File.Create(IndicatorFileName).Close();
					}
					else
					{
						File.Delete(IndicatorFileName);
					}
				}
				catch (System.Exception e)
				{
					// Create or delete failures are logged under this type's full name instead of
					// thrown, and the flag keeps its previous state.
					APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message, null);
				}
			}
		}

		protected string IndicatorFileName
		{
			get
			{
				if (!Directory.Exists(ProjectDirectory))
				{
					return string.Empty;
				}
				if (string.IsNullOrWhiteSpace(ProjectName))
				{
					return string.Empty;
				}
				return Path.Combine(ProjectDirectory, ProjectName + "." + INDICATOR_FILE_EXTENSION);
			}
		}

		protected string ProjectDirectory
		{
			get
			{
				IProject project = GetCurrentProject();
				if (project == null)
				{
					return string.Empty;
				}
				return Path.GetDirectoryName(project.Path);
			}
		}

		protected string ProjectName
		{
			get
			{
				IProject project = GetCurrentProject();
				if (project == null)
				{
					return string.Empty;
				}
				// The file name comes from the project Id, not its path: the Id without its
				// extension, plus ".cleaned".
				return Path.GetFileNameWithoutExtension(project.Id);
			}
		}

		protected IProject GetCurrentProject()
		{
			return APEnvironment.Engine.Projects.PrimaryProject;
		}
	}
}
