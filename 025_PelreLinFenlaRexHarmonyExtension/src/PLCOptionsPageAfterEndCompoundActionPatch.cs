/*
 * Replaces the PLC options page's handler for the end of a compound undo action with a deferred
 * reload. The prefix queues ReloadEditors on the current dispatcher and skips the original.
 * ReloadEditors reads the page's private flags by reflection, reloads open editors hosted by the
 * page's device object, and then calls the page's own Reload.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceEditorPatch
{
  [PelreLin.FenlaRex.HarmonyHub.Itf.DiaAutoHarmonyPatch("{D8FFEF58-3856-472B-9DD9-2FBC8B61F70F}", "PELTELOR.ElreVia.DeviceCommunicationEditor.PLCOptionsPage", "_undoMgr_AfterEndCompoundAction")]
  internal static class PLCOptionsPageAfterEndCompoundActionPatch
  {
    #region Private Methods

    private static void ReloadEditors(object instance)
    {
      // While a reload is already active, nothing is done, including the page Reload below.
      if ((bool)PelreLin.FenlaRex.CommonUtilities.Reflection.GetPrivateFieldValue(instance, "_bReloadActive"))
      {
        return;
      }

      if ((bool)PelreLin.FenlaRex.CommonUtilities.Reflection.GetPrivateFieldValue(instance, "_bReloadEditors"))
      {
        // The flag is cleared before the editors reload, so a later pass skips them unless the
        // flag is set again.
        PelreLin.FenlaRex.CommonUtilities.Reflection.SetPrivateFieldValue(instance, "_bReloadEditors", false);
        IDeviceEditorFrame deviceEditorFrame = (IDeviceEditorFrame)PelreLin.FenlaRex.CommonUtilities.Reflection.GetPrivateFieldValue(instance, "_deviceEditor");
        IDeviceObject deviceObject = deviceEditorFrame.GetDeviceObject(false);
        IEditor[] editors = SystemInstances.Engine.EditorManager.GetEditors();
        ReloadEditor(instance, deviceObject, editors);
      }

      try
      {
        // Runs whether or not any editors were reloaded; any exception thrown by Reload is
        // swallowed.
        PelreLin.FenlaRex.CommonUtilities.Reflection.InvokeMethod(instance, "Reload", Array.Empty<object>());
      }
      catch
      {
      }
    }

    private static void ReloadEditor(object instance, IDeviceObject deviceObject, IEditor[] editors)
    {
      if (deviceObject == null)
      {
        return;
      }

      foreach (IEditor editor in editors)
      {
        // Each editor is resolved to its host stub through the page's private static GetHostStub.
        // An editor is reloaded only if the stub's GUID matches the device object and the stub's
        // type is a device object or an explicit connector.
        IMetaObjectStub metaObjectStub = (IMetaObjectStub)PelreLin.FenlaRex.CommonUtilities.Reflection.InvokePrivateStaticMethod(instance, "GetHostStub", new object[] { editor.ProjectHandle, editor.ObjectGuid });
        if (metaObjectStub.ObjectGuid == ((IObject)deviceObject).MetaObject.ObjectGuid)
        {
          if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType) || typeof(IExplicitConnector).IsAssignableFrom(metaObjectStub.ObjectType))
          {
            editor.Reload();
          }
        }
      }
    }

    private static bool Prefix(object __instance)
    {
      System.Windows.Threading.Dispatcher.CurrentDispatcher.InvokeAsync(() =>
      {
        ReloadEditors(__instance);
      });

      return false;
    }

    #endregion Private Methods
  }
}
