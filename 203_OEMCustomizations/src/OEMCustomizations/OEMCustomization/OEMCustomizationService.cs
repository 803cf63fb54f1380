/*
 * Decides whether an editor page is shown: a configuration option forces it visible, otherwise
 * handlers of the page appearance event receive the object's meta stub as sender, and the args'
 * Visible value is copied back through the ref flag.
 */
namespace OEMCustomizations.OEMCustomization
{
  using System;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.DeviceEditor;
  using Waa.Utilities;

  [SystemInterface("OEMCustomizations.IOEMCustomizationService")]
  [TypeGuid("1a0b2fd6-70a9-4364-bb00-4074e2f8e751")]
  public class OEMCustomizationService : IOEMCustomizationService
  {
    public event EventHandler<PageAppearanceArgs> PageAppearenceEvent;

    public void AppearanceCallback(int nProjectHandle, Guid objectGuid, IBaseDeviceEditor editor, IEditorPage page, ref bool bShowEditor)
    {

      if (ConfigurationOptions.ShowAllDeviceAppearances.Value)
      {
        bShowEditor = true;
        return;
      }

      // With no handlers the caller's flag is left as it came.
      if (PageAppearenceEvent != null)
      {
        var pageArgs = new PageAppearanceArgs(editor, page, bShowEditor);

        var metaObj = AP.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);

        PageAppearenceEvent(metaObj, pageArgs);

        bShowEditor = pageArgs.Visible;
      }
    }   

  }
}
