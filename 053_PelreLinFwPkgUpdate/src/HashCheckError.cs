namespace PelreLin.FwPkg.Update
{
    /// <summary>
    /// Class of File Hash Error
    /// </summary>
    public class HashCheckError : IHashCheckError
    {
        /// <summary>
        /// HashCheckError Constructor
        /// </summary>
        /// <param name="itemId">Error File Object ID</param>
        /// <param name="msg">Error Message</param>
        public HashCheckError(ulong itemId, string msg)
        {
            // Both values are set only here, so an error keeps the item and message it was created
            // with.
            this.ItemId = itemId;
            this.Message = msg;
        }

        /// <summary>
        /// Property of Error File Object ID
        /// </summary>
        public ulong ItemId { get; private set; }

        /// <summary>
        /// Property of Error Message
        /// </summary>
        public string Message { get; private set; }
    }
}
