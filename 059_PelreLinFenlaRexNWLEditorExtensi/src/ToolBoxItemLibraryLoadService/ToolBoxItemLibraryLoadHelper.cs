using System;
using System.Globalization;
using System.Windows;
using System.Windows.Interop;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PelreLin.FenlaRex.NWLEditorExtension.Interface.ToolBoxItemLibraryLoadService;

namespace PelreLin.FenlaRex.NWLEditorExtension.ToolBoxItemLibraryLoadService
{
    [TypeGuid("{D9510187-0B06-4202-AAE1-646D409F9A51}")]
    public class ToolBoxItemLibraryLoadHelper : IToolBoxItemLibraryLoadHelper
    {
        /// <summary>
        /// Returns true when the library is in the project after the call, including the case where
        /// it was already loaded; returns false if the user cancels or loading fails.
        /// </summary>
        public bool TryLoadLibrary(Guid appGuid, String LibTitle)
        {
            bool bRet = false;
            if (string.IsNullOrEmpty(LibTitle))
            {
                return bRet;
            }

            IManagedLibrary managedLibraryToLoad = TryGetNewestVersionLibrary(LibTitle);
            try
            {
                // no version of the library is installed
                if (managedLibraryToLoad == null)
                {
                    // create library install dialog
                    LibraryInstallDialog m_dlg = new LibraryInstallDialog()
                    {
                        WindowStartupLocation = WindowStartupLocation.CenterScreen,
                        Title = Resources.Resource.INSTALL_LIBRARY_TITLE,
                        LibraryTitle = LibTitle
                    };

                    // Set owner as main window
                    WindowInteropHelper helper = new WindowInteropHelper(m_dlg);
                    helper.Owner = PELTELOR.ElreVia.Core.SystemInstances.FrameForm.Handle;

                    // Show dialog
                    bool? bPropDlgResult = m_dlg.ShowDialog();
                    // Only an explicit false cancels; a null dialog result falls through to the
                    // loading path.
                    if (bPropDlgResult == false)
                    {
                        return bRet;
                    }
                }                
            }
            catch (Exception ex)
            {
                // A dialog failure is only reported, and loading still goes ahead.
                APEnvironment.Engine.MessageService.Error(ex.Message);
            }

            ILibManItem libManItemInProject = GetLibManItemByName(appGuid, LibTitle);
            int nProjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            // Still null here means nothing was installed before the dialog, so any existing
            // project entry refers to a library that is not installed.
            if (managedLibraryToLoad == null)
            {
                // remove the library item while the library should be unloaded. (if we can not remove it, we should introduce conflict)
                if (libManItemInProject != null && !RemoveLibItemInLibManObject(nProjHandle, appGuid, libManItemInProject))
                {
                    // If the stale entry cannot be removed, true is returned without loading, so a
                    // second entry is not added next to it.
                    return true;
                }
            }
            else
            {
                // Already installed & already loaded
                if (libManItemInProject != null)
                {
                    return true; 
                }
            }

            try
            {
                // Try to get newest version again!
                managedLibraryToLoad = TryGetNewestVersionLibrary(LibTitle);
                if (managedLibraryToLoad == null)
                {
                    return bRet;
                }
                LoadLibrary(managedLibraryToLoad, nProjHandle, appGuid, LibTitle);
                ILanguageModelManager17 lm = APEnvironment.LanguageModelMgr as ILanguageModelManager17;
                if (lm != null)
                {
                    // Queued precompile contexts are processed right away so the new library
                    // becomes usable; without ILanguageModelManager17 the load stands but false is
                    // returned.
                    lm.ProcessQueuedLibraryPreCompileContexts(true);
                    bRet = true;
                }
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
                bRet = false;
            }

            return bRet;
        }

        /// <summary>
        /// Get the newest version library, if the return value is null, mean no version of that library.
        /// </summary>
        /// <param name="libTitle">library tile</param>
        /// <returns>library</returns>
        private static IManagedLibrary TryGetNewestVersionLibrary(string libTitle)
        {
            if (string.IsNullOrEmpty(libTitle))
            {
                return null;
            }

            IManagedLibrary retLib = null;
            foreach (IManagedLibrary item in ManagedLibraryMgr.GetAllLibraries(true))
            {
                // Titles are compared case-insensitively and the highest Version wins; among equal
                // versions the first one found is kept.
                if (item.Title.Equals(libTitle, StringComparison.OrdinalIgnoreCase))
                {
                    if (retLib == null || retLib.Version < item.Version)
                    {
                        retLib = item;
                    }
                }
            }

            return retLib;
        }

