/*
 * Adds a filter to the navigator control that hides every node whose object type implements
 * IAutoSaveTraceConfigObject, and supplies no extra rendering.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.NavigatorControl;
using PelreLin.FenlaRex.Trace.Itf;

namespace PelreLin.FenlaRex.Trace
{
    [TypeGuid("{CBCDFE29-6D33-4DBE-9544-E0BC38F27F53}")]
    internal class NavigatorControlExtension : INavigatorControlExtension
    {
        public NavigatorControlFilterCallback GetAdditionalFilterCallback(INavigatorControl control)
        {
            return DeltaTraceAutoSaveConfigCtrlFilterCallback;
        }

        public NavigatorRenderingCallback GetAdditionalRenderingCallback(INavigatorControl control)
        {
            return null;
        }

        private bool DeltaTraceAutoSaveConfigCtrlFilterCallback(INavigatorControl control, IMetaObjectStub metaObject, object data)
        {
            // Returning false excludes the node; nodes of every other type are kept.
            return !typeof(IAutoSaveTraceConfigObject).IsAssignableFrom(metaObject.ObjectType);
        }
    }
}
