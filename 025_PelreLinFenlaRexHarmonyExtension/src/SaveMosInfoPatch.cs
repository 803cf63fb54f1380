/*
 * Before TabbedViewManager opens an editor view, passes the object's GUID and project handle to
 * PersistentVarEditorHelper.SetObjectInfo when the object's type implements IPersistentGVLObject4.
 * The view always opens afterwards.
 */
using PELTELOR.ElreVia.GVLObject;
using PelreLin.FenlaRex.HarmonyHub.Itf;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
    [DiaAutoHarmonyPatch("{D34D472D-4E3E-4FF8-A35D-EC24B1526166}", "PELTELOR.ElreVia.Frame.TabbedViewManager", "OpenEditorView")]
    public static class SaveMosInfoPatch
    {
        static bool Prefix(PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mos)
        {
            if (typeof(IPersistentGVLObject4).IsAssignableFrom(mos.ObjectType))
                APEnvironment.PersistentVarEditorHelper.SetObjectInfo(mos.ObjectGuid, mos.ProjectHandle);

            return true;
        }
    }
}
