/*
 * Watches editors matched by SymbolRightsEdtiorMatcher and hooks the build buttons on the page
 * named SymbolConfigEditor.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher.SymbolConfigEditor
{
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Components;

    using PelreLin.FenlaRex.AXDeviceConfig.RightSettings.EditorWatcher;

    [TypeGuid("{7B27F6DF-A1AF-42EC-8F7D-1DAAF9C4F413}")]
    internal class SymbolConfigEditorOpenWatcher : BaseDisposableSubscriber<SymbolRightsEdtiorMatcher, SymbolConfigEditorBuildBtnEventReplacer>
    {
        protected override string TargetEditorPageName => "SymbolConfigEditor";
    }
}
