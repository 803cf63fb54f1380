/*
 * Keeps axis group objects in step with project events in the host environment. Once all system
 * instances exist, OnAllSystemInstancesAvailable composes the MEF providers and subscribes to
 * project-load, object-added, compile, lazy-library-load and library-set events, and Dispose
 * removes the same subscriptions. An added delta axis group, or a library set that loses its last
 * library starting with "DL_MotionControl", leads to AxisGroupLibraryLoader loading its library.
 * Load and compile events push the axis groups' language models, and before a compile the
 * implicit-call providers' models too. The provider collection is the state shared between
 * composition and the compile handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Linq;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;

using PelreLin.FenlaRex.AxisGroup;
using PelreLin.FenlaRex.AxisGroup.Itf;

namespace PelreLin.FenlaRex.AxisGroup
{

    [SystemInterface("PelreLin.FenlaRex.AxisGroupObject.SystemEventWatcher")]
    [TypeGuid("{F4C994F1-59AD-438E-9556-80549F24A4D0}")]
    internal class SystemEventWatcher : ISystemInstanceRequiresInitialization, IDisposable
    {
        /// <summary>
        /// Filled by ComposeParts in InitializeMEF and read by OnBeforeCompile; stays null until
        /// composition has run.
        /// </summary>
        [ImportMany(typeof(IDiaAxisGroupImplicitCallsProvider))]
        private IEnumerable<IDiaAxisGroupImplicitCallsProvider> axisGroupImplicitCallsProviders = null;
        /// <summary>
        /// Created once; a non-null value makes InitializeMEF return without composing again.
        /// </summary>
        private CompositionContainer _container;
        private bool _isDisposed;

        public void OnAllSystemInstancesAvailable()
        {
            // Composition runs before any subscription, so the provider collection is filled
            // before a compile event can reach OnBeforeCompile.
            InitializeMEF();
            ObjMgr.ProjectLoadFinished += new ProjectLoadFinishedEventHandler(OnProjectLoadFinished);
            ObjMgr.ObjectAdded += OnObjectAdded;
            LanguageModelMgr.BeforeCompile += OnBeforeCompile;
            LanguageModelMgr.AfterLazyLibraryLoad += OnAfterLazyLibraryLoad;
            APEnvironment.LibraryLoader.LibrarySetChanged += OnLibrarySetChanged;
        }

        /// <summary>
        /// Reloads the axis group library only when this change removed a library starting with
        /// "DL_MotionControl" (case ignored) and none in use still starts that way. Example:
        /// removed {"DL_MotionControl_a"} and still used {"Std"} goes on to load; if still used
        /// also held "dl_motioncontrol_b", it returns.
        /// </summary>
        private void OnLibrarySetChanged(object sender, LibrarySetChangedEventArgs e)
        {
            if (e == null)
                return;

            var motionLibRemoved = e.RemovedLibraries.Any(lib => lib.StartsWith("DL_MotionControl", StringComparison.OrdinalIgnoreCase));
            if (!motionLibRemoved)
                return;

            var motionLibUsed = e.CurrentlyUsedLibraries.Any(lib => lib.StartsWith("DL_MotionControl", StringComparison.OrdinalIgnoreCase));
            if (motionLibUsed)
                return;

            // The result is a deferred query, so Any and First below each run the object lookups
            // again.
            var axisGroupObjects = GetAxisGroupObjects(e.ProjectHandle, e.AppObjectGuid);
            if (axisGroupObjects == null)
                return;

            if (axisGroupObjects.Any())
            {
                var loader = new AxisGroupLibraryLoader();
                // Only the first axis group's GUID is passed, together with the primary project's
                // handle.
                loader.LoadLibrary(PrimaryProject.Handle, axisGroupObjects.First().ObjectGuid);
            }
        }

        /// <summary>
        /// Returns the application's direct sub-objects whose stub type implements
        /// IDiaAxisGroupObject, each read in full. The application is read from the primary
        /// project, while stubs and objects are read through projectHandle. A null application, or
        /// an unknown GUID raising InvalidObjectGuidException here, yields an empty list.
        /// </summary>
        IEnumerable<IMetaObject> GetAxisGroupObjects(int projectHandle, Guid applicationGuid)
        {
            IMetaObject appMo = null;
            IEnumerable<IMetaObject> metaObjects = new List<IMetaObject>();
            try
            {
                appMo = APEnvironment.ObjectMgr.GetObjectToRead(PrimaryProject.Handle, applicationGuid);
                if (appMo == null)
                    return metaObjects;

                metaObjects = appMo.SubObjectGuids
                    .Select(objGuid => new
                    {
                        objGuid,
                        objMos = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objGuid)
                    })
                    .Where(e => e.objMos != null && typeof(IDiaAxisGroupObject).IsAssignableFrom(e.objMos.ObjectType))
                    .Select(e => APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, e.objMos.ObjectGuid));
            }
            catch (InvalidObjectGuidException)
            {
                metaObjects = new List<IMetaObject>();
            }

            return metaObjects;
        }

        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            // Only delta axis groups trigger library loading; any other added object is ignored.
            if (!Utility.IsDeltaAxisGroup(e.ProjectHandle, e.ObjectGuid))
                return;
            var loader = new AxisGroupLibraryLoader();
            loader.LoadLibrary(e.ProjectHandle, e.ObjectGuid);
        }

        private void OnProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
        {
            var project = APEnvironment.Engine.Projects.GetProjectByHandle(e.ProjectHandle);
            // Projects without the ProvidesLanguageModel attribute skip the push.
            if (project != null && project.HasAttribute(ProjectAttributes.ProvidesLanguageModel))
            {
                PutLanguageModel();
            }
        }

        private void OnAfterLazyLibraryLoad(object sender, EventArgs e)
        {
            PutLanguageModel();
        }

        /// <summary>
        /// Pushes every axis group of the primary project into the language model; called after
        /// project load and after a lazy library load, and does nothing while no project is loaded.
        /// </summary>
        private void PutLanguageModel()
        {
            if (!Utility.IsProjectLoaded()) 
                return;

            foreach (IDiaAxisGroupObject axisGroupObject in ObjectHelper.AllObjects<IDiaAxisGroupObject>(PrimaryProject.Handle))
            {
                LanguageModelMgr.PutLanguageModel(axisGroupObject, true);
            }
        }

        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject == null)
                return;

            // Each axis group of the compiled application has its old model removed before the new
            // one is put, so the compile sees its current declarations.
            foreach (IDiaAxisGroupObject axisGroupObject in APEnvironment.ObjectHelper.SubObjects<IDiaAxisGroupObject>(primaryProject.Handle, e.ApplicationGuid))
            { 
                LanguageModelMgr.RemoveLanguageModelOfObject(primaryProject.Handle, axisGroupObject.MetaObject.ObjectGuid);
                LanguageModelMgr.PutLanguageModel(axisGroupObject, true);
            }

            // Only providers whose Match accepts this project and application are configured and
            // pushed.
            foreach (IDiaAxisGroupImplicitCallsProvider langModelProvider in axisGroupImplicitCallsProviders)
            {
                if (!langModelProvider.Match(primaryProject.Handle, e.ApplicationGuid))
                    continue;

                langModelProvider.ProjectHandle = primaryProject.Handle;
                langModelProvider.AppGuid = e.ApplicationGuid;

                Guid controllerGuid = APEnvironment.PSHelper.GetRootControllerGuid(e.ApplicationGuid, primaryProject.Handle);
                // A false result ends the whole handler, so outside online config mode only the
                // first matching provider gets pushed.
                if (!PutLangugeModel(langModelProvider, controllerGuid))
                    return;
            }
        }

        /// <summary>
        /// Outside online config mode pushes the provider directly and returns false; in online
        /// config mode hands off to per-application pushing and returns true so the caller moves on
        /// to further providers.
        /// </summary>
        private bool PutLangugeModel(IDiaAxisGroupImplicitCallsProvider provider, Guid controllerGuid)
        {
            if (Utility.IsInOnlineConfigMode(controllerGuid))
            {
                PutLanguageModel4OnlineConfigMode(provider, controllerGuid);
            }
            else
            {
                LanguageModelMgr.PutLanguageModel(provider, true);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Walks the controller's applications in list order. Each visible application sets
        /// provider.AppGuid; each hidden one sets HiddenAppGuid and pushes the provider, which then
        /// carries the AppGuid from the last visible application listed before it.
        /// </summary>
        private void PutLanguageModel4OnlineConfigMode(IDiaAxisGroupImplicitCallsProvider provider, Guid controllerGuid)
        {
            IList<IPSNode> appNodes = APEnvironment.PSHelper.GetAllChildren<IApplicationObject>(-1, controllerGuid);
            // Yields one list per visible application, empty lists included, so Any below is true
            // whenever at least one visible application exists, whether or not it holds axis
            // groups.
            IEnumerable<IList<IPSNode>> axisGroupNodes = appNodes
                .Where(appNode => !Utility.IsHiddenApplication(appNode.ObjectGuid))
                .Select(appNode => APEnvironment.PSHelper.GetAllChildren<IDiaAxisGroupObject>(appNode.ProjectHandle, appNode.ObjectGuid));

            foreach (IPSNode appNode in appNodes)
            {
                if (Utility.IsHiddenApplication((appNode.ObjectGuid)))
                {
                    if (axisGroupNodes.Any())
                    {
                        provider.HiddenAppGuid = appNode.ObjectGuid;
                        LanguageModelMgr.PutLanguageModel(provider, true);
                    }
                }
                else
                    provider.AppGuid = appNode.ObjectGuid;
            }
        }

        #region PROPERTIES

        /// <summary>
        /// These accessors read APEnvironment on every call, so they always return the current
        /// managers and primary project instead of a value cached at construction.
        /// </summary>
        protected ILanguageModelManager22 LanguageModelMgr
        {
            get
            {
                return APEnvironment.LanguageModelMgr;
            }
        }

        protected IObjectManager8 ObjMgr
        {
            get
            {
                return APEnvironment.ObjectMgr;
            }
        }

        protected IDiaObjectHelperProvider ObjectHelper
        {
            get
            {
                return APEnvironment.AxisGroupObjectHelper;
            }
        }

        protected IProject PrimaryProject
        {
            get
            {
                return APEnvironment.Engine.Projects.PrimaryProject;
            }
        }

        #endregion

        #region MEF SETTING

        /// <summary>
        /// Builds a type catalog from this assembly's types that carry ExportAttribute and composes
        /// this instance into the container, which fills axisGroupImplicitCallsProviders.
        /// </summary>
        private void InitializeMEF()
        {
            if (_container != null)
                return;

            var catalog = new AggregateCatalog();
            // Mended for this build: the loadable types only (as 053/050; WPF types fail to load under Mono): the exported parts whose members load.
            Type[] types; try { types = typeof(SystemEventWatcher).Assembly.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            // Calling GetProperties forces the type's members to load; a type that throws
            // TypeLoadException during this check is left out of the catalog.
            catalog.Catalogs.Add(new TypeCatalog(types.Where(t => { try { return t.IsDefined(typeof(ExportAttribute), false) && t.GetProperties() != null; } catch (TypeLoadException) { return false; } }).ToArray()));
            _container = new CompositionContainer(catalog);
            AttributedModelServices.ComposeParts(_container, this);
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the container and unsubscribes exactly the handlers added in
        /// OnAllSystemInstancesAvailable. _isDisposed is set only on the disposing path, so a
        /// repeated Dispose call returns at once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;

            if (disposing)
            {
                _container.Dispose();
                ObjMgr.ProjectLoadFinished -= OnProjectLoadFinished;
                ObjMgr.ObjectAdded -= OnObjectAdded;
                LanguageModelMgr.BeforeCompile -= OnBeforeCompile;
                LanguageModelMgr.AfterLazyLibraryLoad -= OnAfterLazyLibraryLoad;
                APEnvironment.LibraryLoader.LibrarySetChanged -= OnLibrarySetChanged;

                _isDisposed = true;
            }
        }

        #endregion
    }
}
