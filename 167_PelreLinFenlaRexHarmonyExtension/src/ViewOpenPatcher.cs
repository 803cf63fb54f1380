/*
 * Hooks patching to view-open events. DoPatching ignores targets that are not views, runs the base
 * patching only for views implementing IDeviceEditorFrame, and discards any HarmonyException that
 * patching throws.
 */
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using System.ComponentModel.Composition;

namespace PelreLin.FenlaRex.HarmonyExtension.HideRedundantNetworkAdapterPatch
{
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{EF52C3C5-1337-45A9-B63A-B4076B9EB75B}")]
    public class ViewOpenPatcher : DIAPatcher<ViewOpenPatcher>
    {
        public ViewOpenPatcher() : base(EventId.ViewOpened)
        {
        }

        protected override void DoPatching(object targetObj)
        {
            if (!(targetObj is IView view))
            {
                return;
            }

            try
            {
                if (view is IDeviceEditorFrame)
                {
                    // Passes the original target object to the base implementation, not the cast
                    // view.
                    base.DoPatching(targetObj);
                }
            }
            catch (HarmonyException)
            {
            }
        }
    }
}
