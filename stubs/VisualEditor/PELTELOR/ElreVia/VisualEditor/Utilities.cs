// Stand-in half of the host's visual editor plug-in (type Utilities): compiled into part 138 beside its
// fragment files, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>Helpers of the visual editor over visualizations, applications and devices.</summary>
    internal static class Utilities
    {
        /// <summary>The elements of the visualization (the stand-in's elements hold no groups: the list is flat).</summary>
        public static IEnumerable<IVisualElem> GetElementListFlatIfPossible(IVisualObject visualObject)
        {
            return visualObject.VisualElemList;
        }

        /// <summary>Runs the action on the primary (user interface) thread, without waiting for it.</summary>
        public static void InvokeInPrimaryAsync(Action action)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            APEnvironment.Engine.InvokeInPrimaryThread(action, null, true);
        }

        /// <summary>
        /// Whether the compiler define is set for the application. The stand-in host keeps no compiler defines for
        /// an application (it has no build properties), so none is set.
        /// </summary>
        public static bool IsCompilerDefineSet(string stDefine, int nProjectHandle, Guid applicationGuid)
        {
            if (string.IsNullOrEmpty(stDefine))
                throw new ArgumentException("No define given.", "stDefine");
            return false;
        }

        /// <summary>The device the object lies below (the object itself when it is one); null when it lies below none.</summary>
        public static IDeviceObject GetParentDevice(IMetaObjectStub mos)
        {
            if (mos == null)
                throw new ArgumentNullException("mos");
            for (IMetaObjectStub current = mos; current != null; )
            {
                if (typeof(IDeviceObject).IsAssignableFrom(current.ObjectType))
                    return APEnvironment.ObjectMgr.GetObjectToRead(current.ProjectHandle, current.ObjectGuid).Object as IDeviceObject;
                current = current.ParentObjectGuid == Guid.Empty ? null : APEnvironment.ObjectMgr.GetMetaObjectStub(current.ProjectHandle, current.ParentObjectGuid);
            }
            return null;
        }

        /// <summary>The application the object lies in (the object itself when it is one), or Guid.Empty.</summary>
        public static Guid GetApplicationGuid(int nProjectHandle, Guid objectGuid)
        {
            IMetaObjectStub application = CollectorUtils.GetParentApplicationIf(nProjectHandle, objectGuid);
            return application == null ? Guid.Empty : application.ObjectGuid;
        }
    }
}
