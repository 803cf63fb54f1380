/*
 * Keeps one IFBAccess per pair of project handle and application GUID. GetAccess builds an entry
 * the first time a pair is asked for. Events from the library loader and the project manager keep
 * the cache current: a library-set change rebuilds the entry for one application, or for every
 * application object in the project, and a primary project switch empties the cache. When
 * FBAccess.Get throws CNCFBAccessException, the error is logged and the default access is used
 * instead.
 */
using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// Class to cache the <see cref="IFBAccess"/> interface for
    /// every application.
    /// If the library references of an application change,
    /// the <i>IFBAccess</i> interface is recreated.
    /// </summary>
    public class AccessCache
    {
        /// <summary>
        /// Re-entrancy guard, set while OnLibrarySetChanged runs, so a library-set change raised
        /// while entries are being rebuilt is ignored instead of handled recursively.
        /// </summary>
        private bool m_bInCallback;

        public AccessCache()
        {
            m_bInCallback = false;
            // Both handlers are attached in the constructor, so the cache follows library and
            // project changes for as long as this instance is subscribed.
            APEnvironment.LibraryLoader.LibrarySetChanged += new EventHandler<LibrarySetChangedEventArgs>(OnLibrarySetChanged);
            APEnvironment.Engine.Projects.PrimaryProjectSwitched += new PrimaryProjectSwitchedEventHandler(OnPrimaryProjectSwitched);
        }

        public IFBAccess GetAccess(int nProj, Guid gdApp)
        {
            IFBAccess result;
            AccCtx ctx = new AccCtx(nProj, gdApp);

            // A miss builds the access object and stores it, so later calls for the same pair
            // reuse it; a default access returned after an error is cached in the same way.
            if (!m_cache.TryGetValue(ctx, out result))
            {
                result = DetermineAccess(nProj, gdApp);
                // Add runs only after TryGetValue missed, so the key is not yet present.
                m_cache.Add(ctx, result);
            }

            return result;
        }

        /// <summary>
        /// Clean all caches after every project switch.
        /// </summary>
        void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            m_cache.Clear();
        }

        /// <summary>
        /// Update the access cache entries when the library 
        /// references change.
        /// </summary>
        void OnLibrarySetChanged(object sender, LibrarySetChangedEventArgs e)
        {
            if (m_bInCallback)
                return;

            m_bInCallback = true;
            try
            {
                int nProj = e.ProjectHandle;
                // An empty AppObjectGuid means the change applies to the whole project. Otherwise
                // only that application is rebuilt, and only if its object still exists.
                if (e.AppObjectGuid != Guid.Empty)
                {
                    if (APEnvironment.ObjectMgr.ExistsObject(nProj, e.AppObjectGuid))
                        UpdateFBAccessInApp(nProj, e.AppObjectGuid);
                }
                else UpdateAllApps(nProj);
            }
            finally
            {
                m_bInCallback = false;
            }

        }

        void UpdateAllApps(int nProj)
        {
            foreach (Guid gdApp in APEnvironment.ObjectMgr.GetAllObjects(nProj))
            {
                IMetaObjectStub stubApp = APEnvironment.ObjectMgr.GetMetaObjectStub(nProj, gdApp);
                // Only objects whose type implements IApplicationObject get an entry; every other
                // project object is skipped.
                if (typeof(IApplicationObject).IsAssignableFrom(stubApp.ObjectType))
                    UpdateFBAccessInApp(nProj, stubApp.ObjectGuid);
            }
        }

        void UpdateFBAccessInApp(int nProj, Guid gdApp)
        {
            IFBAccess fbAccess = DetermineAccess(nProj, gdApp);
            // The indexer inserts or overwrites. Unlike Add, it does not fail when the pair is
            // already cached, and it also creates entries for applications never requested.
            m_cache[new AccCtx(nProj, gdApp)] = fbAccess;
        }

        private static IFBAccess DetermineAccess(int nProj, Guid gdApp)
        {
            try
            {
                return FBAccess.Get(nProj, gdApp);
            }
            catch (CNCFBAccessException ex)
            {
                // The message is logged as an error against the application and project, and then
                // the default access is returned.
                Logging.Write(ex.Message, gdApp, nProj, -1, 0, Severity.Error, MessageCatCNC.Inst);
                return FBAccess.GetDefault();
            }
        }

        /// <summary>
        /// Cache key with value equality over both fields.
        /// </summary>
        [DebuggerDisplay("Project: {nProj}, Guid: {gdApp}")]
        private struct AccCtx
        {
            public readonly int nProj;
            public readonly Guid gdApp;

            public AccCtx(int nProj_, Guid gdApp_)
            {
                nProj = nProj_;
                gdApp = gdApp_;
            }

            public override bool Equals(object obj)
            {
                if (obj is AccCtx)
                {
                    AccCtx other = (AccCtx)obj;
                    return other.nProj == nProj && other.gdApp == gdApp;
                }
                return false;
            }

            public override int GetHashCode()
            {
                // Equal keys give equal hashes here, which matches Equals and lets the dictionary
                // find entries.
                return nProj ^ gdApp.GetHashCode(); 
            }
        }

        /// <summary>
        /// Lookups depend on the Equals and GetHashCode overrides of AccCtx.
        /// </summary>
        LDictionary<AccCtx, IFBAccess> m_cache = new LDictionary<AccCtx, IFBAccess>();
    }
}
