// Written for this build: the older object driver's helpers (not shipped with 266): objects and structured-view nodes
// by dotted path through the test manager's execution helper, and the small parsers its test cases use.
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMObjects
{
    static class Utilities
    {
        static readonly Guid ExecutionHelperGuid = new Guid("{DA4C9DA1-2AEA-4677-9C8F-8697C36744B8}");
        static ITestExecutionHelper s_execution;

        static ITestExecutionHelper Execution
        {
            get { return s_execution ?? (s_execution = ComponentManager.Singleton.CreateInstance<ITestExecutionHelper>(ExecutionHelperGuid)); }
        }

        public static ISVNode FindSVNodeByPath(int nProjectHandle, string stPath)
        {
            return Execution.FindSVNodeByPath(nProjectHandle, stPath);
        }

        public static ISVNode FindSVNodeByPathNoThrow(int nProjectHandle, string stPath)
        {
            return Execution.FindSVNodeByPathNoThrow(nProjectHandle, stPath);
        }

        public static IStructuredView FindUniqueSVNodeAndAccordingStructuredView(int nProjectHandle, string stPath, out ISVNode optSVNode)
        {
            return Execution.FindUniqueSVNodeAndAccordingStructuredView(nProjectHandle, stPath, out optSVNode);
        }

        public static IStructuredView GetStructuredView(int nProjectHandle, bool bDevicesSV)
        {
            return Execution.GetStructuredView(nProjectHandle, bDevicesSV);
        }

        /// <summary>The object manager's dotted path of the node's object.</summary>
        public static string GetSVNodeFullPath(ISVNode node)
        {
            return Execution.GetObjectManagerFullPath(node);
        }

        /// <summary>The one object of that dotted path; a failure when there is none or more than one.</summary>
        public static IMetaObjectStub FindUniqueObjectByPath(int nProjectHandle, string stPath)
        {
            Guid[] found = Execution.GetGuidOfObjectsByName(nProjectHandle, stPath);
            if (found == null || found.Length == 0)
                throw new TestPreconditionsException(string.Format(Strings.ObjectNotFoundError_Pattern, stPath));
            if (found.Length > 1)
                throw new TestPreconditionsException(string.Format(Strings.ObjectPathNotUnique_Pattern, stPath, found.Length));
            return APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, found[0]);
        }

        /// <summary>The type guid of the object's class; Guid.Empty when it has none.</summary>
        public static Guid TypeGuidFromPublicObject(object obj)
        {
            object[] attributes = obj.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false);
            return attributes.Length == 0 ? Guid.Empty : ((TypeGuidAttribute)attributes[0]).Guid;
        }

        public static bool TryParse(string stText, out Guid guid)
        {
            return Guid.TryParse(stText, out guid);
        }
    }
}
