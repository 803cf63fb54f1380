namespace PelreLin.FenlaRex.ScriptEngineStub
{
    /// <summary>
    /// Sends the results of script jobs to the broker.
    /// </summary>
    internal interface IMessagePublisher : IMessageQueue
    {
        void Publish(string message);
    }
}
