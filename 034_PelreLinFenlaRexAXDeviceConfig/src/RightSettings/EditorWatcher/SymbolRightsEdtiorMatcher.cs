using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.AXDeviceConfig.RightSettings.EditorWatcher
{
    /// <summary>
    /// Matches any object that is a symbol configuration object, regardless of its device.
    /// </summary>
    internal class SymbolRightsEdtiorMatcher : BaseEditorWatcher
    {
        #region Override

        public override bool GetMatch(IObject @object)
        {
            return @object is _3S.ElreVia.SymbolConfigObject.ISymbolConfigObject;
        }

        
        #endregion Override
    }
}