        /// <summary>
        ///  Remove libitem in project by guid. (libman's GUID)
        /// </summary>
        /// <param name="nProjHandle">project handle</param>
        /// <param name="appGuid">informational unit's guid</param>
        /// <param name="itemInProject">lib item for remove</param>
        /// <returns>success or fail</returns>
        private static bool RemoveLibItemInLibManObject(int nProjHandle, Guid appGuid, ILibManItem itemInProject)
        {
            GetLibManObject(appGuid, out Guid applicationLibMan, out Guid poolLibMan);
            // Falls back to the top-level library manager when the application has none of its
            // own.
            Guid guidObjKey = applicationLibMan == Guid.Empty ? poolLibMan : applicationLibMan;

            IMetaObject metaObject = null;

            try
            {
                // Get the writeable metaobject...
                metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjHandle, guidObjKey);
                
                // remove the library item
                (metaObject.Object as ILibManObject).Remove(itemInProject);
            }
            catch (Exception ex)
            {
                APEnvironment.Engine.MessageService.Error(ex.Message);
                return false;
            }
            finally
            {
                if (metaObject != null)
                {
                    // The modified object is always written back once it has been obtained, even
                    // when the removal threw.
                    APEnvironment.ObjectMgr.SetObject(metaObject, true);
                }                
            }

            return true; 
        }

        /// <summary>
        /// Load specific library
        /// </summary>
        /// <param name="newestVerLib">Wanted library</param>
        /// <param name="nProjHandle">project handle</param>
        /// <param name="appGuid">application guid</param>
        /// <param name="sLibTitle">library tile</param>
        private static void LoadLibrary(IManagedLibrary newestVerLib, int nProjHandle, Guid appGuid, String sLibTitle)
        {
            ILibraryLoader13 libLoader = APEnvironment.LibraryLoader;
            if (libLoader == null)
            {
                return;
            }

            // The title serves as the placeholder name, resolved to the newest library's display
            // name.
            libLoader.LoadPlaceholderLibrary(sLibTitle, newestVerLib.DisplayName, nProjHandle, appGuid, libLoader.DefaultPlaceholderResolverTypeGuid, false);

            // -->	6.0 SP18 Patch 3	BUG0101099: Libraries which are loaded as placeholder resolutions can be added multiple times to a project
            libLoader.ProposeUnboundPlaceholderResolution(nProjHandle, appGuid, sLibTitle, newestVerLib.DisplayName);

            // <--	6.0 SP18 Patch 3	BUG0101099: Libraries which are loaded as placeholder resolutions can be added multiple times to a project
            // Get loaded library name and close and reopen project include loaded library..
            ILibManItem itemInProject = GetLibManItemByName(appGuid, sLibTitle);
            if (itemInProject != null)
            {
                string sLibName = itemInProject.Name.ToUpper(System.Globalization.CultureInfo.CurrentCulture);
                foreach (var project in APEnvironment.Engine.Projects.Projects)
                {
                    if (!string.IsNullOrEmpty(project.Id))
                    {
                        // The comparison is case-insensitive under the current culture; if a
                        // project's Id matches the loaded library, that project's load is finished
                        // in place of the primary project.
                        if (sLibName == project.Id.ToUpper(System.Globalization.CultureInfo.CurrentCulture))
                        {
                            APEnvironment.ObjectMgr.FinishLoadProject(project.Handle);
                            return;
                        }
                    }
                }
            }
            // if not included loaded library, finish all end just load project
            APEnvironment.ObjectMgr.FinishLoadProject(nProjHandle);
        }
        /// <summary>
        /// Get lib man item by libandman name
        /// </summary>
        /// <param name="appGuid">application GUID</param>
        /// <param name="sLibName">Lib name</param>
        /// <returns>The ref of the item</returns>
        internal static ILibManItem GetLibManItemByName(Guid appGuid, string sLibName)
        {
            int nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            GetLibManObject(appGuid, out Guid guidAppLibMan, out Guid guidPoolLibMan);

            // The application's own library manager is searched before the top-level one.
            if (guidAppLibMan != Guid.Empty)
            {
                ILibManItem item = GetLibManItem(nProjectHandle, guidAppLibMan, sLibName);
                if (item != null)
                {
                    return item;
                }
            }

            if (guidPoolLibMan != Guid.Empty)
            {
                ILibManItem item = GetLibManItem(nProjectHandle, guidPoolLibMan, sLibName);
                if (item != null)
                {
                    return item;
                }
            }

            return null;
        }

