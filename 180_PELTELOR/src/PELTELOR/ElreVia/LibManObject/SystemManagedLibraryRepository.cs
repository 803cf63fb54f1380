/*
 * The fixed repository named "System", which cannot be renamed, moved or edited; each setter
 * throws InvalidOperationException. Its root folder is resolved on the first read and then cached.
 */
using System;
using System.IO;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IniFiles;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Represents a system managed library repository.
	/// </summary>
	[TypeGuid("{4CD6EEFA-27A3-4e3a-876B-0CA6806ED65D}")]
	[StorageVersion("3.3.0.0")]
	public partial class SystemManagedLibraryRepository : AbstractFileBasedManagedLibraryRepository
	{
		#region Public Methods
		/// <summary>
		/// Default constructor.
		/// </summary>
		public SystemManagedLibraryRepository()
		{
		}

		#endregion

		#region Public Properties
		/// <summary>
		/// Gets or sets the root folder of this repository (in the file system).
		/// </summary>
		public override string RootFolder
		{
			// Resolution order: the "Managed Libraries" entry of Settings/RepositoryLocations.ini
			// under the component root, taken from the section named after the current profile, or
			// from "Default" only when that section is absent. If nothing is found, the "Managed
			// Libraries" folder under the component root is used, and an OEM customization value
			// overrides both. For example, a profile section without the entry yields the built-in
			// folder, not the Default value. Errors while reading the ini are swallowed. The
			// result is cached, so later edits to the ini are not seen.
			get
			{
				if (_stRootFolder == null)
				{
					try
					{
						string stCofigFile = Path.Combine(Path.Combine(ComponentManager.Singleton.RootFolder, "Settings"), "RepositoryLocations.ini");
						if (File.Exists(stCofigFile) == true)
						{
							IniFile iniFile = new IniFile();
							iniFile.Load(stCofigFile);

							IniSection iniSection = iniFile.ReadSection(APEnvironment.ProfileName);
							if (iniSection == null)
								iniSection = iniFile.ReadSection("Default");

							if (iniSection != null)
							{
								IniSectionEntry iniSectionEntry = iniSection.GetSectionEntry("Managed Libraries");
								if (iniSectionEntry != null)
									_stRootFolder = iniSectionEntry.GetValue();
							}
						}
					}
					catch
					{
					}

					if (_stRootFolder == null)
						_stRootFolder = Path.Combine(ComponentManager.Singleton.RootFolder, "Managed Libraries");

					if (APEnvironment.Engine.OEMCustomization.HasValue("SystemManagedLibraryRepository", "RootFolder"))
						_stRootFolder = APEnvironment.Engine.OEMCustomization.GetStringValue("SystemManagedLibraryRepository", "RootFolder");
				}

				return _stRootFolder;
			}

			set
			{
				throw new InvalidOperationException("This repository's root folder is not editable.");
			}
		}

		/// <summary>
		/// Gets or sets the repository's name.
		/// </summary>
		public override string Name
		{
			get
			{
				return "System";
			}

			set
			{
				throw new InvalidOperationException("This repository is not editable.");
			}
		}

		/// <summary>
		/// Gets a value indicating whether the repository is editable.
		/// </summary>
		public override bool Editable
		{
			get
			{
				return false;
			}
		}
		#endregion

		#region Private Fields
		private string _stRootFolder;
		#endregion
	}
}
