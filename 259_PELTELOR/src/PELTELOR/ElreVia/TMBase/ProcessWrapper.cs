using System.Diagnostics;

namespace PELTELOR.ElreVia.TMBase
{
    /// <summary>
    /// Wrapper class for Process and OutputReceiver
    /// </summary>
    internal class ProcessWrapper
    {
        /// <summary>
        /// Only holds references; it neither disposes the process nor detaches the receiver.
        /// </summary>
        private readonly Process _process;
        private readonly OutputReceiver _receiver;


        /// <summary>
        /// The receiver is expected to be already subscribed to this process's output events.
        /// </summary>
        internal ProcessWrapper(Process process, OutputReceiver receiver)
        {
            this._process = process;
            this._receiver = receiver;
        }


        /// <summary>
        /// Process
        /// </summary>
        internal Process Process
        {
            get
            {
                return _process;
            }
        }

        /// <summary>
        /// Receiver for async redirection of stdout
        /// </summary>
        internal OutputReceiver Receiver
        {
            get
            {
                return _receiver;
            }
        }
    }
}
