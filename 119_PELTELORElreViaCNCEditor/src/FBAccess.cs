using System;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.CNCEditor
{

    /// <summary>
    /// Exception for problems that occur when accessing the CNC-Function-Blocks
    /// </summary>
    class CNCFBAccessException : Exception
    {
        public CNCFBAccessException(string stMsg)
            : base(stMsg) { }

        public CNCFBAccessException(string stMsg, Exception inner)
            : base(stMsg, inner) { }
    }

    /// <summary>
    /// Provides access to IFBAccess
    /// </summary>
    static class FBAccess
    {

        /// <summary>
        /// Returns the access interface of the CNC function block plugin matching
        /// the referenced CNC library version
        /// </summary>
        /// <param name="nProjectHandle">project the library is referenced in</param>
        /// <param name="gdApp">ID of the Library Manager application object; can be Guid.Empty</param>
        public static IFBAccess Get(int nProjectHandle, Guid gdApp)
        {
            // The plugin is cached across calls and rebuilt only when the referenced library
            // version changes. With no version found, a profile-default plugin is created on every
            // call.
            var vLibrary = GetCNCLibVersion(nProjectHandle, gdApp);

            try
            {
                if ((null != vLibrary) && 
                    ((null == s_plg)
                    || (s_plg.Version != vLibrary)))
                {
                    s_plg = new FBPlugin(vLibrary);
                }
                else if (null == vLibrary)
                {
                    s_plg = new FBPlugin();
                }

                return s_plg.Access;
            }
            catch (TypeNotFoundException ex)
            {
                // referenced plugin not found -> throw exception
                var cncFbVersion = vLibrary ?? FBPlugin.GetProfileVersion();
                // The error message names the library version if one is known, otherwise the
                // profile version, otherwise no version at all.
                string msg = null == cncFbVersion
                    ? Strings.FBAccessPluginMissing_0
                    : String.Format(Strings.FBAccessPluginMissing_1, cncFbVersion);

                throw new CNCFBAccessException(msg, ex);
            }
        }

        public static IFBAccess GetDefault()
        {
            // we can always use the plugin matching the profile
            // (CNC Editor shouldn't have been compatible witht the fb plugin anyway, otherwise)
            // ==> we don't have to watch the reference again
            return new FBPlugin().Access;
        }

        /// <summary>
        /// Determines the version referenced for the CNC FB library and returns it
        /// </summary>
        /// <param name="nProjectHandle">
        /// project the library is referenced in
        /// </param>		
        /// <param name="gdApp">
        /// library manager application object owning the library; can be Guid.Empty
        /// if the default library manager is used (library manager pool)
        /// </param>
        /// <returns>
        /// referenced version of CNC FB library or <c>null</c> if it could not be determined
        /// </returns>
        private static Version GetCNCLibVersion(int nProjectHandle,
            Guid gdApp)
        {
            // The given application's library manager is tried first; the project-wide pool is
            // used when that manager is missing or has no CNC library.
            var libMan = gdApp != Guid.Empty ? GetLibManApp(nProjectHandle, gdApp) : null;
            IManagedLibrary lib = null;

            // either we didn't get a LM object from app or couldn't resolve it... 
            // ...or CNC-lib not found in given LM app
            if (libMan == null || (lib = FindCNCLib(libMan)) == null)
            {
                // try to get LM pool LM object
                var libManPool = GetLibManPool(nProjectHandle);
                if (libManPool != null)
                {
                    // try to find CNC-lib
                    lib = FindCNCLib(libManPool);
                }
            }

            return lib == null ? null : lib.Version;
        }

        /// <summary>
        /// Tries to find and return the CNC-lib object identifying it
        /// by its title ("SM3_CNC") or null.
        /// </summary>
        /// <param name="lm">the LM object to retrieve the lib object from</param>
        private static IManagedLibrary FindCNCLib(ILibManObject lm)
        {
            // For placeholders the effective resolution is used, so the version returned is the
            // one actually resolved.
            foreach (ILibManItem item in lm.GetAllLibraries(false))
            {
                IManagedLibrary lib = null;
                if (item is IManagedLibManItem) // not placeholder resolved
                    lib = ((IManagedLibManItem)item).ManagedLibrary;
                else if (item is IPlaceholderLibManItem)
                    lib = ((IPlaceholderLibManItem)item).EffectiveResolution;

                if (lib != null)
                    if (lib.Title == "SM3_CNC")
                        return lib;
            }
            return null;
        }

        /// <summary>
        /// Tries to retrieve the owned LM object from the given Library Manager application object
        /// </summary>
        /// <param name="nProjectHandle">project the app object is contained in</param>
        /// <param name="gdApp">id of LM application object</param>
        /// <returns>LM object of LM application object</returns>
        private static ILibManObject GetLibManApp(int nProjectHandle, Guid gdApp)
        {
            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, gdApp))
            {
                // resolve LM object (will be stored as sub-object in Library Manager application)
                var app = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdApp);
                foreach (Guid sub in app.SubObjectGuids)
                {
                    var subStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, sub);
                    // Returns the first sub-object that is a library manager; any further ones are
                    // ignored.
                    if (typeof(ILibManObject).IsAssignableFrom(subStub.ObjectType))
                    {
                        var obj = APEnvironment.ObjectMgr.GetObjectToRead(subStub.ProjectHandle, sub);
                        return (ILibManObject)obj.Object;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Tries to retrieve the LM object of the LM pool
        /// </summary>
        /// <param name="nProjectHandle">project to determine the LM pool for</param>
        /// <returns>the LM pool LM object</returns>
        private static ILibManObject GetLibManPool(int nProjectHandle)
        {
            foreach (Guid objId in APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle))
            {
                var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objId);
                // The pool is taken to be the first top-level library manager object in the
                // project.
                if (((stub.ParentObjectGuid == Guid.Empty)) &&
                     typeof(ILibManObject).IsAssignableFrom(stub.ObjectType))
                {
                    var mo = APEnvironment.ObjectMgr.GetObjectToRead(stub.ProjectHandle, objId);
                    return (ILibManObject)mo.Object;
                }
            }

            return null;
        }

        static FBPlugin s_plg;

    }

}
