namespace PelreLin.FenlaRex.ScriptEngineStub
{
    /// <summary>
    /// Names on the broker. A client sends a script job to JOB_EXCHANGE with the routing key of
    /// the IDE process it means ("dia.ax.pid.&lt;process id&gt;"); the result comes back on
    /// RESULT_EXCHANGE with the same routing key.
    /// </summary>
    internal static class MessageQueueConstants
    {
        public const string JOB_EXCHANGE = "dia.ax.script";
        public const string RESULT_EXCHANGE = "dia.ax.result";
    }
}
