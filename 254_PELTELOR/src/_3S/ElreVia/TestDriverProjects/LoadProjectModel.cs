/*
 * Adds a project path to the shared project-load settings. Load and Save run the base class first
 * and then read or write the path under the "PathToProject" key, with an empty default.
 */
using System;

namespace PELTELOR.ElreVia.TestDriverProjects
{
	internal class LoadProjectModel : LoadProjectModelBase
	{
		public string ProjectPath
		{
			get { return _stProjectPath; }
			// A null value throws here, and Load stores the path untrimmed.
			set { _stProjectPath = value.Trim(); }
		}

		public override void Load(TestManager.ITestDataAccess data)
		{
			base.Load(data);
			_stProjectPath = data.ReadString(CFG_PROJECTPATH, "");
		}

		public override void Save(TestManager.ITestDataAccess data)
		{
			base.Save(data);
			data.UpdateString(CFG_PROJECTPATH, _stProjectPath);
		}
		public const string CFG_PROJECTPATH = "PathToProject";
		
		private string _stProjectPath;
	}

}
