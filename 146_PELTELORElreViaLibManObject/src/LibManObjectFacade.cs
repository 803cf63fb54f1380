/*
 * Decides which required libraries a library manager object still lacks, loads them through the
 * library loader, unloads them again and reports placeholder resolutions older than required.
 * EnsureLibrariesLoaded and AddLibrary both run DetermineLibrariesToAdd, which compares each
 * required library with the manager's items by placeholder name, display name, or title and
 * company. They then hand what remains to AddLibrariesToLibMan. Versions come from parsed display
 * names turned into System.Version. Matching sets the shared Pinned flag on required libraries,
 * and RemoveLibrary leaves pinned ones loaded, so whether a removal unloads anything depends on an
 * earlier determine or collect pass.
 */
namespace PELTELOR.ElreVia.LibManObject
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Objects;

  internal class LibManObjectFacade : ILibManObjectFacade
  {
    /// <summary>
    /// System.Version throws for negative components, so any negative part is clamped to 0; for
    /// example the parts 3, 5, -1, 2 become 3.5.0.2.
    /// </summary>
    private int GetVersionPart(int iPart)
    {
      if (0 > iPart)
      {
        return 0;
      }

      return iPart;
    }

    /// <summary>
    /// Only an ExactVersion yields real numbers; any other version kind gives new System.Version(),
    /// i.e. 0.0, which compares as older than every four-part version.
    /// </summary>
    private System.Version GetVersion(string stDisplayName, out string stTitle, out string stCompany)
    {
      AbstractVersion version;
      Common.ParseDisplayName(stDisplayName, out stTitle, out version, out stCompany);
      
      ExactVersion exactVersion = version as ExactVersion;
      if (null != exactVersion)
      {
        return new System.Version(GetVersionPart(exactVersion.Major), GetVersionPart(exactVersion.Minor),
            GetVersionPart(exactVersion.Build), GetVersionPart(exactVersion.Revision));
      }
      return new System.Version();
    }

    private bool IsEqualOrNewerVersion(string stDisplayNameLibManItem, string stDisplayNameRequired, out System.Version versionLibManItem, out System.Version versionRequired) 
    {
      string stTitle;
      string stCompany;
      versionLibManItem = GetVersion(stDisplayNameLibManItem, out stTitle, out stCompany);
      versionRequired = GetVersion(stDisplayNameRequired, out stTitle, out stCompany);

      if (null == versionLibManItem || null == versionRequired)
      {
        return false;
      }
      return versionRequired <= versionLibManItem;
    }

    /// <summary>
    /// Same library means equal title and company under ordinal, case-sensitive comparison,
    /// regardless of version; both versions are handed back so the caller can compare them.
    /// </summary>
    private bool IsSameLibrary(ILibManItem lmi, IRequiredPlaceholderLibrary requiredPlaceholderLibrary, out string stTitleLibManItem, out System.Version versionLibManItem, out System.Version versionRequired)
    {
      string stCompanyLibManItem;
      versionLibManItem = GetVersion(lmi.Name, out stTitleLibManItem, out stCompanyLibManItem);

      string stTitleRequired;
      string stCompanyRequired;
      versionRequired = GetVersion(requiredPlaceholderLibrary.DefaultResolution, out stTitleRequired, out stCompanyRequired);

      if (null == versionLibManItem || null == versionRequired || stTitleLibManItem == null || stCompanyLibManItem == null)
      {
        return false;
      }
      return stTitleLibManItem.Equals(stTitleRequired) && stCompanyLibManItem.Equals(stCompanyRequired);
    }

    /// <summary>
    /// A match needs a placeholder item and a required placeholder library with the same
    /// placeholder name. On a match the requirement is pinned whatever the version. A record is
    /// returned only when the item's effective resolution has a display name older than the default
    /// resolution; otherwise the result is null.
    /// </summary>
    private ITooOldPlaceholderResolution CheckTooOldPlaceholderResolution(RequiredLibrary requiredLib, ILibManItem lmi, ILibManObject libManObject, out bool bMatchesPlaceholder)
    {
      ITooOldPlaceholderResolution tooOldPlaceholderResolution = null;
      IPlaceholderLibManItem placeholderLmi = lmi as IPlaceholderLibManItem;
      RequiredPlaceholderLibrary requiredPlaceholderLibrary = requiredLib as RequiredPlaceholderLibrary;

      bMatchesPlaceholder = (placeholderLmi != null) && (requiredPlaceholderLibrary != null) && (requiredPlaceholderLibrary.Placeholder == placeholderLmi.PlaceholderName);
      if (bMatchesPlaceholder)
      {
        if (!string.IsNullOrEmpty(placeholderLmi.EffectiveResolution?.DisplayName))
        {
          System.Version versionLibManItem;
          System.Version versionRequired;
          if (!IsEqualOrNewerVersion(placeholderLmi.EffectiveResolution?.DisplayName, requiredPlaceholderLibrary.DefaultResolution, out versionLibManItem, out versionRequired))
          {
            tooOldPlaceholderResolution = new TooOldPlaceholderResolution(placeholderLmi.PlaceholderName, versionLibManItem, versionRequired, lmi, ((IObject)libManObject).MetaObject.ObjectGuid);
          }
        }
        requiredLib.Pinned = true;
      }

      return tooOldPlaceholderResolution;
    }
    private IEnumerable<RequiredLibrary> DetermineLibrariesToAdd(IEnumerable<RequiredLibrary> requiredLibraries, ILibManObject libManObject)
    {
      List<RequiredLibrary> libsToAdd = new List<RequiredLibrary>();
      foreach (RequiredLibrary requiredLib in requiredLibraries)
      {
        bool bMatches = false;
        // The scan ends at the first satisfying item, so later items cannot change the outcome.
        for (int i = 0, n = libManObject.Count; !bMatches && i < n; ++i)
        {
          ILibManItem lmi = libManObject[i];
          IPlaceholderLibManItem placeholderLmi = lmi as IPlaceholderLibManItem;
          RequiredPlaceholderLibrary requiredPlaceholderLibrary = requiredLib as RequiredPlaceholderLibrary;
          RequiredInterfaceLibrary requiredInterfaceLibrary = requiredLib as RequiredInterfaceLibrary;

          if ((placeholderLmi != null) && (requiredPlaceholderLibrary != null) && (requiredPlaceholderLibrary.Placeholder == placeholderLmi.PlaceholderName))
          {

            // A placeholder (!) library is required - check, if an equal or newer version is in use, if so, no action (load) is necessary, if not, add the entry
            if (!string.IsNullOrEmpty(placeholderLmi.EffectiveResolution?.DisplayName))
            {
              System.Version versionLibManItem;
              System.Version versionRequired;
              bMatches = IsEqualOrNewerVersion(placeholderLmi.EffectiveResolution?.DisplayName, requiredPlaceholderLibrary.DefaultResolution, out versionLibManItem, out versionRequired);
                
            }
            requiredLib.Pinned = true;
          }
          else if ((requiredInterfaceLibrary != null) && requiredInterfaceLibrary.DisplayName == lmi.Name)
          {

            // A required (system) library is required - plain name equity means, that the library was already loaded. From LibMan user can insert new libraries from disk, the internal name is ok, the library must be equal, this does not relate to the version which is also a global attribute
            bMatches = true;
            requiredLib.Pinned = true;
          }
          else
          {
            string stTitle;
            System.Version versionLibManItem;
            System.Version versionRequired;
            if ((null != requiredPlaceholderLibrary) && IsSameLibrary(lmi, requiredPlaceholderLibrary, out stTitle, out versionLibManItem, out versionRequired))
            {
              // same library but different versions, which one is newer ??
              if (versionLibManItem < versionRequired)
              {
                APEnvironment.MessageService.Information(string.Format(Strings.VersionTooOld_Error, stTitle, versionLibManItem, versionRequired), "VersionTooOld_Error");
              }
            }
          }
        }
       
        if (!bMatches)
        {
          libsToAdd.Add(requiredLib);
        }
      }
      return libsToAdd;
    }


    /// <summary>
    /// Starts from the manager object's own guid and asks for the owning application object in the
    /// same project; Guid.Empty is returned when none is found and is then used as the application
    /// guid.
    /// </summary>
    private Guid DetermineApplicationObject(ILibManObject libManObject)
    {
      Guid gdApplication = ((IObject)libManObject).MetaObject.ObjectGuid;

      // gdLibManObject may be a global library manager or a library manager object beneath a device - 
      // in both cases we need the guid of the application object above:
      IMetaObjectStub appStub = APEnvironment.CreateObjectMgrUtilities().FindOwningObject(
          ((IObject)libManObject).MetaObject.ProjectHandle,
          gdApplication,
          typeof(PELTELOR.ElreVia.ApplicationObject.IApplicationObject));
      if (appStub != null)
      {
        return appStub.ObjectGuid;
      }
      return Guid.Empty;
    }

    /// <summary>
    /// Defined means the loader resolves the placeholder for the application with the default
    /// resolver type to a non-null name; the resolution text and the proposed flag are discarded.
    /// </summary>
    private bool IsPlaceholderDefined(string stPlaceholder, int iProjectHandle, Guid gdApplication)
    {
      string stPlaceholderResolution;
      bool bProposed;
      string stRet = APEnvironment.LibraryLoader.ResolvePlaceholderLibrary(iProjectHandle, gdApplication, stPlaceholder, null, false, APEnvironment.LibraryLoader.DefaultPlaceholderResolverTypeGuid, out stPlaceholderResolution, out bProposed);
      return stRet != null;
    }

    private void AddLibrariesToLibMan(IEnumerable<RequiredLibrary> requiredLibrariesToAdd, ILibManObject libManObject)
    {
      if (!requiredLibrariesToAdd.Any())
      {
        return;
      }

      Guid gdApplication = DetermineApplicationObject(libManObject);
      int projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;

      foreach (var requiredLib in requiredLibrariesToAdd)
      {
        // Each load combines CalledFromRequiredLibraryProvider with flags built from the library's
        // LinkAll setting.
        ELoadLibraryParameters loadLibParameters = ELoadLibraryParameters.CalledFromRequiredLibraryProvider | LibraryLoader.CreateELoadLibraryParameters(true, requiredLib.LinkAll);
        var placeholderLib = requiredLib as RequiredPlaceholderLibrary;

        // Required libraries that are neither placeholder nor interface libraries fail both casts
        // and are not loaded.
        if (placeholderLib == null)
        {
          var requiredLibrary = requiredLib as RequiredInterfaceLibrary;
          if (requiredLibrary != null)
          {
            APEnvironment.LibraryLoader.LoadLibraryInternal(requiredLibrary.DisplayName, projectHandle, gdApplication, loadLibParameters);
          }
        }
        else
        {
          APEnvironment.LibraryLoader.LoadPlaceholderLibraryInternal(placeholderLib.Placeholder, placeholderLib.DefaultResolution, projectHandle, gdApplication, Guid.Empty, loadLibParameters);

          // After loading with the default resolution, a placeholder that still does not resolve
          // under an installed parent device gets its default resolution proposed as an unbound
          // resolution.
          if (LibraryLoader.IsDeviceInstalled(Common.GetParentDeviceObject(projectHandle, gdApplication)) &&
            !IsPlaceholderDefined(placeholderLib.Placeholder, projectHandle, gdApplication))
          {
            APEnvironment.LibraryLoader.ProposeUnboundPlaceholderResolution(projectHandle, gdApplication, placeholderLib.Placeholder, placeholderLib.DefaultResolution);
          }

        }
      }
    }

    public void EnsureLibrariesLoaded(IEnumerable<RequiredLibrary> requiredLibraries, ILibManObject libManObject)
    {
      IEnumerable<RequiredLibrary> libsToAdd = DetermineLibrariesToAdd(requiredLibraries, libManObject);
      AddLibrariesToLibMan(libsToAdd, libManObject);
    }

    /// <summary>
    /// The direct cast throws InvalidCastException for an IRequiredLibrary that is not a
    /// RequiredLibrary.
    /// </summary>
    public void AddLibrary(IRequiredLibrary requiredLibrary, ILibManObject libManObject)
    {
      RequiredLibrary requiredLib = (RequiredLibrary)requiredLibrary;
      var libsToAdd =  DetermineLibrariesToAdd(new RequiredLibrary[] { requiredLib }, libManObject);
      AddLibrariesToLibMan(libsToAdd, libManObject);
    }

    /// <summary>
    /// Foreign implementations and pinned libraries are left alone; others are unloaded by
    /// placeholder or display name in the manager object's project, under its owning application.
    /// </summary>
    public void RemoveLibrary(IRequiredLibrary requiredLibrary, ILibManObject libManObject)
    {
      var requiredLib = requiredLibrary as RequiredLibrary;
      if (requiredLib == null || requiredLib.Pinned)
      {
        return;
      }
      Guid gdApplication = DetermineApplicationObject(libManObject); 

      RequiredPlaceholderLibrary phlr = requiredLibrary as RequiredPlaceholderLibrary;
      if (phlr == null)
      {
        var requiredLbr = requiredLibrary as RequiredInterfaceLibrary;
        if (requiredLbr != null)
        {
          APEnvironment.LibraryLoader.UnloadSystemLibrary(requiredLbr.DisplayName, ((IObject)libManObject).MetaObject.ProjectHandle, gdApplication);
        }
      }
      else
      {
        APEnvironment.LibraryLoader.UnloadSystemPlaceholderLibrary(phlr.Placeholder, ((IObject)libManObject).MetaObject.ProjectHandle, gdApplication, Guid.Empty);
      }
    }

    /// <summary>
    /// At most one record per required library: the scan stops at the first item with a matching
    /// placeholder name, whether or not it is too old, and pins that requirement.
    /// </summary>
    public IEnumerable<ITooOldPlaceholderResolution> CollectTooOldPlaceholderResolutions(IEnumerable<RequiredLibrary> requiredLibraries, ILibManObject libManObject)
    {
      List<ITooOldPlaceholderResolution> tooOldPlaceholderResolutions = new List<ITooOldPlaceholderResolution>();
      foreach (RequiredLibrary requiredLib in requiredLibraries)
      {
        bool bMatchesPlaceholder = false;
        for (int i = 0, n = libManObject.Count; !bMatchesPlaceholder && i < n; ++i)
        {
          var tooOldPlaceholderResolution = CheckTooOldPlaceholderResolution(requiredLib, libManObject[i], libManObject, out bMatchesPlaceholder);

          if (tooOldPlaceholderResolution != null)
          {
            tooOldPlaceholderResolutions.Add(tooOldPlaceholderResolution);
          }
        }
      }
      return tooOldPlaceholderResolutions;
    }
  }
}
