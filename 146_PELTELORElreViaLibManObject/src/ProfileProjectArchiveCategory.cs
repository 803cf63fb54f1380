  /*
   * Archives library profile entries for placeholders whose resolved library is loaded in the
   * session. GetArchiveItemIds gathers the ids of library and compiled-library projects, then
   * checks placeholders per device and globally and returns the names whose canonical resolution
   * is among them. Each item id is therefore a placeholder name. Saving exports that single
   * profile entry, and extracting imports it and asks the notify handler on conflicts.
   */
  namespace PELTELOR.ElreVia.LibManObject
{
  using System;
  using System.Collections.Generic;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.ProjectArchive;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Utilities;
  using PELTELOR.ElreVia.DeviceObject;

  /// <summary>
  /// Handling for Project Archive Library Profiles
  /// </summary>
  [TypeGuid("{AC6D1E35-07F7-433f-83E9-CC687D41A74D}")]
  public class ProfileProjectArchiveCategory : IProjectArchiveCategory
  {
    #region IProjectArchiveCategory Members

    public string Name
    {
      get
      {
        return Strings.ProfileProjectArchiveCategoryName;
      }
    }

    public string Description
    {
      get
      {
        return Strings.ProfileProjectArchiveCategoryDescription;
      }
    }

    /// <inheritdoc/>

    public bool SelectByDefault => false;

    public IEnumerable<string> GetArchiveItemIds(int nProjectHandle)
    {
      if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 18, 0))
      {
        return Array.Empty<string>();
      }

      LHashSet<string> loadedLibraries = new LHashSet<string>();

      foreach (var project in APEnvironment.Engine.Projects.Projects)
      {
        // Add all libs
        if (project.HasAttribute(ProjectAttributes.Library) || project.HasAttribute(ProjectAttributes.CompiledLibrary))
        {
          // Ids are lowercased so the later lookup of resolutions ignores case.
          loadedLibraries.Add(project.Id.ToLowerInvariant());
        }
      }

      var result = new LHashSet<string>();

      // Add all placeholders used by devices
      foreach (var id in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
      {
        // Only objects whose stub type is a device object are read, so each device's target
        // settings decide which placeholder names are inspected.
        if (typeof(IDeviceObject).IsAssignableFrom(APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, id).ObjectType))
        {
          var deviceObject = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, id).Object;
          CollectPlaceholders(deviceObject, loadedLibraries, result);
        }
      }

      // Add global placeholders
      CollectPlaceholders(null, loadedLibraries, result);

      return result;
    }

    /// <summary>
    /// Names without a profile entry are skipped, and the sets drop duplicates found across several
    /// devices.
    /// </summary>
    private void CollectPlaceholders(IDeviceObject deviceObject, ISet<string> loadedLibraries, ISet<string> usedPlaceholders)
    {
      var ph = new PlaceholderResolution();
      var deviceSettings = deviceObject != null ? APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentification) : null;
      foreach (var name in ph.GetPlaceholderNames(deviceSettings))
      {
        var placeholder = APEnvironment.ManagedLibraryMgr.LibraryProfileMgr.Resolve(name);
        if (placeholder != null)
        {
          var resolution = placeholder.Resolution;
          string libName;
          AbstractVersion libVersion;
          string libAdditional;
          // A resolution that fails to parse is compared as written.
          if (Common.ParseDisplayName(placeholder.Resolution, out libName, out libVersion, out libAdditional))
          {
            // Use canonical display name, so placholder strings match LibMan entries
            resolution = String.Format("{0}, {1} ({2})", libName, libVersion, libAdditional);
          }
          if (loadedLibraries.Contains(resolution.ToLowerInvariant()))
          {
            usedPlaceholders.Add(name);
          }
        }
      }
    }

    public string GetArchiveItemDisplayName(string stArchiveItemId)
    {
      return stArchiveItemId;
    }

    /// <summary>
    /// The id is the placeholder name, so resolving it gives the one entry to export.
    /// </summary>
    public void SaveArchiveItem(int nProjectHandle, string stArchiveItemId, System.IO.Stream stream)
    {
      var mgr = APEnvironment.ManagedLibraryMgr.LibraryProfileMgr;
      var entry = mgr.Resolve(stArchiveItemId);
      mgr.Export(stream, new ILibraryProfileEntry[] { entry }); 
    }

    /// <summary>
    /// Whenever the import calls back with an existing and a new entry, the prompt decides.
    /// YesToAll overwrites, and NoToAll keeps the existing entry; both still count as success.
    /// Abort or any other answer keeps it and makes the method return false, and the last answer
    /// wins.
    /// </summary>
    public bool ExtractArchiveItem(string stProjectFilePath, string stArchiveItemId, System.IO.Stream stream, IExtractProjectArchiveNotifyHandler notifyHandler)
    {
      bool bResult = true;
      APEnvironment.ManagedLibraryMgr.LibraryProfileMgr.Import(stream, (ILibraryProfileEntry existingEntry, ILibraryProfileEntry newEntry) =>
      {
        switch (notifyHandler.PromptOverwrite(stArchiveItemId, null))
        {
          case PromptOverwriteResult.YesToAll:
            bResult = true;
            return true;
          case PromptOverwriteResult.NoToAll:
            bResult = true;
            return false;
          default:
          case PromptOverwriteResult.Abort:
            bResult = false;
            return false;
        }
      });
      return bResult;
    }

    public void FinishArchiveItems(string stProjectFilePath, string[] stArchiveItemIds)
    {
    }

    #endregion

  }
}
