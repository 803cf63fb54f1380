using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.External;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
    /// <summary>
    /// Lib helper class
    /// </summary>
    static partial class LibH
    {
        /// <summary>
        /// Returns true, if library placeholder "AC_Alarming" contains struct "STR_AlarmExtenderType2"
        /// </summary>
        /// <param name="appGuid">The guid of the application.</param>
        /// <returns>True, if "AC_Alarming" contains STR_AlarmExtenderType2.</returns>
        public static bool AlarmingLibContainsIACAlarmExtender2(Guid appGuid)
        {
            // Only the "AC_Alarming" placeholder is searched, and the struct must be a data
            // declaration whose name matches case-insensitively.
            return LibManContainsLibWithSignature("AC_Alarming", Operator.DataDeclaration, STCreator.STR_ALARMEXTENDERTYPE2, appGuid);
        }

        /// <summary>
        /// Returns true, if library placeholder "AC_Alarming" contains struct "STR_AlarmExtenderType3"
        /// </summary>
        /// <param name="appGuid">The guid of the application.</param>
        /// <returns>True, if "AC_Alarming" contains STR_AlarmExtenderType3.</returns>
        public static bool AlarmingLibContainsIACAlarmExtender3(Guid appGuid)
        {
            return LibManContainsLibWithSignature("AC_Alarming", Operator.DataDeclaration, STCreator.STR_ALARMEXTENDERTYPE3, appGuid);
        }

        /// <summary>
        /// Returns true, if the specified placeholder has a library which contains the specified signature.
        /// </summary>
        /// <param name="stPlaceholder">The placeholder name.</param>
        /// <param name="pouType">The pou type.</param>
        /// <param name="stPouName">The name of the pou.</param>
        /// <param name="gdApplication">Guid of the corresponding application.</param>
        /// <returns>Returns true, if the library of the specified placeholder contains the specified signature.</returns>
        public static bool LibManContainsLibWithSignature(string stPlaceholder, Operator pouType, string stPouName, Guid gdApplication)
        {
            // With no primary project open there is nothing to search, so the answer is false
            // rather than an exception.
            IProject projectPrimary = APEnvironment.Engine.Projects.PrimaryProject;
            if (projectPrimary == null)
                return false;
            int nProj = projectPrimary.Handle;
            // One resolution context is shared by every library manager and item visited below, so
            // all resolutions in a single call come from the same context.
            ILibraryResolutionContext ctx = APEnvironment.LibraryLoader.CreateResolutionContext();

            // The device owning the application selects the per-device library file further down;
            // it is Guid.Empty when no device sits above the application.
            Guid parentDevice = FindParentDevice(nProj, gdApplication);
            // Library managers at project root and directly under the application are both
            // searched, so a match in either one counts.
            foreach (ILibManObject lm in GetLibMans(nProj, gdApplication))
            {
                // The true argument asks for all libraries, so a placeholder pulled in indirectly
                // through another library can also match.
                foreach (ILibManItem lmi in lm.GetAllLibraries(true))
                {
                    IPlaceholderLibManItem plm = lmi as IPlaceholderLibManItem;
                    // Placeholder names compare case-insensitively, and every matching item is
                    // tried in turn until one holds the signature.
                    if (plm != null && GH.StrEqIC(plm.PlaceholderName, stPlaceholder))
                    {
                        // ModuleLibManBase.GetEffectiveManagedLibrary() returns the effective managed library for a lmi, 
                        // bDevicesGetAllResolutions does not matter here    
                        IManagedLibrary managedLibrary;
                        IDictionary<Guid, string> mapDeviceToFileName;
                        IPreCompileContext10 ctxLibInLibMan = null;
                        GetEffectiveManagedLibrary(ctx, lmi, out managedLibrary, out mapDeviceToFileName);
                        // A non-empty per-device map takes precedence over the single effective
                        // resolution, even when the parent device has no entry in it; in that case
                        // this item yields no context.
                        if (mapDeviceToFileName != null && mapDeviceToFileName.Count > 0)
                        {
                            string stFileName;
                            // A device with no mapping leaves ctxLibInLibMan null, so this
                            // placeholder item is skipped rather than falling back to
                            // managedLibrary.
                            if (mapDeviceToFileName.TryGetValue(parentDevice, out stFileName))
                            {
                                ctxLibInLibMan = GetPrecompileContextFromLibrary(stFileName);
                            }
                        }
                        else if (managedLibrary != null)
                        {
                            ctxLibInLibMan = GetPrecompileContextFromLibrary(managedLibrary);
                        }

                        if (ctxLibInLibMan != null)
                        {
                            // POU type and name must both match, and the name compares
                            // case-insensitively; the first hit ends the whole search.
                            if (Fun.Find<ISignature4>((ISignature4 s) => s.POUType == pouType && GH.StrEqIC(s.Name, stPouName), ctxLibInLibMan.GetAllSignaturesFlat()) != null)
                                return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Both out values start as null; only a placeholder item implementing
        /// IPlaceholderLibManItem5 can return a per-device map, and the other kinds return at most
        /// a managed library.
        /// </summary>
        static void GetEffectiveManagedLibrary(ILibraryResolutionContext ctx, ILibManItem lmi, out IManagedLibrary managedLibrary, out IDictionary<Guid, string> resolutionByDevice)
        {
            managedLibrary = null;
            resolutionByDevice = null;

            // IManagedLibManItem2 is tested before IManagedLibManItem so that the context-aware
            // lookup wins when an item implements both.
            if (lmi is IManagedLibManItem2)
            {
                managedLibrary = ((IManagedLibManItem2)lmi).GetManagedLibrary(ctx);
            }
            else if (lmi is IManagedLibManItem)
            {
                managedLibrary = ((IManagedLibManItem)lmi).ManagedLibrary;
            }
            else if (lmi is IPlaceholderLibManItem)
            {
                managedLibrary = ((IPlaceholderLibManItem)lmi).EffectiveResolution;
                if (lmi is IPlaceholderLibManItem5)
                {
                    resolutionByDevice = ((IPlaceholderLibManItem5)lmi).GetDeviceResolutions(ctx);
                }
            }
        }

        /// <summary>
        /// Gets the pre compile context from a library based on path or id.
        /// </summary>
        /// <param name="managedLibrary">The managed library.</param>
        /// <returns>The IPreCompileContext from the managed library.</returns>
        static IPreCompileContext10 GetPrecompileContextFromLibrary(IManagedLibrary managedLibrary)
        {
            // get the library path for our placeholder
            IFileReference fileReference;
            // The library is loaded only for as long as its context is looked up, and the returned
            // file name is the key for both the lookup and the unload.
            string stFileName = APEnvironment.LibraryLoader.LoadTemporaryLibrary(managedLibrary, APEnvironment.ManagedLibraryMgr.GetFilePath(managedLibrary), out fileReference);
            IPreCompileContext10 ctxLib = GetPrecompileContextFromLibrary(stFileName);
            // The context is returned after its library is unloaded, so callers should read
            // signatures at once instead of keeping the context.
            APEnvironment.LibraryLoader.UnloadTemporaryLibrary(stFileName);
            return ctxLib;
        }

        /// <summary>
        /// stId is compared both with project ids and with library context paths, so the same
        /// string has to name the library in both places.
        /// </summary>
        static IPreCompileContext10 GetPrecompileContextFromLibrary(string stId)
        {
            IProject project = GetProjectById(stId);
            if (project != null)
            {
                // The project is finished loading before its context is looked for; otherwise the
                // language model may not yet list it.
                APEnvironment.ObjectMgr.FinishLoadProject(project.Handle);
            }

            ILanguageModelManager9 lmm = APEnvironment.LanguageModelMgr as ILanguageModelManager9;
            // Queued library contexts are processed first, because contexts still waiting in the
            // queue would not show up in LibraryContexts below.
            if (lmm != null && lmm.PendingLibrariesInLoadQueue > 0)
            {
                // LIB_COMP_1764 if called during plugin "making" we need to make sure the context is fully loaded,
                // since there is no extracted information from the library project in this case
                lmm.ProcessQueuedLibraryPreCompileContexts(true);
            }

            // get the context from our placeholder library
            foreach (IPreCompileContext ctxLib in APEnvironment.LanguageModelMgr.LibraryContexts.Where(a => a is IPreCompileContext10))
            {
                // The first context whose library path equals stId, ignoring case, is returned;
                // when none matches the result is null.
                if (GH.StrEqIC(ctxLib.LibraryPath, stId))
                {
                    return ctxLib as IPreCompileContext10;
                }
            }
            return null;
        }

        /// <summary>
        /// Gets the device in the object hierarchy.
        /// </summary>
        /// <param name="nProj">Handle of the project.</param>
        /// <param name="gd">Guid to search device for.</param>
        /// <returns>Guid of the device</returns>
        public static Guid FindParentDevice(int nProj, Guid gd)
        {
            // simple search by metaobject hierarchy:
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gd);
            // The walk starts at the parent, so gd itself is never returned even when it is a
            // device, and only the nearest device ancestor is found.
            while (mos.ParentObjectGuid != Guid.Empty)
            {
                mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, mos.ParentObjectGuid);
                // Each ancestor type is tested by assignability, so objects that implement
                // IDeviceObject through a derived interface count as devices.
                if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType))
                    return mos.ObjectGuid;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Enumerates all ILibMans in a project.
        /// </summary>
        /// <param name="nProj">The project.</param>
        /// <param name="gdApp">App to search for.</param>
        /// <returns>All ILibMans in Project.</returns>
        private static IEnumerable<ILibManObject> GetLibMans(int nProj, Guid gdApp)
        {
            // Only library managers at the project root or directly under gdApp are kept; managers
            // belonging to other applications are left out.
            return Fun.Map<IMetaObjectStub, ILibManObject>(Resolve<ILibManObject>, Fun.Filter<IMetaObjectStub>(mos => mos.ParentObjectGuid == Guid.Empty || mos.ParentObjectGuid == gdApp, EnumAllTS<ILibManObject>(nProj)));
        }

        /// <summary>
        /// Gets the project by id.
        /// </summary>
        /// <param name="stId">The identifier.</param>
        /// <returns></returns>
        public static IProject GetProjectById(string stId)
        {
            IProjects ipros = APEnvironment.Engine.Projects;
            // An empty id selects the primary project; any other id is matched against project ids
            // without regard to case.
            if (stId == "")
            {
                return ipros.PrimaryProject;
            }

            return Fun.Find<IProject>(pro => GH.StrEqIC(stId, pro.Id), ipros.Projects);
        }

        /// <summary>
        /// Finds all project objects that implement a certain C# interface.
        /// </summary>
        /// <typeparam name="T">The type of the interface</typeparam>
        /// <param name="nProjHandle">Handle of the project.</param>
        /// <returns>MOS for all project objects implementing interface T</returns>
        public static IEnumerable<IMetaObjectStub> EnumAllTS<T>(int nProjHandle)
        {
            // The filter checks assignability to T, so objects of types derived from T are
            // included as well.
            return Fun.Filter<IMetaObjectStub>(mos => typeof(T).IsAssignableFrom(mos.ObjectType),
                EnumFromGuids(nProjHandle, APEnvironment.ObjectMgr.GetAllObjects(nProjHandle)));
        }

        /// <summary>
        /// Resolves a MOS to the corresponding C# object.
        /// </summary>
        /// <typeparam name="T">The type of the resulting object.</typeparam>
        /// <param name="mos">The MOS.</param>
        /// <returns>The object the MOS refers to</returns>
        public static T Resolve<T>(IMetaObjectStub mos)
        {
            // The cast throws if the object is not a T, so callers pass only stubs already
            // filtered by EnumAllTS<T>.
            return (T)APEnvironment.ObjectMgr.GetObjectToRead(mos.ProjectHandle, mos.ObjectGuid).Object;
        }
    }
}
