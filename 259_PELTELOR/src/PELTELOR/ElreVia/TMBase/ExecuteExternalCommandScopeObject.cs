/*
 * Ties an external process and the receiver that collects its standard output to a disposable
 * scope with its own identifier, so that leaving the scope ends the process. Dispose kills the
 * process and waits for it, then detaches the receiver's handler from OutputDataReceived and
 * closes the process, swallowing any exception at each step.
 */
using System;
using System.Diagnostics;

namespace PELTELOR.ElreVia.TMBase
{
    /// <summary>
    /// ScopeObject for execution of external command.
    ///</summary>
    internal class ExecuteExternalCommandScopeObject : IDisposable
    {
        private readonly Process _process;
        private readonly OutputReceiver _receiver;
        private readonly string _stIdentifier;

        internal ExecuteExternalCommandScopeObject(Process process, OutputReceiver receiver)
        {
            this._process = process;
            this._receiver = receiver;
            // A new GUID string per instance, so two scopes around the same process still get
            // different identifiers.
            this._stIdentifier = Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Identifier
        /// </summary>
        public string Identifier
        {
            get
            {
                return _stIdentifier;
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // cleanup
            if (_process != null)
            {
                //first try to kill the process
                try
                {
                    // Kill throws if the process has already exited; the empty catch lets Dispose
                    // still detach the handler and close the process.
                    _process.Kill();
                    _process.WaitForExit();
                }
                catch
                {
                }

                if (_receiver != null)
                {
                    //remove EventHandler from process
                    try
                    {
                        _process.OutputDataReceived -= _receiver.DataReceivedEvent;
                    }
                    catch
                    {
                    }
                }

                try
                {
                    _process.Close();
                }
                catch
                {
                    //ignore
                }
            }
        }
    }
}
