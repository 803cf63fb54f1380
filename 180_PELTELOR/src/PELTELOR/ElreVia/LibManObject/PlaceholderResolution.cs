/*
 * Resolves a library placeholder name to a library name through a chain of sources, each consulted
 * only while the earlier ones produced nothing. The longest overload tries an LMO redirection
 * under the application, the application's parent device object, the target settings key
 * library-management\placeholder-libraries\<name>, second-level resolvers, the library profile and
 * finally the default library. At the end of the chain, a result the managed library manager finds
 * is returned as its display name with its default namespace; otherwise the raw string is
 * returned. A nested cache holds the primary project's LMO GUIDs and drops them when its structure
 * changes or the primary project switches.
 */
namespace PELTELOR.ElreVia.LibManObject
{
   #region Using directives

   using System;
   using System.Collections;
   using System.Collections.Generic;

   using PELTELOR.ElreVia.Core;
   using PELTELOR.ElreVia.Core.Components;
   using PELTELOR.ElreVia.Core.LanguageModel;
   using PELTELOR.ElreVia.Core.Objects;
   using PELTELOR.ElreVia.Core.TargetSettings;
   using PELTELOR.ElreVia.Utilities;
   using System.Linq;
   using PELTELOR.ElreVia.DeviceObject;

   #endregion

   [TypeGuid("{b303f5ce-75ff-4668-a777-7da8debb449c}")]
   public class PlaceholderResolution : ILibraryPlaceholderResolution3, ILibraryPlaceholderResolution2, ILibraryPlaceholderResolution
   {
      /// <summary>
      /// Created on the first second-level lookup and then reused by this instance.
      /// </summary>
      private IEnumerable<ISecondLevelPlaceholderResolution> _2ndLevelResolvers;
      /// <summary>
      /// Shared by all instances and created when the class is initialized, which is when it first
      /// subscribes to primary project events.
      /// </summary>
      private static LibManObjectCache s_lmoCache = new LibManObjectCache();

      #region ILibraryPlaceholderResolution2 Members

      /// <summary>
      /// Shorter chain without redirection or device lookup: target settings, second-level
      /// resolvers, library profile, then the default library or null depending on compiler
      /// version. stDefaultNamespace starts empty and is replaced only by a second-level resolver
      /// or a found library.
      /// </summary>
      public string ResolvePlaceholder(ITargetSettings tarset, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
      {
         stDefaultNamespace = string.Empty;

         string stTarsetKey = string.Format(@"library-management\placeholder-libraries\{0}", stPlaceholderName);

         string stResolved = null;
         if (tarset != null)
         {
            stResolved = tarset.GetStringValue(stTarsetKey, null);
         }

         string stExternResolved;
         // Second-level resolvers are asked only when the target settings give no non-empty value.
         // A non-null answer is returned as is, with its namespace, and no library lookup is done.
         if (stResolved == null || stResolved == string.Empty)
         {
            string stExternDefaultNamespace;
            stExternResolved = Do2ndLevelLibResolution(tarset, stPlaceholderName, stDefaultLibrary, out stExternDefaultNamespace);
            if (stExternResolved != null)
            {
               stDefaultNamespace = stExternDefaultNamespace;
               return stExternResolved;
            }
         }

         if (string.IsNullOrEmpty(stResolved)
            && (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0))
            && (((IManagedLibraryManager5)APEnvironment.ManagedLibraryMgr).LibraryProfileMgr != null))
         {
            ILibraryProfileEntry profileEntry =
               ((IManagedLibraryManager5)APEnvironment.ManagedLibraryMgr).LibraryProfileMgr.Resolve(stPlaceholderName);
            if (profileEntry != null)
            {
               stResolved = profileEntry.Resolution;
            }
         }

         if (tarset == null && string.IsNullOrEmpty(stResolved))
         {
            stResolved = stDefaultLibrary;
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) &&
                ((IManagedLibraryManager5)APEnvironment.ManagedLibraryMgr).LibraryProfileMgr is ILibraryProfileManager3)
            {
               ILibraryProfileEntry profileEntry =
                  ((ILibraryProfileManager3)((IManagedLibraryManager5)APEnvironment.ManagedLibraryMgr).LibraryProfileMgr).Resolve(stPlaceholderName, true);
               if (profileEntry != null)
               {
                  stResolved = profileEntry.Resolution;
               }
            }
            return stResolved;
         }