        /// <summary>
        /// Get the libman objects
        /// </summary>
        /// <param name="appGuid">guid of each application</param>
        /// <param name="applicationLibMan">Output for Application library manager</param>
        /// <param name="poolLibMan">Output for Pool library manager</param>
        private static void GetLibManObject(Guid appGuid, out Guid applicationLibMan, out Guid poolLibMan)
        {
            int nProjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            applicationLibMan = GetApplicationLibMan(nProjHandle, appGuid);
            poolLibMan = GetPoolLibMan(nProjHandle);
        }

        /// <summary>
        /// Get the item of library.
        /// </summary>
        /// <param name="nProjectHandle">The project handle.</param>
        /// <param name="guidLibMan">The guid of LibMan.</param>
        /// <param name="sLibName">The name of the library</param>
        /// <returns>The library item which meet the conditions.</returns>
        internal static ILibManItem GetLibManItem(int nProjectHandle, Guid guidLibMan, string sLibName)
        {
            IMetaObject metaObj = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, guidLibMan);
            if (null == metaObj)
            {
                return null;
            }

            ILibManObject libMan = metaObj.Object as ILibManObject;
            if (libMan == null)
            {
                return null;
            }

            for (int nIdx = 0; nIdx < libMan.Count; ++nIdx)
            {
                var item = libMan[nIdx];
                IManagedLibrary ManagedLib = GetManagedLibrary(item);
                if (ManagedLib != null)
                {
                    if (string.Compare(ManagedLib.Title, sLibName, StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Get the managed library for this LibManItem.
        /// </summary>
        /// <param name="item">The item to deal with.</param>
        /// <returns>The library return.</returns>
        internal static IManagedLibrary GetManagedLibrary(ILibManItem item)
        {
            IManagedLibrary retVal = null;
            // A placeholder entry reports the library it currently resolves to; other item kinds
            // give null and are skipped by the callers.
            if (item is IPlaceholderLibManItem)
            {
                retVal = (item as IPlaceholderLibManItem).EffectiveResolution;
            }
            else if (item is IManagedLibManItem)
            {
                retVal = (item as IManagedLibManItem).ManagedLibrary;
            }
            return retVal;
        }

        internal static Guid GetApplicationLibMan(int nProjectHandle, Guid guidApp)
        {
            // Returns the first child of the application that is a library manager, or Guid.Empty
            // if the application or such a child does not exist.
            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, guidApp))
            {
                Guid[] guids = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidApp).SubObjectGuids;
                foreach (Guid subGuid in guids)
                {
                    IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, subGuid);
                    if (typeof(ILibManObject).IsAssignableFrom(metaObj.ObjectType))
                    {
                        return subGuid;
                    }
                }
            }
            return Guid.Empty;
        }
        internal static Guid GetPoolLibMan(int nProjectHandle)
        {
            Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
            foreach (Guid poolGuid in guids)
            {
                IMetaObjectStub metaObj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, poolGuid);
                // The top-level library manager is recognised as the one without a parent object.
                if ((typeof(ILibManObject).IsAssignableFrom(metaObj.ObjectType)) && metaObj.ParentObjectGuid == (Guid.Empty))
                {
                    return poolGuid;
                }
            }
            return Guid.Empty;
        }

        private static IManagedLibraryManager ManagedLibraryMgr
        {
            get
            {
                // Caches the first non-null manager; a null result is fetched again on the next
                // access.
                if (managedLibraryMgr == null)
                {
                    managedLibraryMgr = APEnvironment.ManagedLibraryMgr;
                }

                return managedLibraryMgr;
            }
        }

        private static IManagedLibraryManager managedLibraryMgr = null;
    }
}
