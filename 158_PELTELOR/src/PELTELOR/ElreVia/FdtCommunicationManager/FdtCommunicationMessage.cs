/*
 * Provides a message category titled "FDT Communication" with no icon, and a message type whose
 * text shows a method name followed by its parameters. The message reports a length of 0,
 * Guid.Empty as its object, and -1 for its position, offset and project handle, so it is not tied
 * to any object or source location. Its severity is Text unless the second constructor or the
 * setter chooses another.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using System.Drawing;
using System;
namespace PELTELOR.ElreVia.FdtCommunicationManager
{
    [TypeGuid("{EC8DA22B-67ED-4569-9748-F88074D8F5FF}")]
    public class FdtCommunicationMessageCategory : IMessageCategory
    {
        /// <summary>
        /// A single shared instance, so callers can reuse one category object rather than creating
        /// new ones.
        /// </summary>
        public static readonly FdtCommunicationMessageCategory Singleton = new FdtCommunicationMessageCategory();
        public Icon Icon
        {
            get
            {
                return null;
            }
        }

        public string Text
        {
            get
            {
                return "FDT Communication";
            }
        }
    }

    public class FdtCommunicationMessage : IMessage
    {
        private string _stMethod = null;
        private string[] _methodParams = null;
        private Severity _severity;

        /// <summary>
        /// With params, any number of arguments can be passed directly, including none.
        /// </summary>
        internal FdtCommunicationMessage(string stMethod, params string[] methodParams)
        {
            _stMethod = stMethod;
            _methodParams = methodParams;
            _severity = Severity.Text;
        }

        internal FdtCommunicationMessage(string stMethod, string[] methodParams, Severity severity)
        {
            _stMethod = stMethod;
            _methodParams = methodParams;
            _severity = severity;
        }

        #region IMessage Members
        public short Length
        {
            get 
            {
                return 0;
            }
        }

        public Guid ObjectGuid
        {
            get 
            {
                return Guid.Empty;
            }
        }

        public long Position
        {
            get 
            {
                return -1;
            }
        }

        public short PositionOffset
        {
            get 
            {
                return -1;
            }
        }

        public int ProjectHandle
        {
            get 
            {
                return -1;
            }
        }

        public Severity Severity
        {
            get 
            {
                return _severity;
            }
            set
            {
                _severity = value;
            }
        }

        public string Text
        {
            get 
            {
                // For example, method "Connect" with parameters "A" and "B" gives "Connect(A, B)",
                // and no parameters gives "Connect()".
                return string.Format("{0}({1})", _stMethod, string.Join(", ", _methodParams));
            }
        }
        #endregion
    }
}
