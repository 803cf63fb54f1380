/*
 * Finds project objects for the test report. It resolves the device or library-manager object
 * behind the first node selected in the primary project, or the object reached by a dotted path,
 * and it builds the dotted path of a given object. Both selection chains run GetSelectedNodes,
 * take element 0 and pass its project handle and GUID to GetObject. GetObject checks the stored
 * type before loading the object. Path lookup splits on dots and uses the first GUID the object
 * manager returns. The class also supplies regex title matchers and escaped HTML definition-list
 * fragments.
 */
using System;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.Utilities;
using static PELTELOR.ElreVia.TestDrvTestReport.Strings;

namespace PELTELOR.ElreVia.TestDrvTestReport
{
    internal class Common
    {
        internal static string GetCurrentDevicePath()
        {
            // An empty string results when nothing is selected or when the first selected node is
            // not a device.
            IDeviceObject device = GetSelectedDevice();
            if (device != null)
                return GetPath(device);

            return string.Empty;
        }

        /// <summary>
        /// The name is resolved against the primary project's handle, whatever project the object
        /// came from.
        /// </summary>
        internal static string GetPath(IObject obj)
        {
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            return APEnvironment.ObjectMgr.GetDottedFullName(project.Handle, obj.MetaObject.ObjectGuid);
        }

        internal static IDeviceObject GetSelectedDevice()
        {
            var selection = GetSelectedNodes();
            // Only the first selected node is considered; any further selection is ignored.
            if (selection != null && selection.Length >= 1)
                return GetSelectedDevice(selection[0]);

            return null;
        }

        internal static ISVNode[] GetSelectedNodes()
        {
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            // Returns null when no primary project is open, and the callers treat that as no
            // selection.
            if(project != null)
            {
                 return project.SelectedSVNodes;
            }
            return null;
        }

        internal static IDeviceObject GetSelectedDevice(ISVNode selectedSVNode)
        {
            return GetDevice(selectedSVNode.ProjectHandle, selectedSVNode.ObjectGuid);
        }

        internal static IDeviceObject GetDevice(int projectHandle, Guid guid)
        {
            return GetObject<IDeviceObject>(projectHandle, guid);
        }

        internal static string GetCurrentLibManPath()
        {
            ILibManObject libManager = GetSelectedLibraryManager();
            if (libManager != null)
                return GetPath(libManager);

            return string.Empty;
        }

        internal static ILibManObject GetSelectedLibraryManager()
        {
            var selection = GetSelectedNodes();
            if (selection != null && selection.Length >= 1)
                return GetSelectedLibManObject(selection[0]);

            return null;
        }

        internal static ILibManObject GetSelectedLibManObject(ISVNode selectedSVNode)
        {
            return GetLibMan(selectedSVNode.ProjectHandle, selectedSVNode.ObjectGuid);
        }

        internal static ILibManObject GetLibMan(int projectHandle, Guid guid)
        {
            return GetObject<ILibManObject>(projectHandle, guid);
        }

        internal static IDeviceObject GetDeviceFromPath(string path)
        {
            return GetObjectFromPath(path, GetDevice);
        }

        internal static ILibManObject GetLibManFromPath(string path)
        {
            return GetObjectFromPath(path, GetLibMan);
        }

        /// <summary>
        /// For example, "PLC.Device" is split into ["PLC", "Device"], and the first GUID found for
        /// those names is passed to the fetcher. The fetcher returns null if that object is not of
        /// the wanted type.
        /// </summary>
        private static TMetaObject GetObjectFromPath<TMetaObject>(string path, Fun2<int, Guid, TMetaObject> fetcher) 
            where TMetaObject : class
        {
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            int handle = project.Handle;

            string[] parts = path.Split('.');
            Guid[] guids = APEnvironment.ObjectMgr.GetAllObjects(project.Handle, parts);
            if (guids != null && guids.Length > 0)
            {
                var dev = fetcher(handle, guids[0]);
                return dev;
            }

            return null;
        }

        internal static TObject GetObject<TObject>(int projectHandle, Guid guid) where TObject : class
        {
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, guid);
            // The type is checked on the stub before GetObjectToRead loads the object, so an
            // object of another type is never loaded here and the method returns null.
            if (typeof(TObject).IsAssignableFrom(stub.ObjectType))
            {
                IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, guid);
                if (obj != null)
                {
                    return obj.Object as TObject;
                }
            }

            return null;
        }


        internal readonly static Predicate<string> MatchAlways = ignored => true;

        /// <summary>
        /// Works like Helper.CreateMatcher. An empty pattern matches everything, and any other
        /// pattern is an unanchored regex search.
        /// </summary>
        internal static Predicate<string> CreateMatcher(string stRegEx)
        {
            if (string.IsNullOrEmpty(stRegEx))
            {
                return MatchAlways;
            }
            else
            {
                return new Regex(stRegEx).IsMatch;
            }
        }

        internal static string DefinitionList(string term, object description)
        {
            // Both parts are escaped, and a null description gives an empty dd. For example
            // ("a<b", null) gives "<dt>a&lt;b</dt><dd></dd>".
            return "<dt>" + Quote(term) + "</dt><dd>" + Quote((description ?? "").ToString()) + "</dd>";
        }

        internal static string DefinitionList(string term, string pattern, params object[] args)
        {
            // The cast to object makes the call bind to the two-argument overload. A plain string
            // argument would match this params overload more closely and call it again.
            return DefinitionList(term, (object)string.Format(pattern, args));
        }

        internal static string Quote(string stOriginal)
        {
            // Null becomes an empty string. The characters <, >, &, " and ' are replaced by XML
            // entities.
            return System.Security.SecurityElement.Escape(stOriginal ?? "");
        }
    }
}
