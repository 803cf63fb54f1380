/*
 * Locates the persistent variable list that belongs to a controller and tells whether it declares
 * any visible variables. From the controller's project-structure node it walks to the child of
 * type PlcLogicObject, then to that node's ApplicationObject child. It then scans the
 * application's sub-objects for the first one whose type implements IPersistentGVLObject4,
 * returning Guid.Empty when none does. ExistOldVariables uses that guid to inspect the signature
 * from the application's precompile context.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.RetainSetting.ViewModel
{ 
    internal static class PersistentSettingHelper
    {
        public static Guid GetPersistentObjectGuid(PELTELOR.ElreVia.DeviceObject.IDeviceObject5 deviceObjectToRead)
        {
            var controllerNode = APEnvironment.PSHelper.FindNode(deviceObjectToRead.MetaObject.ObjectGuid, deviceObjectToRead.MetaObject.ProjectHandle);
            var logicNode = FindChlidByType(controllerNode, "PlcLogicObject");
            var appNode = FindChlidByType(logicNode, "ApplicationObject");
            return GetPersistentObjectGuid(appNode.ObjectGuid, appNode.ProjectHandle);
        }

        private static IPSNode FindChlidByType(IPSNode parentNode, string typeName)
        {
            // A null parent yields null, so a missing level in the chain passes null down to the
            // next lookup.
            if (parentNode == null)
            {
                return null;
            }
            var children = APEnvironment.PSHelper.GetChildren(parentNode.ProjectHandle, parentNode.ObjectGuid);
            foreach (var c in children)
            {
                // Matches the exact type name and returns the first such child; null when none
                // matches.
                if (c.ObjectType.Name == typeName)
                {
                    return c;
                }
            }
            return null;
        }

        public static Guid GetPersistentObjectGuid(Guid applicationGuid, int projectHandle)
        {
            var appStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, applicationGuid);
            foreach (var subObjectGuid in appStub.SubObjectGuids)
            {
                var subObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, subObjectGuid);
                // Matches by interface assignability, so any object type implementing
                // IPersistentGVLObject4 counts; only the first in sub-object order is returned.
                if (typeof(IPersistentGVLObject4).IsAssignableFrom(subObject.ObjectType))
                {
                    return subObjectGuid;
                }
            }
            return Guid.Empty;
        }
        public static bool ExistOldVariables(IDeviceObject5 controllerObject)
        {
            var guid = PersistentSettingHelper.GetPersistentObjectGuid(controllerObject);
            // No persistent object means there are no variables to report.
            if (guid == Guid.Empty) return false;

            var objectToRead = APEnvironment.ObjectMgr.GetObjectToRead(APEnvironment.Engine.Projects.PrimaryProject.Handle, guid);
            var obj = objectToRead.Object;
            // The signature is taken from the precompile context of the persistent object's
            // parent, keyed by the persistent object's guid.
            var persistentContext = APEnvironment.LanguageModelMgr.GetPrecompileContext(obj.MetaObject.ParentObjectGuid);
            ISignature persistentInterface = persistentContext.GetSignature(guid);
            if (persistentInterface == null)
            {
                // A missing signature counts as having no variables.
                return false;
            }
            // Variables carrying the hide attribute are skipped. Example: two variables, both
            // hidden, give false; add one without the attribute and the result is true.
            return persistentInterface.All.Where(var => !var.Attributes.Contains("hide")).ToList().Any();
        }

    }
}
