/*
 * Adapter that satisfies IPositionHelper by forwarding both calls unchanged to the static
 * PositionHelper utilities, so callers can depend on the interface.
 */
using CodeBase.ThreeS.Utilities;

namespace MasterTool
{
    class PositionHelper : IPositionHelper
    {
        public long CombinePosition(long positionId, short positionOffset)
            => PELTELOR.ElreVia.Utilities.PositionHelper.CombinePosition(positionId, positionOffset);

        public void SplitPosition(long position, out long positionId, out short positionOffset)
            => PELTELOR.ElreVia.Utilities.PositionHelper.SplitPosition(position, out positionId, out positionOffset);
    }
}
