using System;
using PELTELOR.ElreVia.Core.Components;

using System.Collections.Generic;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    /// <summary>
    /// Event argument holding a (remote) message.
    /// </summary>
    [ReleasedClass]
    public class TestStepRemoteMessageEventArgs : EventArgs
    {
        #region attributes
        
        /// <summary>
        /// The array is kept as given; the IList view below wraps the same array, so Add or Remove
        /// on it throw NotSupportedException, while element writes change the original array.
        /// </summary>
        string[] _message;
        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of TestStepRemoteMessageEventArgs.
        /// </summary>
        public TestStepRemoteMessageEventArgs(string[] message)
        {
            _message = message;
        }
        #endregion

        #region properties

        /// <summary>
        /// Returns the message.
        /// </summary>
        public IList<string> Message
        {
            get
            {
                // An array converts to IList<string> implicitly; a null array gives a null list.
                return _message;
            }
        }
        #endregion
    }

    /// <summary>
    /// Event arguments for the DebuggerUpdate event.
    /// </summary>
    [ReleasedClass]
    public class DebuggerUpdateArgs : EventArgs
    {
        #region attributes
        private ITestDebugger _debugger;
        #endregion

        #region constructors

        /// <summary>
        /// Constructs a new instance of DebuggerUpdateArgs.
        /// </summary>
        public DebuggerUpdateArgs(ITestDebugger debugger)
        {
            // Stored without a check, so handlers should allow for a null debugger.
            _debugger = debugger;
        }
        #endregion

        #region properties

        /// <summary>
        /// Returns the test debugger
        /// </summary>
        public ITestDebugger Debugger
        {
            get
            {
                return _debugger;
            }
        }
        #endregion
    }
}
