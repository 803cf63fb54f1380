/*
 * Applies this patcher's Harmony patches when a view opens, but only for POU editor views; other
 * targets are ignored. A HarmonyException raised while patching is caught here and not passed on.
 */
using System.ComponentModel.Composition;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using HarmonyLib;
using PELTELOR.ElreVia.POUEditor;

namespace PelreLin.FenlaRex.HarmonyExtension.PouEditorPatch
{
    [Export(typeof(IDIAPatcher))]
    [DiaPatcher("{F88FFDEB-E0BE-4BF4-9556-C688323124FD}")]
    public class ViewOpenPatcher : DIAPatcher<ViewOpenPatcher>
    {
        public ViewOpenPatcher() : base(EventId.ViewOpened)
        { }
        protected override void DoPatching(object targetObj)
        {
            if (targetObj is not IView view)
                return;
            try
            {
                if (view is IPOUEditor)
                {
                    base.DoPatching(targetObj);
                }
            }
            catch (HarmonyException)
            {
            }
        }

    }
}
