/*
 * Editor watcher that matches an object only when it implements ISymbolConfigObject.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings.EditorWatcher
{
    internal class SymbolRightsEdtiorMatcher : BaseEditorWatcher
    {
        #region Override

        /// <summary>
        /// A null object fails the type test, so false is returned.
        /// </summary>
        public override bool GetMatch(IObject @object)
        {
            return @object is PELTELOR.ElreVia.SymbolConfigObject.ISymbolConfigObject;
        }

        
        #endregion Override
    }
}
