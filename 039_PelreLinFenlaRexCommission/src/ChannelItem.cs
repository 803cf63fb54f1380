namespace PelreLin.FenlaRex.Commission
{
    /// <summary>
    /// Item of one commission point
    /// </summary>
    public class ChannelItem
    {
        /// <summary>
        /// Item of one commission point
        /// </summary>
        /// <param name="channelId">ID of commission point (3 in channel 03)</param>
        public ChannelItem(int channelId)
        {
            // The ID is zero-based, and only the displayed name adds one, so channel 0 is shown as
            // channel 1.
            ChannelId = channelId;
        }

        /// <summary>
        /// Custom ToString method
        /// </summary>
        public override string ToString()
        {
            // Adding one here keeps the shown number aligned with the CH prefix used in
            // GetDownloadParameters, so ID 2 shows as 3.
            return $"{Resources.CALIBRATION_CHANNEL} {ChannelId + 1}";
        }

        /// <summary>
        /// Gets the display name of the item
        /// </summary>
        public string DisplayName
        {
            get
            {
                return ToString();
            }
        }

        /// <summary>
        /// Gets the ID of the item
        /// </summary>
        public int ChannelId { get; private set; }
    }
}
