using System;
using System.IO;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.ProjectArchive;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Provides the project archive category that archives library resolutions 
	/// (=alias/resolution pairs that are configured to be loaded at startup time).
	/// </summary>
	[TypeGuid("{AC6D1E35-07F7-433f-83E9-CC687D41A74D}")]
	public class ProfileProjectArchiveCategory : IProjectArchiveCategory
	{
		/// <summary>The name of the category</summary>
		public string Name { get { return Strings.ProfileProjectArchiveCategoryName; } }

		/// <summary>The description of the category</summary>
		public string Description { get { return Strings.ProfileProjectArchiveCategoryDescription; } }

		/// <summary>Specifies whether all archive items of this category should be selected by default in the dialog to save project archives.</summary>
		public bool SelectByDefault { get { return true; } }

		/// <summary>
		/// Returns identiefier of items to be archived.
		/// </summary>
		public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
		{
			// Get all libraries in this project
			ISet<string> loadedLibraries = new LHashSet<string>();
			foreach ( IProject project in APEnvironment.Engine.Projects.Projects )
			{
				if ( project.HasAttribute(ProjectAttributes.Library) || project.HasAttribute(ProjectAttributes.CompiledLibrary) )
				{
					// Project ids are stored in lower case so they can be matched against profile
					// resolutions without regard to case.
					loadedLibraries.Add(project.Id.ToLowerInvariant());
				}
			}

			// Get all placeholders that are used in this project
			ISet<string> usedPlaceholders = new LHashSet<string>();

			PlaceholderResolution libManager = new PlaceholderResolution();
			foreach ( Guid objId in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle) )
			{
				// Only device objects supply target settings, and each device may report different
				// placeholder names.
				if ( typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objId).ObjectType) )
				{
					var info = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objId);

					var deviceObject = ((PELTELOR.ElreVia.DeviceObject.IDeviceObject) info.Object);
					CollectPlaceholders(deviceObject, loadedLibraries, usedPlaceholders);
				}
			}
			// A null device means null target settings, which collects the placeholders that do
			// not depend on a device.
			CollectPlaceholders(null, loadedLibraries, usedPlaceholders);

			// Duplicates found through several devices appear only once, because the result is a
			// set.
			return usedPlaceholders;
		}

		/// <summary>
		/// Collects all placeholders that are resolved in the profile to a loaded library for the given device.
		/// </summary>
		private void CollectPlaceholders(PELTELOR.ElreVia.DeviceObject.IDeviceObject deviceObject, ISet<string> loadedLibraries, ISet<string> usedPlaceholders)
		{
			PlaceholderResolution libManager = new PlaceholderResolution();

			ITargetSettings tarset = (deviceObject != null) ? APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification) : null;
			string[] placeholderNames = libManager.GetPlaceholderNames(tarset);
			foreach (string placeholderName in placeholderNames)
			{
				// Placeholders with no entry in the current library profile are skipped.
				ILibraryProfileEntry entry = APEnvironment.ManagedLibraryMgr.LibraryProfileMgr.Resolve(placeholderName);
				if (entry != null)
				{
					string resolution = entry.Resolution;

					// Translate library name to library display name for luckily all libraries have it in their title.
					string libName, stCompiled;
					AbstractVersion libVersion;
					// The resolution is rebuilt as "name, version (company)" so it has the same
					// form as a library project id. A resolution that cannot be parsed is compared
					// as it stands.
					if ( Common.ParseDisplayName(entry.Resolution, out libName, out libVersion, out stCompiled) )
						resolution = string.Format("{0}, {1} ({2})", libName, libVersion, stCompiled);

					if ( loadedLibraries.Contains(resolution.ToLowerInvariant()) )
					{
						// Library has been used in this project. Here is the placeholder we need.
						usedPlaceholders.Add(placeholderName);
					}
				}
			}
		}

		/// <summary>
		/// Translates a project archive item id to a display name for the user interface.
		/// </summary>
		public string GetArchiveItemDisplayName(string stArchiveItemId)
		{
			return stArchiveItemId;
		}

		/// <summary>
		/// Saves an archive item to the specified stream.
		/// </summary>
		/// <param name="nProjectHandle">The handle of the project to which this category belongs.</param>
		/// <param name="stArchiveItemId">The identifier of the archive item to be saved as returned from GetArchiveItems.</param>
		/// <param name="stream">The stream to which to save the archive item.</param>
		public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, Stream stream)
		{
			ILibraryProfileManager libManagerProfile = APEnvironment.ManagedLibraryMgr.LibraryProfileMgr;
			ILibraryProfileEntry entry = libManagerProfile.Resolve(stArchiveItemId);
			// Each archive item holds exactly one profile entry, exported on its own.
			libManagerProfile.Export(stream, new ILibraryProfileEntry[] { entry });
		}

		/// <summary>
		/// Extracts an archive item from the specified stream.
		/// </summary>
		/// <param name="stProjectFilePath">The path to the project in which the archive item will be extracted.</param>
		/// <param name="stArchiveItemId">The identifier of the archive item to be extracted as defined in the header section of the .prj file.</param>
		/// <param name="stream">The stream from which to extract the archive item.</param>
		/// <param name="notifyHandler">A notify handler that can be used to notify the caller.</param>
		/// <returns>True if operation succeeded.</returns>
		public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
		{
			// Import library profile
			bool bResult = true;
			// The callback runs only when an imported entry conflicts with an existing one. If
			// there is no conflict, the result stays true.
			APEnvironment.ManagedLibraryMgr.LibraryProfileMgr.Import(stream, delegate(ILibraryProfileEntry existingEntry, ILibraryProfileEntry newEntry)
			{
				// The notify handler is used here without a null check, so it must be supplied
				// whenever a conflict can occur.
				PromptOverwriteResult eResult = notifyHandler.PromptOverwrite(stArchiveItemId, null);							
				switch ( eResult )
				{
					case PromptOverwriteResult.Yes:
						bResult = true;
						return true;
					case PromptOverwriteResult.No:
						bResult = true;
						return false;
					// Cancel, or an unknown answer, keeps the existing entry and returns false,
					// which aborts the extraction.
					case PromptOverwriteResult.Cancel:
					default:
						bResult = false;
						return false;
				}
			});
			return bResult;
		}

		/// <summary>
		/// Finishes the operation started in ExtractArchiveItem. 
		/// </summary>
		public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
		{
		}
	}
}
