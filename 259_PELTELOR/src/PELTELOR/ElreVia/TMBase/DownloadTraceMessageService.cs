/*
 * Message service that makes every error or warning fail the test by throwing TestFailedException,
 * drops information messages and answers prompts with the given default, so nothing waits on a
 * user. Create picks the subclass that matches the newest IMessageService version the engine's
 * service implements.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TMBase
{
    internal class DownloadTraceMessageService : IMessageService
    {
        /// <summary>
        /// Protected, so instances come only from Create or from the versioned subclasses.
        /// </summary>
        protected DownloadTraceMessageService()
        {
        }

        internal static DownloadTraceMessageService Create(IEngine engine)
        {
            var msgService = engine.MessageService;
            // The tests run from the newest interface down and the first match wins; a service
            // that matches none of them gets this base class.
            if (msgService is IMessageService6)
                return new DownloadTraceMessageService6();
            if (msgService is IMessageService5)
                return new DownloadTraceMessageService5();
            if (msgService is IMessageService4)
                return new DownloadTraceMessageService4();
            if (msgService is IMessageService3)
                return new DownloadTraceMessageService3();
            if (msgService is IMessageService2)
                return new DownloadTraceMessageService2();
            return new DownloadTraceMessageService();
        }

        public void Error(string stMessage)
        {
            throw new TestFailedException("Error: " + stMessage);
        }

        public void Warning(string stMessage)
        {
            // Even a warning aborts the test.
            throw new TestFailedException("Unexpected warning: " + stMessage);
        }

        public void Information(string stMessage)
        {
        }

        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult)
        {
            return defaultResult;
        }

        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection)
        {
            // Every entry of the selection array is false, one per item; a null items array throws
            // NullReferenceException here.
            selection = new bool[items.Length];
            return defaultResult;
        }
    }
}
