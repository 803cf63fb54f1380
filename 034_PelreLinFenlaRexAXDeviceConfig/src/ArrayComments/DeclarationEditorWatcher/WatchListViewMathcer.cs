/*
 * Accepts objects that are POUs, POU methods, or any of the three GVL kinds tested here; GetMatch
 * returns false for every other object. Watchers built on this matcher therefore act only on those
 * editors.
 */
using PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.POUObject;

namespace PelreLin.FenlaRex.AXDeviceConfig.ArrayComments.DeclarationEditorWatcher
{
    class WatchListViewMathcer : BaseEditorWatcher, IEditorWatcherSubscriber
    {
        public override bool GetMatch(IObject @object)
        {
            return IsPOuObject(@object) || IsGVLObject(@object);
        }

        private static bool IsGVLObject(IObject @object)
        {
            return @object is ITasklocalGVLObject || @object is IPersistentGVLObject || @object is IGVLObject;
        }

        private static bool IsPOuObject(IObject @object)
        {
            return @object is IPOUObject || @object is IPOUMethodObject;
        }
    }
}
