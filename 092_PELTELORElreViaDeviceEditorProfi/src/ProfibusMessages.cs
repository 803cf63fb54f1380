/*
 * Defines the "Profibus" message category and a simple message type carrying text, severity and an
 * optional object GUID. The category is a single shared instance created the first time Instance
 * is read. A message reports no project handle and no position: the handle is -1, and position,
 * offset and length are 0, so it points at no place in a source text.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

using System;
using System.Drawing;

namespace PELTELOR.ElreVia.DeviceEditorProfibus
{
    #region CLASS ProfibusMessageCategory

    [TypeGuid("{10D20CED-D346-4705-9BB9-ABE6B94F5C03}")]
    public class ProfibusMessageCategory : IMessageCategory
    {
        private static ProfibusMessageCategory s_instance;

        public static ProfibusMessageCategory Instance
        {
            get
            {
                // Built lazily on first access and returned on every later read.
                if (s_instance == null)
                    s_instance = new ProfibusMessageCategory();

                return s_instance;
            }
        }

        public string Text
        {
            get
            {
                return "Profibus";
            }
        }

        public Icon Icon
        {
            get
            {
                // No icon is supplied, so the category carries none.
                return null;
            }
        }

    }
    #endregion  CLASS ProfibusMessageCategory

    #region CLASS ProfibusMessage

    public class ProfibusMessage : IMessage
    {
        #region CONSTRUCTION AND DESTRUCTION

        /// <summary>
        /// Messages built with this constructor keep ObjectGuid at Guid.Empty.
        /// </summary>
        public ProfibusMessage(string stMessage, Severity severity)
        {
            _stMessage = stMessage;
            _severity = severity;
        }

        public ProfibusMessage(string stMessage, Severity severity, Guid objectGuid)
        {
            _stMessage = stMessage;
            _severity = severity;
            _objectGuid = objectGuid;
        }

        #endregion CONSTRUCTION AND DESTRUCTION

        #region ACCESS

        public int ProjectHandle
        {
            get
            {
                // The fixed -1 ties the message to no project.
                return -1;
            }
        }

        public Guid ObjectGuid
        {
            get
            {
                return _objectGuid;
            }
        }

        public long Position
        {
            get
            {
                return 0;
            }
        }

        public short PositionOffset
        {
            get
            {
                return 0;
            }
        }

        public short Length
        {
            get
            {
                return 0;
            }
        }

        public string Text
        {
            get
            {
                return _stMessage;
            }
        }

        public Severity Severity
        {
            get
            {
                return _severity;
            }
        }
        #endregion ACCESS

        #region ATTRIBUTES
        private string _stMessage;
        private Severity _severity;
        private Guid _objectGuid = Guid.Empty;
        #endregion ATTRIBUTES
    }
    #endregion CLASS ProfibusMessage
}
