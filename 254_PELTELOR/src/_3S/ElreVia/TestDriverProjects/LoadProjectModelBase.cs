/*
 * Holds the settings shared by project-loading test steps: whether a storage-format warning is
 * shown, how version compatibility is handled, and whether the newest storage version is used.
 * They are persisted after the message-handling settings of the base class and before those of any
 * derived model. The compatibility choice is stored by its enum member name.
 */
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.MessageService;

namespace PELTELOR.ElreVia.TestDriverProjects
{
	internal class LoadProjectModelBase : MessageHandlerModel
	{
		#region Properties
		public bool ShowStorageFormatWarning
		{
			get { return _bShowStorageFormatWarning; }
			set { _bShowStorageFormatWarning = value; }
		}

		/// <summary>
		/// Members are stored by their names, so renaming one changes the stored text, and values
		/// saved under the old name load as UpdateNothing.
		/// </summary>
		public enum HandlingOfVersionCompatibility
		{
			UpdateNothing,
			ShowDialog,
			UpdateAll,
			UpdateCompiler,
			UpdateLibraries,
			UpdateVisualisation
		}
		public HandlingOfVersionCompatibility VersionCompatibility
		{
			get { return _versionCompatibility; }
			set { _versionCompatibility = value; }
		}

		public bool UseNewestStorageVersion
		{
			get { return _bNewestStorageVersion; }
			set { _bNewestStorageVersion = value; }
		}
		#endregion

		#region Base
		public override void Load(ITestDataAccess data)
		{
			base.Load(data);
			_bShowStorageFormatWarning = data.ReadBool(CFG_PROJECT_STORAGEFORMAT, false);
			// When the key is missing, the default is the text "UpdateNothing".
			string stStorageVersion = data.ReadString(CFG_PROJECT_VERSIONCOMPATIBILITY, HandlingOfVersionCompatibility.UpdateNothing.ToString());
			// The match is exact and case-sensitive: "updateall", an empty string or any unknown
			// name all fall through to UpdateNothing.
			switch (stStorageVersion)
			{
				case "UpdateNothing":
					_versionCompatibility = HandlingOfVersionCompatibility.UpdateNothing;
					break;
				case "ShowDialog":
					_versionCompatibility = HandlingOfVersionCompatibility.ShowDialog;
					break;
				case "UpdateAll":
					_versionCompatibility = HandlingOfVersionCompatibility.UpdateAll;
					break;
				case "UpdateCompiler":
					_versionCompatibility = HandlingOfVersionCompatibility.UpdateCompiler;
					break;
				case "UpdateLibraries":
					_versionCompatibility = HandlingOfVersionCompatibility.UpdateLibraries;
					break;
				case "UpdateVisualisation":
					_versionCompatibility = HandlingOfVersionCompatibility.UpdateVisualisation;
					break;
				default:
					_versionCompatibility = HandlingOfVersionCompatibility.UpdateNothing;
					break;
			}
			// This flag defaults to true when absent, while the storage-format warning above
			// defaults to false.
			_bNewestStorageVersion = data.ReadBool(CFG_PROJECT_NEWEST_STORAGE_VERSION, true);
		}

		public override void Save(ITestDataAccess data)
		{
			base.Save(data);
			data.UpdateBool(CFG_PROJECT_STORAGEFORMAT, _bShowStorageFormatWarning);
			// ToString writes the member name, which is exactly the text the switch in Load
			// matches, so each value survives a save and load.
			data.UpdateString(CFG_PROJECT_VERSIONCOMPATIBILITY, _versionCompatibility.ToString());
			data.UpdateBool(CFG_PROJECT_NEWEST_STORAGE_VERSION, _bNewestStorageVersion);
		}

		public const string CFG_PROJECT_STORAGEFORMAT = "ProjectStorageFormat";
		public const string CFG_PROJECT_VERSIONCOMPATIBILITY = "ProjectVersionCompatibility";
		public const string CFG_PROJECT_NEWEST_STORAGE_VERSION = "ProjectNewestStorageVersion";

		private bool _bShowStorageFormatWarning;
		private HandlingOfVersionCompatibility _versionCompatibility;
		private bool _bNewestStorageVersion;
		#endregion
	}
}
