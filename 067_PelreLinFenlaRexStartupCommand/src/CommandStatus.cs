namespace PelreLin.FenlaRex.StartupCommand
{
    /// <summary>
    /// Execution state of one startup command.
    /// </summary>
    public enum CommandStatus
    {
        /// <summary>
        /// Command is not executed
        /// </summary>
        None = 0,

        /// <summary>
        /// Command is running
        /// </summary>
        Running,

        /// <summary>
        /// Command is executed successfully
        /// </summary>
        Success,

        /// <summary>
        /// Command is executed failed
        /// </summary>
        Failed
    }
}
