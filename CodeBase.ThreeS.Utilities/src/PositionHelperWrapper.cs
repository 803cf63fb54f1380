// Missing vendor code (CodeBase.ThreeS.Utilities), written for this build with only the members that 014 and 194 use;
// not the vendor's own file. Compiled into 013_CodeBase.
using System;

namespace CodeBase.ThreeS.Utilities
{
    /// <summary>
    /// Packs and splits editor positions through the position helper that the program sets at start (the host's
    /// layout), so the family's code does not depend on the host's static helper.
    /// </summary>
    public static class PositionHelperWrapper
    {
        private static IPositionHelper _positionHelper;

        public static void SetPositionHelper(IPositionHelper positionHelper)
        {
            _positionHelper = positionHelper;
        }

        public static long CombinePosition(long positionId, short positionOffset)
        {
            return Helper.CombinePosition(positionId, positionOffset);
        }

        public static void SplitPosition(long position, out long positionId, out short positionOffset)
        {
            Helper.SplitPosition(position, out positionId, out positionOffset);
        }

        private static IPositionHelper Helper
        {
            get
            {
                if (_positionHelper == null)
                    throw new InvalidOperationException("No position helper is set (the program sets it at start).");
                return _positionHelper;
            }
        }
    }
}
