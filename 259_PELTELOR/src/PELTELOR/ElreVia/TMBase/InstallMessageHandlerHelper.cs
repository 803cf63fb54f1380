/*
 * Installs a GenericMessageService built from a model's expected messages and unknown-message
 * handling, and later waits for it to finish, uninstalls it and checks the result. Install must
 * come first, and only once per instance: _service is never reset, so a second call throws.
 * CheckAndUninstall relies on the Finished event having set _bFinished, or else waits until it is
 * set or an abort is requested.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.TestManager.Execution;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.TMBase
{
    internal class InstallMessageHandlerHelper
    {
        private readonly InstallMessageHandlerModel _model;
        private readonly IEngine _engine;

        private GenericMessageService _service;
        private bool _bFinished;

        internal InstallMessageHandlerHelper(InstallMessageHandlerModel model, IEngine engine)
        {
            _model = model;
            _engine = engine;
        }

        public string Identifier
        {
            get { return _model.Identifier; }
        }


        public void Install(IExecutionContext context)
        {
            if (_service != null)
            {
                throw new InvalidOperationException("Messagehandler already installed");
            }
            _bFinished = false;
            _service = GenericMessageService.Create(_engine);
            _service.AddExpectedMessages(_model.ExpectedMessages);
            _service.UnknownMessageHandling = _model.UnknownMessageHandling;
            _service.Finished += (e, o) => { _bFinished = true; };
            _service.Install(context, false);
        }

        public void CheckAndUninstall(int nTimeoutMs, IExecutionContext3 context)
        {
            bool wasAborted = false;
            if (!_bFinished)
            {
                IExecutionContext4 ctx = context as IExecutionContext4;
                Debug.Assert(ctx != null, "Error in the application: IExecutionContext4 needed.");
                // A timeout of 0 turns into an unlimited wait (-1 below), and FinishOnError is set
                // only in that case.
                _service.FinishOnError = (nTimeoutMs == 0);
                Func<bool> FinishWhen = () =>
                {
                    if (_bFinished)
                    {
                        return true;
                    }
                    if (context.AbortRequested)
                    {
                        wasAborted = true; //prevent check for remaining expected messages;
                        return true;
                    }
                    return false;
                };
                int nUsedTimeout = (nTimeoutMs == 0) ? -1 : nTimeoutMs;
                APEnvironment.TestExecutionHelper.WaitForCondition(nUsedTimeout, FinishWhen, ctx);
            }
            // Uninstall runs before the abort check, so the service is removed whether the wait
            // ended by finishing, by abort or by timeout.
            _service.Uninstall();
            // After an abort, Check is skipped because the remaining expected messages were never
            // awaited.
            if (wasAborted)
            {
                throw new PELTELOR.ElreVia.TestManager.Execution.TestFailedException("Aborted by request!");
            }
            _service.Check();
        }
    }
}
