using System;
using System.Text;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LibManEditor;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TestDriverLibraries
{
  /// <summary>
  /// Common helpers for the libraries test driver.
  /// </summary>
  internal static class Utilities
  {
    /// <summary>
    /// Brace characters, e.g. for trimming a Guid string.
    /// </summary>
    internal static readonly System.Char[] BRACKETS = new System.Char[] { '{', '}' };

    /// <summary>
    /// Returns the singleton instance of the <see cref="IManagedLibraryManager" /> component.
    /// </summary>
    /// <exception cref="InvalidOperationException">
    ///   Exception if the IManagedLibraryManager component is not installed.
    /// </exception>
    internal static PELTELOR.ElreVia.LibManObject.IManagedLibraryManager ManagedLibraryMgr
    {
      // The instance is cached only once it exists, so a missing component is looked up again on
      // each access and throws every time.
      get
      {
        if (s_managedLibraryMgr == null)
        { s_managedLibraryMgr = ComponentManager.Singleton.TryCreateInstance<PELTELOR.ElreVia.LibManObject.IManagedLibraryManager>(Guids.ManagedLibraryManager); }

        if (s_managedLibraryMgr == null)
        { throw new System.InvalidOperationException(Strings.Error_NoManagedLibraryManagerInstalled); }

        return s_managedLibraryMgr;
      }
    }

    /// <summary>
    /// Returns the singleton instance of the <see cref="ILibraryUIServices" /> component.
    /// </summary>
    /// <exception cref="InvalidOperationException">
    ///   Exception if the <see cref="ILibraryUIServices" /> component is not installed.
    /// </exception>
    internal static PELTELOR.ElreVia.LibManEditor.ILibraryUIServices LibraryUIServices
    {
      get
      {
        // Created through the instance factory with a null argument; it is cached like the library
        // manager.
        if (s_libraryUIServices == null)
        { s_libraryUIServices = ComponentManager.Singleton.InstanceFactory.TryCreateInstance<ILibraryUIServices>(Guids.LibraryUIServices, null); }

        if (s_libraryUIServices == null)
        { throw new System.InvalidOperationException(Strings.Error_NoLibraryUIServicesInstalled); }

        return s_libraryUIServices;
      }
    }

    private static IManagedLibraryManager s_managedLibraryMgr = null;
    private static ILibraryUIServices s_libraryUIServices = null;

    /// <summary>
    /// Get the library manager object inside the project
    /// </summary>
    /// <param name="path"> the library manager path in the project </param>
    /// <param name="toModify"> should the library manager be returned writable? </param>
    /// <returns> the library manager or null </returns>
    internal static PELTELOR.ElreVia.LibManObject.ILibManObject GetLibManObject(int projectHandle, string path, bool toModify = false)
    {
      // Linear scan of all project objects; the first library manager object whose dotted full
      // name equals path exactly wins.
      Guid[] objects = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetAllObjects(projectHandle);
      if (objects != null)
      {
        foreach (Guid guidObject in objects)
        {
          IMetaObjectStub metaObjStub = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, guidObject);
          if (typeof(PELTELOR.ElreVia.LibManObject.ILibManObject).IsAssignableFrom(metaObjStub.ObjectType))
          {
            string stDottedName = PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetDottedFullName(projectHandle, guidObject);
            // The comparison is ordinal and case-sensitive; a null path throws here once a library
            // manager object is found.
            if (path.Equals(stDottedName))
            {
              // The writable form is requested only when the caller asks for it.
              if (toModify)
              { return PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToModify(projectHandle, guidObject).Object as PELTELOR.ElreVia.LibManObject.ILibManObject; }
              return PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, guidObject).Object as PELTELOR.ElreVia.LibManObject.ILibManObject;
            }
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Create a displayname from stCompany, stLibrary and stVersion.
    /// </summary>
    internal static string CreateDisplayName(string stCompany, string stLibraryName, string stVersion)
    {
      StringBuilder sb = new StringBuilder();
      sb.Append(stLibraryName)
        .Append(", ").Append(stVersion)
        .Append(" (").Append(stCompany).Append(")");
      return sb.ToString();
    }

    #region ParseDisplayName

    /// <summary>
    /// Parse a library item e.g. from the library repository. The item should represent a library.
    /// </summary>
    /// <param name="candidate"> </param>
    /// <param name="stCandidateCompany"> </param>
    /// <param name="stCandidateName"> </param>
    /// <param name="stVersionOrPattern"> The version of the library. It also may be a wildcard like 2.*. </param>
    internal static void ParseDisplayName(ILibManItem candidate, out string stCandidateCompany, out string stCandidateName, out string stVersionOrPattern)
    {
      ParseDisplayName(candidate.Name, out stCandidateCompany, out stCandidateName, out stVersionOrPattern);
    }
    /// <summary>
    /// Parse the name of a library item e.g. from the library repository. The item should represent a library.
    /// </summary>
    /// <param name="stDisplayName"> </param>
    /// <param name="stCandidateCompany"> </param>
    /// <param name="stCandidateName"> </param>
    /// <param name="stVersionOrWildCard"> The version of the library. It also may be a wildcard like 2.*. </param>
    internal static void ParseDisplayName(string stDisplayName, out string stCandidateCompany, out string stCandidateName, out string stVersionOrWildCard)
    {
      // The greedy first group takes the last ", " before the version; for "A, B, 1.0 (C)" the
      // name is "A, B" and the version is "1.0".
      Match m = DISPLAY_NAME_RE.Match(stDisplayName);
      if (!m.Success)
      { throw new System.FormatException(string.Format(Strings.Error_InvalidLibraryDisplayName0, stDisplayName)); }
      stCandidateName = m.Groups[1].Value.Trim();
      stVersionOrWildCard = m.Groups[2].Value.Trim();
      // All three parts are trimmed; text that does not match throws a FormatException that
      // contains the display name.
      stCandidateCompany = m.Groups[3].Value.Trim();
    }

    #endregion
    /// <summary>
    /// Unanchored: text around a match is ignored, and the company ends at the last ')' in the
    /// text.
    /// </summary>
    private static readonly Regex DISPLAY_NAME_RE = new Regex(@"(.+), (.+) \((.+)\)", RegexOptions.Compiled | RegexOptions.CultureInvariant);
  }
}
