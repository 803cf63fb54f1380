/*
 * Holds the settings of an extract-archive test step and persists them through ITestDataAccess, on
 * top of the project-load settings of the base class. The three flags are stored together as one
 * semicolon-separated string of "1" or "0", in the fixed order load, overwrite, extract additional
 * files. Load and Save call the base first, so the base keys are handled before these.
 */
using System;
using System.Text;
using PELTELOR.ElreVia.TestManager;

namespace PELTELOR.ElreVia.TestDriverProjects
{
	internal class ExtractProjectArchiveModel : LoadProjectModelBase
	{
		public string ArchiveFile
		{
			get { return _stProjectArchiveFile; }
			// Trimming happens only through the setter; Load assigns the stored text to the field
			// untrimmed. A null value throws a NullReferenceException here.
			set { _stProjectArchiveFile = value.Trim(); }
		}

		public string ArchiveDestination
		{
			get { return _stProjectArchiveDestination; }
			set { _stProjectArchiveDestination = value.Trim(); }
		}

		public bool LoadProject
		{
			get { return _bLoadProject; }
			set { _bLoadProject = value; }
		}

		public bool OverwriteExistingItems
		{
			get { return _bOverwriteExistingItems; }
			set { _bOverwriteExistingItems = value; }
		}

		public bool ExtractAdditionalFiles
		{
			get { return _bExtractAdditionalFiles; }
			set { _bExtractAdditionalFiles = value; }
		}

		public override void Load(ITestDataAccess data)
		{
			base.Load(data);
			_stProjectArchiveFile = data.ReadString(CFG_PROJECTARCHIVE_FILE, "");
			// When the key is missing, the default "0;0;0" makes all three flags false. Stored
			// "1;0;1" gives LoadProject true, OverwriteExistingItems false and
			// ExtractAdditionalFiles true.
			string[] stOptions = data.ReadString(CFG_PROJECTARCHIVE_OPTIONS, "0;0;0").Split(new char[]{';'});
			// If the text does not split into exactly three parts, such as "1;0", all three flags
			// keep the values they had before Load.
			if(stOptions.Length == 3)
			{
				// Only the exact text "1" counts as true, so "true" or " 1" reads as false.
				if(stOptions[0].Equals("1"))
					_bLoadProject = true;
				else
					_bLoadProject = false;

				if(stOptions[1].Equals("1"))
					_bOverwriteExistingItems = true;
				else
					_bOverwriteExistingItems = false;

				if(stOptions[2].Equals("1"))
					_bExtractAdditionalFiles = true;
				else
					_bExtractAdditionalFiles = false;
			}
			_stProjectArchiveDestination = data.ReadString(CFG_PROJECTARCHIVE_DESTINATION, "");
		}

		public override void Save(ITestDataAccess data)
		{
			base.Save(data);
			data.UpdateString(CFG_PROJECTARCHIVE_FILE, _stProjectArchiveFile);
			// Builds the same format that Load parses: true, false, true is written as "1;0;1".
			StringBuilder stOptions = new StringBuilder();
			if(_bLoadProject)
				stOptions.Append("1");
			else
				stOptions.Append("0");

			stOptions.Append(";");
			if(_bOverwriteExistingItems)
				stOptions.Append("1");
			else
				stOptions.Append("0");

			stOptions.Append(";");
			if(_bExtractAdditionalFiles)
				stOptions.Append("1");
			else
				stOptions.Append("0");
			data.UpdateString(CFG_PROJECTARCHIVE_OPTIONS, stOptions.ToString());
			data.UpdateString(CFG_PROJECTARCHIVE_DESTINATION, _stProjectArchiveDestination);
		}

		public const string CFG_PROJECTARCHIVE_FILE = "ProjectArchiveFile";
		public const string CFG_PROJECTARCHIVE_OPTIONS = "ProjectArchiveOptions";
		public const string CFG_PROJECTARCHIVE_DESTINATION = "ProjectArchiveDestination";

		private string _stProjectArchiveFile;
		private bool _bLoadProject;	
		private bool _bOverwriteExistingItems;	
		private bool _bExtractAdditionalFiles;
		private string _stProjectArchiveDestination;
	}
}
