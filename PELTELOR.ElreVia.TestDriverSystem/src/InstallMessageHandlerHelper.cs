// The part's own code that was not shipped with it: the message handler that InstallMessageHandler installs and
// UninstallAndCheckMessageHandler checks and removes. Written for this build on the part's GenericMessageService.
using System;
using System.Threading;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager.Execution;
using PELTELOR.ElreVia.TestManager.MessageService;

namespace PELTELOR.ElreVia.TestDriverSystem
{
    /// <summary>
    /// A message service that answers the expected messages with their patterns' results and handles the others
    /// as configured, installed under an identifier until it is checked.
    /// </summary>
    internal class InstallMessageHandlerHelper
    {
        readonly GenericMessageService _service;

        public InstallMessageHandlerHelper(IEngine engine, string identifier, IMessagePatterns messages, UnknownMessageHandling unknown)
        {
            Identifier = identifier;
            _service = GenericMessageService.Create(engine);
            _service.UnknownMessageHandling = unknown;
            _service.AddExpectedMessages(messages);
        }

        /// <summary>The name the uninstall step gives to find this handler.</summary>
        public string Identifier { get; }

        /// <summary>Installs the service in front of the engine's message service.</summary>
        public void Install(IExecutionContext context)
        {
            _service.Install(context, false);
        }

        /// <summary>
        /// Waits up to <paramref name="nTimeoutMs"/> (none if not positive) for the expected messages, then
        /// uninstalls the service and fails the step for every expected message that did not come and every
        /// error recorded while it was installed.
        /// </summary>
        public void CheckAndUninstall(int nTimeoutMs, IExecutionContext3 context)
        {
            DateTime end = DateTime.Now.AddMilliseconds(Math.Max(nTimeoutMs, 0));
            while (!_service.IsFinished && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            _service.Uninstall();
            _service.Check();
        }
    }
}
