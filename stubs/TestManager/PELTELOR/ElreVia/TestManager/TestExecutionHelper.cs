// Stand-in of the host's test manager plug-in (type TestExecutionHelper): a plain replacement so the test drivers compile and run; not the real host.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// Finds the objects a step names in the project (by their dotted path, e.g. "Device.PLC_Logic.App") and waits. The
    /// stand-in host has one structured view of a project, its project structure: the members about nodes use it.
    /// </summary>
    [TypeGuid("{DA4C9DA1-2AEA-4677-9C8F-8697C36744B8}")]
    public class TestExecutionHelper : ITestExecutionHelper2
    {
        static IObjectManager ObjectMgr => SystemInstances.ObjectMgr;

        /// <summary>The objects whose dotted path ends with the name (the whole path, or its last names); none for an empty name.</summary>
        public Guid[] GetGuidOfObjectsByName(int projectHandle, string objectName)
        {
            if (string.IsNullOrEmpty(objectName))
                return new Guid[0];
            return ObjectMgr.GetAllObjects(projectHandle, objectName.Split('.')) ?? new Guid[0];
        }

        public Guid[] GetObjectsByNamePath(int nProjectHandle, string stDottedObjectName, Type objectType)
        {
            return GetGuidOfObjectsByName(nProjectHandle, stDottedObjectName)
                .Where(g => objectType == null || objectType.IsAssignableFrom(ObjectMgr.GetMetaObjectStub(nProjectHandle, g).ObjectType))
                .ToArray();
        }

        /// <summary>The one object of that path whose type is one of the allowed ones (any with none given); null when there is none or more than one.</summary>
        public IMetaObject GetObjectByName(int projectHandle, string objectName, bool toModify, params Type[] allowedTypes)
        {
            Guid[] found = GetGuidOfObjectsByName(projectHandle, objectName).Where(g =>
            {
                Type type = ObjectMgr.GetMetaObjectStub(projectHandle, g).ObjectType;
                return allowedTypes == null || allowedTypes.Length == 0 || allowedTypes.Any(t => t.IsAssignableFrom(type));
            }).ToArray();
            if (found.Length != 1)
                return null;
            return toModify ? ObjectMgr.GetObjectToModify(projectHandle, found[0]) : ObjectMgr.GetObjectToRead(projectHandle, found[0]);
        }

        public ISVNode FindSVNodeByPath(int iProjectHandle, string stPath)
        {
            ISVNode node = FindSVNodeByPathNoThrow(iProjectHandle, stPath);
            if (node == null && !string.IsNullOrEmpty(stPath))
                throw new TestFailedException("The object '" + stPath + "' is not shown in a structured view.");
            return node;
        }

        /// <summary>The node of the one object of that dotted path in the project's structure (the stand-in's one view); null for an empty path, or none or several objects.</summary>
        public ISVNode FindSVNodeByPathNoThrow(int iProjectHandle, string stPath)
        {
            if (string.IsNullOrEmpty(stPath))
                return null;
            Guid[] found = GetGuidOfObjectsByName(iProjectHandle, stPath);
            if (found.Length != 1)
                return null;
            return ObjectMgr.GetProjectStructure(iProjectHandle).FindNode(found[0], true) as ISVNode;
        }

        /// <summary>The node of the path (none for an empty path) and its view; the project's view for no node.</summary>
        public IStructuredView FindUniqueSVNodeAndAccordingStructuredView(int iProjectHandle, string stPath, out ISVNode optSVNode)
        {
            optSVNode = FindSVNodeByPath(iProjectHandle, stPath);
            return optSVNode != null ? optSVNode.StructuredView : GetStructuredView(iProjectHandle, false);
        }

        /// <summary>The dotted path of the node's object.</summary>
        public string GetObjectManagerFullPath(ISVNode svnode)
        {
            return ObjectMgr.GetDottedFullName(svnode.ProjectHandle, svnode.ObjectGuid);
        }

        /// <summary>The project's structure: the stand-in has one view of all objects, for devices and POUs alike.</summary>
        public IStructuredView GetStructuredView(int nProjectHandle, bool bDevicesSV)
        {
            return ObjectMgr.GetProjectStructure(nProjectHandle) as IStructuredView;
        }

        public bool IsObjectInDeviceStructuredView(IMetaObjectStub mos)
        {
            return false;
        }

        /// <summary>Waits until the condition (a delegate without parameters returning bool) holds, or fails after the timeout (ms).</summary>
        public void WaitForCondition(int timeout, Delegate condition, IExecutionContext4 context)
        {
            var watch = Stopwatch.StartNew();
            while (!(bool)condition.DynamicInvoke())
            {
                if (watch.ElapsedMilliseconds >= timeout)
                    throw new TestFailedException("The condition was not met within " + timeout + " ms.");
                Wait(10, context);
            }
        }

        /// <summary>Waits the delay (ms), keeping the window messages going.</summary>
        public void Wait(int delay, IExecutionContext4 context)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < delay)
            {
                Application.DoEvents();
                Thread.Sleep(Math.Max(0, Math.Min(10, delay - (int)watch.ElapsedMilliseconds)));
            }
        }
    }
}
