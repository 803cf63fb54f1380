/*
 * Mutable data holder for one navigation target: an object stub, a position and length, a position
 * id, view info, a pure-view flag and a display name.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.AXDeviceConfig.NavigateForwardBackward
{
    public class NavigatePosition
    {
        public IMetaObjectStub MetaObjectStub { get; set; }
        public long Position { get; set; }
        public int Length { get; set; }
        public long PositionId { get; set; }
        public bool IsPureView { get; set; }
        public IViewInfo ViewInfo { get; set; }
        public string DisplayName { get; set; }
    }
}
