/*
 * Resolves a library placeholder name by asking each registered library mapping provider in turn.
 * The first non-null mapping wins, and without one the placeholder name itself is returned. Every
 * public overload funnels into ResolvePlaceholderInternal. The fullest overload also looks the
 * result up in the managed library manager to report its default namespace.
 */
namespace PELTELOR.ElreVia.LibManObject
{
   #region Using directives
   using PELTELOR.ElreVia.Core;
   using PELTELOR.ElreVia.Core.Components;
   using PELTELOR.ElreVia.Core.LanguageModel;
   #endregion

   [TypeGuid("{25D4E584-14FF-45e0-9487-5AAA1FE2A598}")]
   public class MappingResolution : ILibraryPlaceholderResolutionEx3, ILibraryPlaceholderResolutionEx2, ILibraryPlaceholderResolutionEx
   {
      #region ILibraryPlaceholderResolutionEx2 Members

      /// <summary>
      /// Discards the resolution info and returns only the resolved name.
      /// </summary>
      public string ResolvePlaceholder(System.Guid applicationObjectGuid, string stPlaceholderName, string stDefaultLibrary)
      {
          string stResolutionInfo;
          return ResolvePlaceholderInternal(applicationObjectGuid, stPlaceholderName, stDefaultLibrary, out stResolutionInfo);
      }

      public string ResolvePlaceholder(System.Guid applicationObjectGuid, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
      {
         string stResolutionInfo;
         return ResolvePlaceholder(applicationObjectGuid, stPlaceholderName, stDefaultLibrary, out stDefaultNamespace, out stResolutionInfo);
      }

      /// <summary>
      /// If the resolved name matches no library known to the manager, the default namespace is
      /// null rather than empty; the repository returned by FindLibrary is not used.
      /// </summary>
      public string ResolvePlaceholder(System.Guid applicationObjectGuid, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace, out string stResolutionInfo)
      {
          string result = ResolvePlaceholderInternal(applicationObjectGuid, stPlaceholderName, stDefaultLibrary, out stResolutionInfo);
          IManagedLibraryRepository ignore;
          IManagedLibrary lib = ManagedLibraryManager.Singleton.FindLibrary(result, out ignore);
          stDefaultNamespace = lib != null ? Common.GetDefaultNamespace(lib) : null;
          return result;
      }
      #endregion

      /// <summary>
      /// Provider order decides the result. For example, if the first provider returns null and the
      /// second maps the placeholder to some library, that library is returned with the
      /// library-mapping resolution info, and later providers are not asked.
      /// </summary>
      public string ResolvePlaceholderInternal(System.Guid applicationObjectGuid, string stPlaceholderName, string stDefaultLibrary, out string stResolutionInfo)
      {
          stResolutionInfo = null;
         string stResolved = null;
         foreach (ILibraryMappingProvider mappingProvider in APEnvironment.LibraryMappingProviders)
         {
            stResolved = mappingProvider.GetMapping(applicationObjectGuid, stPlaceholderName);
            if (stResolved != null)
            {
                stResolutionInfo = Strings.ResolutionInfoLibraryMapping;
               break;
            }
         }
         // With no mapping, the placeholder name is returned unchanged and stResolutionInfo stays
         // null.
         if (stResolved == null)
         {
            stResolved = stPlaceholderName;
         }
         return stResolved;
      }

      /// <summary>
      /// Reads the GUID from this class's TypeGuid attribute by reflection on each access.
      /// </summary>
      public static System.Guid TypeGuid
      {
         get
         {
            object[] attr = typeof(MappingResolution).GetCustomAttributes(typeof(TypeGuidAttribute), false);
            return ((TypeGuidAttribute)attr[0]).Guid;
         }
      }
   }
}
