/*
 * Subscribes the symbol-rights matcher and event replacer to the editor page named
 * "SymbolConfigEditor"; the base subscriber supplies all behaviour, and only the target page name
 * is set here.
 */
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings.EditorWatcher
{
    [TypeGuid("{F20EE4C8-BF96-454C-BF62-E133A3EE1925}")]
    internal class SymbolConfigEditorEventReplacer : BaseDisposableSubscriber<SymbolRightsEdtiorMatcher, SymbolRightsEventReplacer>, IEditorEventReplaceSubscriber
    {
        protected override string TargetEditorPageName => "SymbolConfigEditor";

    }

}
