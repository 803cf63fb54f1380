/*
 * Manages a companion auto-save configuration object for each trace object that the shared matcher
 * accepts. That object is stored as a sibling under the trace's parent application and is linked
 * back to the trace through its TraceObjectGuid. Lookup scans the application's sub-objects for
 * that link. Creation happens only when asked for, when an online application exists and is not
 * logged in; the new object is added first and its defaults are then written through SetObject.
 * The remaining helpers read editor views by reflection, measure free disk space and search a
 * control tree.
 */
using System;
using System.IO;
using System.Windows.Forms;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.Trace.Itf;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;

namespace PelreLin.FenlaRex.Trace
{
    internal static class Utility
    {
        /// <summary>
        /// Lower bound, upper bound and default for the sample-count setting; the default is
        /// written into new configuration objects.
        /// </summary>
        internal const UInt32 MAX_SAMPLE_PER_FILE = 5000000;
        internal const UInt32 MIN_SAMPLE_PER_FILE = 100000;
        internal const UInt32 DEFAULT_SAMPLE_PER_FILE = 500000;

        internal const UInt32 MAX_SIZE_PER_FILE = 800;
        internal const UInt32 MIN_SIZE_PER_FILE = 10;
        internal const UInt32 DEFAULT_SIZE_PER_FILE = 400;

        internal const UInt32 DEFAULT_SAMPLE_EXPORT_COUNT = 10000;

        internal const double MAX_FREE_SIZE_LIMIT = 10;
        internal const double MIN_FREE_SIZE_LIMIT = 1;
        internal const double DEFAULT_FREE_SIZE_LIMIT = 1;

        internal const string FILE_EXTENSION = "csv";
        private const System.Reflection.BindingFlags NON_PUBLIC_FIELDS_FLAGS = System.Reflection.BindingFlags.NonPublic ;

        /// <summary>
        /// Reads the trace object from the current project and returns null when the matcher
        /// rejects it, so callers can pass any object GUID.
        /// </summary>
        internal static IAutoSaveTraceConfigObject GetAutoSaveTraceConfigObject(Guid traceObjGuid, bool createIfNotFound)
        {
            IMetaObject traceMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.PSHelper.GetCurrentProjectHandle(), traceObjGuid);
            if (!_matcher.GetMatch(traceMetaObj.Object)) { return null; }
            return GetOrCreateAutoSaveTraceConfigObject(traceMetaObj, createIfNotFound);
        }

        /// <summary>
        /// Gets a writable copy, lets the callback change it, then commits it with SetObject; if
        /// the callback throws, nothing is committed.
        /// </summary>
        internal static void SetObject(int projectHandle, Guid autoSaveTraceConfigObjectGuid, Action<IMetaObject> callback)
        {
            IMetaObject metaObjToModify = APEnvironment.ObjectMgr.GetObjectToModify(projectHandle, autoSaveTraceConfigObjectGuid);
            callback(metaObjToModify);
            APEnvironment.ObjectMgr.SetObject(metaObjToModify, true, null);
        }

        /// <summary>
        /// Used as the divisor in TryGetTotalFreeSize; dividing by it three times turns a byte
        /// count into units of 1024³ bytes.
        /// </summary>
        internal const int THOUSAND = 1024;

        /// <summary>
        /// Shared filter that decides whether an object is a trace object; every public entry point
        /// checks it before touching configuration objects.
        /// </summary>
        private static TraceEditorMatcher _matcher = new TraceEditorMatcher();

