namespace CodeBase.DeviceBinding
{
    /// <summary>
    /// A position is split into an id and a short offset.
    /// </summary>
    public interface IPositionable
    {
        /// <summary>
        /// Gets the position.
        /// </summary>
        /// <value>
        /// The position.
        /// </value>
        long Position { get; }

        /// <summary>
        /// Gets the position offset.
        /// </summary>
        /// <value>
        /// The position offset.
        /// </value>
        short PositionOffset { get; }
    }
}