         if (string.IsNullOrEmpty(stResolved))
         {
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0))
            {
               stResolved = null;
            }
            else
            {
               return stDefaultLibrary;
            }
         }

         IManagedLibraryRepository rep;
         IManagedLibrary lib = null;
         if (stResolved != null)
         {
            lib = ManagedLibraryManager.Singleton.FindLibrary(stResolved, out rep);
         }

         // A name the manager does not find is returned unchanged, and stDefaultNamespace stays
         // empty on this path.
         if (lib == null)
         {
            return stResolved;
         }

         // A found library is reported by its display name, which need not equal the resolved
         // string.
         stDefaultNamespace = Common.GetDefaultNamespace(lib);

         return (lib as IManagedLibrary2).DisplayName;
      }

      /// <summary>
      /// Full chain with redirection. stResolutionInfo names the source that produced the result,
      /// and bHasBeenRedirected is set only when an LMO redirection matched. Redirection is
      /// searched only when bConsiderRedirection is set, a placeholder name is given and a primary
      /// project exists.
      /// </summary>
      public string ResolvePlaceholder(ITargetSettings tarset, Guid appObjectGuid, string stPlaceholderName, string stDefaultLibrary, bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo, out bool bHasBeenRedirected)
      {
         stDefaultNamespace = string.Empty;
         stResolutionInfo = null;
         string stResolved = null;
         bHasBeenRedirected = false;

         IProject pr = APEnvironment.Engine.Projects.PrimaryProject;
         if (bConsiderRedirection && stPlaceholderName != null && pr != null)
         {
            IEnumerable<IMetaObjectStub> stubs;
            if (appObjectGuid == Guid.Empty)
            {
               // PrjInfo is only relevant »LMO« in pre IL4 ElreVia
               if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 1, 0))
               {
                  stubs = s_lmoCache.GetLmoStubs(Guid.Empty);
               }
               else
               {
                  stubs = new IMetaObjectStub[0];
               }
            }
            else if (APEnvironment.ObjectMgr.ExistsObject(pr.Handle, appObjectGuid))
            {
                stubs = s_lmoCache.GetLmoStubs(appObjectGuid);
            }
            else
            {
               stubs = new IMetaObjectStub[0];
            }
            // All LMO's in the current project
            foreach (IMetaObjectStub mos in stubs)
            {
               IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid);
               ILibManObject5 lmo = mo.Object as ILibManObject5;
               if (lmo != null && lmo.PlaceholderRedirection != null)
               {
                  stResolved = lmo.PlaceholderRedirection.GetRedirectedPlaceholderResolution(stPlaceholderName);
                  if (stResolved != null)
                  {
                     stResolutionInfo = Strings.ResolutionInfoRedirection;
                     bHasBeenRedirected = true;
                     break;
                  }
               }
            }
         }

         // No redirection in LMOs found. Check LMOs in the device tree
         if (stResolved == null
            && pr != null
            && APEnvironment.ObjectMgr.ExistsObject(pr.Handle, appObjectGuid)
            && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 7, 0))
         {
            IMetaObjectStub mosSub = Common.GetParentDeviceObject(pr.Handle, appObjectGuid);
            if (mosSub != null && typeof(IDeviceObjectPlaceholderResolver).IsAssignableFrom(mosSub.ObjectType))
            {
               IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead(mosSub.ProjectHandle, mosSub.ObjectGuid);
               IDeviceObjectPlaceholderResolver resolver = mo.Object as IDeviceObjectPlaceholderResolver;
               stResolved = resolver.PlaceholderResolution(stPlaceholderName);
               if (!string.IsNullOrEmpty(stResolved))
               {
                  stResolutionInfo = Strings.ResolutionInfoSubDevice;
               }
            }
         }

         // project system uses no version management, so no redirections are found. chek for system-values (device/...)
         if (string.IsNullOrEmpty(stResolved))
         {
            string stTarsetKey = string.Format(@"library-management\placeholder-libraries\{0}", stPlaceholderName);
            // Whenever target settings exist, the info is set to device even if the key is
            // missing; a later step then overwrites or clears it.
            if (tarset != null)
            {
               stResolved = tarset.GetStringValue(stTarsetKey, null);
               stResolutionInfo = Strings.ResolutionInfoDevice;
            }
         }

         // Second-level resolvers run only when no earlier step gave a non-empty value. Their
         // answer is returned directly, tagged as second-level, and skips library lookup.
         if (stResolved == null || stResolved == string.Empty)
         {
            string stExternResolved;
            string stExternDefaultNamespace;
            stExternResolved = Do2ndLevelLibResolution(tarset, stPlaceholderName, stDefaultLibrary, out stExternDefaultNamespace);
            if (stExternResolved != null)
            {
               stDefaultNamespace = stExternDefaultNamespace;
               stResolutionInfo = Strings.ResolutionInfo2ndLevel;
               return stExternResolved;
            }
         }

         // The same profile lookup as in the shorter overload; a matching entry also marks the
         // info as coming from the library profile.
         if (string.IsNullOrEmpty(stResolved)
            && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 4, 0, 0)
            && ((IManagedLibraryManager5)APEnvironment.ManagedLibraryMgr).LibraryProfileMgr != null)
         {
            ILibraryProfileEntry profileEntry =
               ((IManagedLibraryManager5)APEnvironment.ManagedLibraryMgr).LibraryProfileMgr.Resolve(stPlaceholderName);
            if (profileEntry != null)
            {
               stResolved = profileEntry.Resolution;
               stResolutionInfo = Strings.ResolutionInfoLibraryProfile;
            }
         }

         // No tarFet And No Resolution
         if (tarset == null && string.IsNullOrEmpty(stResolved))
         {
            stResolutionInfo = Strings.ResolutionInfoDefaultLibrary;
            stResolved = stDefaultLibrary;
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 2, 0) &&
                ((IManagedLibraryManager5)APEnvironment.ManagedLibraryMgr).LibraryProfileMgr is ILibraryProfileManager3)
            {
               ILibraryProfileEntry profileEntry =
                  ((ILibraryProfileManager3)((IManagedLibraryManager5)APEnvironment.ManagedLibraryMgr).LibraryProfileMgr).Resolve(stPlaceholderName, true);
               if (profileEntry != null)
               {
                  stResolved = profileEntry.Resolution;
               }
            }
            return stResolved;
         }

         // Tarset and no resolution
         if (string.IsNullOrEmpty(stResolved))
         {
            if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 3, 1, 0))
            {
               stResolved = null;
               stResolutionInfo = null;
            }
            else
            {
               stResolutionInfo = Strings.ResolutionInfoDefaultLibrary;
               return stDefaultLibrary;
            }
         }

         IManagedLibraryRepository rep;
         IManagedLibrary lib = null;
         if (stResolved != null)
         {
            lib = ManagedLibraryManager.Singleton.FindLibrary(stResolved, out rep);
         }

         // For example, if the target settings map the placeholder to a name the manager cannot
         // find, that name is returned as is, with an empty namespace and device info.
         if (lib == null)
         {
            return stResolved;
         }

         stDefaultNamespace = Common.GetDefaultNamespace(lib);

         return (lib as IManagedLibrary2).DisplayName;
      }
      #endregion

      /// <summary>
      /// Passed to each second-level resolver so it can tell which resolver is asking.
      /// </summary>
      public static Guid TypeGuid
      {
         get
         {
            object[] attr = typeof(PlaceholderResolution).GetCustomAttributes(typeof(TypeGuidAttribute), false);
            return ((TypeGuidAttribute)attr[0]).Guid;
         }
      }

      /// <summary>
      /// Asks each second-level resolver in turn; the first non-null answer wins together with its
      /// default namespace. When none answers, both the result and the namespace are null.
      /// </summary>
      private string Do2ndLevelLibResolution(ITargetSettings targetSettings, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace)
      {
         string stPostCheckDefaultNamespace = default(string);
         if (_2ndLevelResolvers == null)
         {
            _2ndLevelResolvers = APEnvironment.CreateSecondLevelPlaceholderResolutions();
         }
         foreach (ISecondLevelPlaceholderResolution item in _2ndLevelResolvers)
         {
            string stResolved = item.ResolvePlaceholder(targetSettings, TypeGuid, stPlaceholderName, stDefaultLibrary, out stPostCheckDefaultNamespace);
            if (stResolved != null)
            {
               stDefaultNamespace = stPostCheckDefaultNamespace;
               return stResolved;
            }
         }
        stDefaultNamespace = null;
        return null;
      }

      #region ILibraryPlaceholderResolution3 Members

      /// <summary>
      /// Gathers the setting names under library-management/placeholder-libraries in the target
      /// settings, plus the placeholder name of every library profile entry, into nameCollection.
      /// These are then copied to an array sized by its Count.
      /// </summary>
      public string[] GetPlaceholderNames(ITargetSettings tarset)
      {
         LHashSet<string> nameCollection = new LHashSet<string>();

         // Missing target settings or missing sections simply contribute no names from this
         // source.
         ITargetSection lmSect = tarset != null ? tarset.Sections["library-management"] : null;
         ITargetSection plLibsSect = lmSect != null ? lmSect.SubSections["placeholder-libraries"] : null;

         if (plLibsSect != null)
         {
            foreach (ITargetSetting item in plLibsSect.Settings)
            {
               nameCollection.Add(item.Name);
            }
         }

          
         ILibraryProfileManager profileMgr = (APEnvironment.ManagedLibraryMgr as IManagedLibraryManager5).LibraryProfileMgr;
         foreach (ILibraryProfileEntry item in profileMgr.GetEntries())
         {
            nameCollection.Add(item.PlaceholderName);
         }

         string[] ret = new string[nameCollection.Count];
         nameCollection.CopyTo(ret);

         return ret;
      }
      #endregion

      #region LibManObjectCache

      /// <summary>
      /// This class makes new LMO-stubs available whenever the redirection of ALL application objects is resolved.
      /// Only primary project!
      /// Should only be used when compiler version is greater 3.5.1.0 (since PrjInfo is LMO since then).
      /// (change register). 
      /// In previous versions, this class returns only host LMOs (no subdevice LMOs).
      /// Thus, a device redirection may have no effect before IL4.      
      /// The cache is updated whenever the PrjStruct changes. Cache will automatically register to PrjStruct 
      /// changes on primary project switch. 
      /// </summary>
      private class LibManObjectCache : IDisposable
      {
         /// <summary>
         /// Structure of the current primary project whose Changed event is subscribed; null while
         /// there is no primary project.
         /// </summary>
         private IProjectStructure _projectStructure;
         /// <summary>
         /// GUIDs of every object in that project whose type implements ILibManObject. Null marks
         /// the list as stale, and it is rebuilt on the next GetLmoStubs call.
         /// </summary>
         private IEnumerable<Guid> _lmoGuids;

         /// <summary>
         /// Subscribes to structure changes of the primary project if one exists, and to primary
         /// project switches so that this subscription follows the primary project.
         /// </summary>
         public LibManObjectCache()
         {
            IProject primaryProj = APEnvironment.Engine.Projects.PrimaryProject;
            if(primaryProj != null)
            {
               _projectStructure = APEnvironment.ObjectMgr.GetProjectStructure(primaryProj.Handle);
               _projectStructure.Changed += OnProjectStructureChanged;
            }
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
         }

         public void Dispose()
         {
            APEnvironment.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
         }

         /// <summary>
         /// Moves the Changed subscription from the old structure to the new project's one and
         /// marks the list stale, so LMOs of the previous project are not returned.
         /// </summary>
         private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
         {
            if(_projectStructure != null)
            {
               _projectStructure.Changed -= OnProjectStructureChanged;
               _projectStructure = null;
            }
            if(newProject != null)
            {
               _projectStructure =  APEnvironment.ObjectMgr.GetProjectStructure(newProject.Handle);
               _projectStructure.Changed += OnProjectStructureChanged;
            }
            _lmoGuids = null;
         }

         /// <summary>
         /// Any structure change invalidates the whole list instead of patching it.
         /// </summary>
         private void OnProjectStructureChanged(object sender, PSChangedEventArgs e)
         {
            _lmoGuids = null;
         }

         /// <summary>
         /// Rebuilds the GUID list if it is stale by scanning all objects of the project, then
         /// returns the stubs whose parent GUID equals appObjectGuid. The GUID list is fixed by
         /// ToArray, but the returned filter is deferred, so stubs are fetched again each time it
         /// is enumerated.
         /// </summary>
         public IEnumerable<IMetaObjectStub> GetLmoStubs(Guid appObjectGuid)
         {
            // Without a primary project there is nothing to search, so an empty sequence is
            // returned.
            if(_projectStructure == null)
            {
               return new IMetaObjectStub[0];
            }
            if (_lmoGuids == null)
            {
               _lmoGuids = (
                     from objectGuid in APEnvironment.ObjectMgr.GetAllObjects(_projectStructure.ProjectHandle)
                     let mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectStructure.ProjectHandle, objectGuid)
                     where typeof(ILibManObject).IsAssignableFrom(mos.ObjectType)
                     select mos.ObjectGuid).ToArray();
            }

            return from objectGuid in _lmoGuids
                   let mos = APEnvironment.ObjectMgr.GetMetaObjectStub(_projectStructure.ProjectHandle, objectGuid)                   
                   where mos.ParentObjectGuid == appObjectGuid
                   select mos;
         }
      }
      #endregion
   }
}
