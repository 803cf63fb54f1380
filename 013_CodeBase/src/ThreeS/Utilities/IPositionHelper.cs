namespace CodeBase.ThreeS.Utilities
{
    public interface IPositionHelper
    {
        /// <summary>
        /// Packs an id and an offset into one long; SplitPosition performs the reverse, so both
        /// must use the same layout.
        /// </summary>
        long CombinePosition(long positionId, short positionOffset);

        /// <summary>
        /// Splits the position.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="positionId">The position identifier.</param>
        /// <param name="positionOffset">The position offset.</param>
        void SplitPosition(long position, out long positionId, out short positionOffset);
    }
}