        /// <summary>
        /// An existing configuration object is looked for first, so repeated calls do not add
        /// duplicates. Otherwise the parent must be an application, and creation is also refused
        /// while no online application exists or while it is logged in.
        /// </summary>
        internal static IAutoSaveTraceConfigObject GetOrCreateAutoSaveTraceConfigObject(IMetaObject traceMetaObj, bool createIfNotFound)
        {
            try
            {
                IAutoSaveTraceConfigObject autoSaveObj = TryFindAutoSaveTraceConfigObject(traceMetaObj);
                if (null != autoSaveObj) { return autoSaveObj; }

                int projectHandle = traceMetaObj.ProjectHandle;
                IMetaObject appMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, traceMetaObj.ParentObjectGuid);
                if (!(appMetaObj.Object is PELTELOR.ElreVia.ApplicationObject.IApplicationObject)) { return null; }

                if (createIfNotFound)
                {
                    IOnlineApplication onlineApp = APEnvironment.OnlineMgr.GetApplication(appMetaObj.ObjectGuid);
                    if (null == onlineApp || onlineApp.IsLoggedIn) { return null; }

                    Guid autoSaveTraceConfigObjectGuid = CreateAutoSaveTraceConfigObject(traceMetaObj, appMetaObj.ObjectGuid);

                    // Re-reads the object just created and configured, so the caller gets the read
                    // view with the defaults already applied.
                    return APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, autoSaveTraceConfigObjectGuid).Object as IAutoSaveTraceConfigObject;
                }
            }
            catch (InvalidObjectGuidException) { }
            // Reached when createIfNotFound is false, or when a GUID lookup raised
            // InvalidObjectGuidException, which is swallowed so callers only see null.
            return null;
        }

        /// <summary>
        /// Adds an empty configuration object under the application, reports it to the object
        /// factory, then fills in its fields in a separate modify-and-commit step. The object name
        /// is the new GUID without hyphens, e.g. 1b4e28ba-2fa1-11d2-883f-0016d3cca427 becomes
        /// 1b4e28ba2fa111d2883f0016d3cca427.
        /// </summary>
        private static Guid CreateAutoSaveTraceConfigObject(IMetaObject traceMetaObj, Guid applicationGuid)
        {
            int projectHandle = traceMetaObj.ProjectHandle;

            IAutoSaveTraceConfigObject autoSaveTraceConfigObj = new AutoSaveTraceConfigObject();
            Guid objectGuid = Guid.NewGuid();
            string strObjectName = objectGuid.ToString().Replace("-", "");
            Guid autoSaveTraceConfigObjectGuid = APEnvironment.ObjectMgr.AddObject(projectHandle, applicationGuid, objectGuid, autoSaveTraceConfigObj, strObjectName, -1);
            ObjectFactory.ObjectCreated(projectHandle, autoSaveTraceConfigObjectGuid);

            SetObject(projectHandle, autoSaveTraceConfigObjectGuid, (metaObjToModify) =>
            {
                IAutoSaveTraceConfigObject autoSaveTraceConfigObjToModify = metaObjToModify.Object as IAutoSaveTraceConfigObject;
                // InstanceId takes the GUID returned by AddObject, and TraceObjectGuid is the link
                // that TryFindAutoSaveTraceConfigObject matches on.
                autoSaveTraceConfigObjToModify.InstanceId = autoSaveTraceConfigObjectGuid;
                autoSaveTraceConfigObjToModify.TraceObjectGuid = traceMetaObj.ObjectGuid;

                // New objects start with auto-save off, split by sample count rather than size,
                // and no overwriting.
                autoSaveTraceConfigObjToModify.IsAutoSave = false;
                autoSaveTraceConfigObjToModify.OutputPath = GetDefaultOutputPath();
                autoSaveTraceConfigObjToModify.SamplePerFile = DEFAULT_SAMPLE_PER_FILE;
                autoSaveTraceConfigObjToModify.SizePerFile = DEFAULT_SIZE_PER_FILE;
                autoSaveTraceConfigObjToModify.IsSamperPerFile = true;
                autoSaveTraceConfigObjToModify.FreeSizeLimit = DEFAULT_FREE_SIZE_LIMIT;
                autoSaveTraceConfigObjToModify.IsOverWrite = false;
            });

            return autoSaveTraceConfigObjectGuid;
        }

        private static string GetDefaultOutputPath()
        {
            // Environment.SpecialFolder.Personal resolves to the current user's documents folder.
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        /// <summary>
        /// Returns the first sub-object of the trace's parent application whose TraceObjectGuid
        /// equals the trace's GUID. Returns null when the parent is not an application or when no
        /// sub-object matches. Every sibling is read, so the cost grows with the number of objects
        /// under the application.
        /// </summary>
        private static IAutoSaveTraceConfigObject TryFindAutoSaveTraceConfigObject(IMetaObject traceMetaObject)
        {
            int projecthandle = traceMetaObject.ProjectHandle;
            IMetaObject appMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(projecthandle, traceMetaObject.ParentObjectGuid);
            if (!(appMetaObj.Object is PELTELOR.ElreVia.ApplicationObject.IApplicationObject)) {
                return null;
            }
            
            foreach (Guid subObjGuid in appMetaObj.SubObjectGuids)
            {
                IMetaObject subMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(projecthandle, subObjGuid);
                
                IAutoSaveTraceConfigObject autoSaveTraceConfigObj = subMetaObj.Object as IAutoSaveTraceConfigObject;
                if (null != autoSaveTraceConfigObj)
                {
                    if (autoSaveTraceConfigObj.TraceObjectGuid.Equals(traceMetaObject.ObjectGuid))
                    {
                        return autoSaveTraceConfigObj;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns false, with freeSize left at 0, when the directory does not exist or no drive
        /// root matches its path root. Roots are compared case-insensitively; "D:\Logs" gives root
        /// "D:\", which matches the drive whose root directory is named "D:\".
        /// </summary>
        internal static bool TryGetTotalFreeSize(string value, out double freeSize)
        {
            freeSize = 0;
            if (Directory.Exists(value))
            {
                string rootPath = Path.GetPathRoot(value);
                foreach (DriveInfo driver in DriveInfo.GetDrives())
                {
                    if (driver.RootDirectory.Name.Equals(rootPath, StringComparison.OrdinalIgnoreCase))
                    {
                        // Converts bytes to units of 1024³ and rounds to two decimals, e.g.
                        // 5368709120 / 1024 / 1024 / 1024 = 5.00.
                        freeSize = Math.Round((double)driver.TotalFreeSpace / THOUSAND / THOUSAND / THOUSAND, 2);

                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the view's object through its GetObjectToRead method by reflection. It then builds
        /// the strings resource type from the view's own assembly, including non-public
        /// constructors. When that type is missing, the error is logged and the converter receives
        /// a null resource.
        /// </summary>
        internal static SignalValuesConverter CreateSignalValuesConverter(IView view) 
        {
            IMetaObject metaObj = Reflection.InvokeMethod(view, "GetObjectToRead", null) as IMetaObject;

            Type resourceType = view.GetType().Assembly.GetType("PELTELOR.ElreVia.Trace.Strings");
            object resource = null;
            if (resourceType == null)
            {
               APEnvironment.LogWrapper.ErrorFormat("PelreLin.FenlaRex.Trace.Utility", "Failed to get type: PELTELOR.ElreVia.Trace.Strings.");
            }
            else
            {
               resource = Reflection.CreateInstance(resourceType, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, new object[0]);
            }

            return new SignalValuesConverter(metaObj, resource);
        }

        /// <summary>
        /// Uses the parent object's GUID as the application GUID; the cast with as yields null when
        /// the manager returns something that is not an IOnlineApplication.
        /// </summary>
        internal static IOnlineApplication GetOnlineApplication(IMetaObject metaObject)
        {
            Guid applicationGuid = GetApplicationGuid(metaObject);
            return APEnvironment.OnlineMgr.GetApplication(applicationGuid) as IOnlineApplication;
        }
        
        private static Guid GetApplicationGuid(IMetaObject metaObject)
        {
            // Returns Guid.Empty when there is no stub for the parent GUID.
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(metaObject.ProjectHandle, metaObject.ParentObjectGuid);
            if (null != stub) 
            {
                return stub.ObjectGuid;
            }
            return Guid.Empty;
        }

        internal static bool IsDeviceTrace(IView view)
        {
            // The value returned by the reflected method is unboxed directly to bool.
            return (bool)Reflection.InvokeMethod(view, "IsDeviceTrace", null);
        }
        
        /// <summary>
        /// Accepts only IEditor views. metaObject can be set even when the result is false, which
        /// happens when the meta object or its Object is null.
        /// </summary>
        internal static bool GetMetaObject(IView view, out IMetaObject metaObject)
        {
            metaObject = null; 

            if (!(view is IEditor))
            {
                return false;
            }
                        
            metaObject = (view as IEditor).GetObjectToRead();

            return metaObject != null && metaObject.Object != null;
        }

        /// <summary>
        /// Depth-first search in collection order, checking each control before its children; the
        /// name comparison is case-sensitive. A control whose name matches but whose type is not T
        /// is still searched below. On a failed branch, the recursive call resets targetControl to
        /// null.
        /// </summary>
        internal static bool TryGetTargetControl<T>(Control.ControlCollection controls, string controlName , out T targetControl) where T : Control
        {
            targetControl = null;
            foreach (Control control in controls)
            {
                if (control != null) 
                {
                    if (control.Name.Equals(controlName, StringComparison.InvariantCulture) && control is T)
                    {
                        targetControl = control as T;
                        return true;
                    }
                    else if (control.Controls.Count > 0 && TryGetTargetControl(control.Controls, controlName , out targetControl)) 
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Entry point for creation by GUID; non-trace objects are skipped and the resulting object
        /// is discarded.
        /// </summary>
        internal static void TryCreateAutoSaveTraceConfigObject(int projectHandle, Guid objectGuid)
        {
            IMetaObject traceMetaObj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objectGuid);
            if (!_matcher.GetMatch(traceMetaObj.Object)) { return; }
            GetOrCreateAutoSaveTraceConfigObject(traceMetaObj, true);
        }

        /// <summary>
        /// The factory is created on first access and reused from the static field afterwards.
        /// </summary>
        private static IObjectFactory ObjectFactory
        {
            get
            {
                if (null == _objectFactory)
                {
                    _objectFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(TypeGuidConstants.GUID_DEVICE_OBJECT_FACTORY);
                }
                return _objectFactory;
            }
        }

        private static IObjectFactory _objectFactory = null;

        internal static void TryRemoveAutoSaveTraceConfigObject(IMetaObject metaObject)
        {
            // Removes only the companion configuration object of a matching trace and does nothing
            // when none is found.
            if (!_matcher.GetMatch(metaObject.Object)) { return; }
            IAutoSaveTraceConfigObject autoSaveTraceConfigObj = TryFindAutoSaveTraceConfigObject(metaObject);
            if (null == autoSaveTraceConfigObj) { return; }
            
            APEnvironment.ObjectMgr.RemoveObject(autoSaveTraceConfigObj.MetaObject.ProjectHandle, autoSaveTraceConfigObj.MetaObject.ObjectGuid);
        }

        /// <summary>
        /// Walks the direct sub-objects of the application node and finds or creates a
        /// configuration object for each trace among them. Creation still depends on the online
        /// application conditions in GetOrCreateAutoSaveTraceConfigObject.
        /// </summary>
        internal static void EnsureCreateAutoSaveTraceConfigObjects(IPSNode applicationNode)
        {
            int projectHandle = applicationNode.ProjectHandle;
            foreach (Guid objGuid in applicationNode.GetObject(false).MetaObject.SubObjectGuids)
            {
                IMetaObject subMetaObj= APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, objGuid);
                if (_matcher.GetMatch(subMetaObj.Object)) 
                {
                    GetAutoSaveTraceConfigObject(subMetaObj.ObjectGuid, true);
                }
            }
        }
    }
}
