/*
 * Defines a message that carries a project handle, an object GUID, a text and a severity, along
 * with the message category it is filed under. The message has no position inside the object:
 * Position is always -1, and PositionOffset and Length are always 0. The category takes its
 * display text from a resource string and has no icon.
 */
using System;
using System.Drawing;
using System.Resources;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.NWLObject
{

    public class NWLAutoFormatCorrectionResultsCheckMessage : IMessage
    {
         #region private fields

        private String _stText;

        private Severity _severity;

        private Int32 _nProjectHandle;

        private Guid _objectGuid;

        #endregion private fields

        #region public properties


        public Int32 ProjectHandle
        {
            get { return _nProjectHandle; }
        }


        public Guid ObjectGuid
        {
            get { return _objectGuid; }
        }


        /// <summary>
        /// Always -1. Together with the zero offset and zero length below, this means the message
        /// points to no location within the object.
        /// </summary>
        public Int64 Position
        {
            get { return -1; }
        }

        public Int16 PositionOffset
        {
            get { return 0; }
        }


        public Int16 Length
        {
            get { return 0; }
        }


        public String Text
        {
            get { return _stText; }
        }


        public Severity Severity
        {
            get { return _severity; }
        }

        #endregion public properties

        #region public methods

        /// <summary>
        /// Stores all four values exactly as given. None of them is checked, so a null text or an
        /// empty GUID is kept.
        /// </summary>
        public NWLAutoFormatCorrectionResultsCheckMessage(Int32 nProjectHandle,
                                    Guid objectGuid,
                                   String stText,
                                   Severity severity)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
            _stText = stText;
            _severity = severity;
        }

        #endregion public methods
    }


    /// <summary>
    /// The TypeGuid attribute gives the category a fixed identifier, independent of its display
    /// text.
    /// </summary>
    [TypeGuid("{207897CA-D9E6-4537-9118-DF228A267919}")]
    public class NWLAutoFormatCorrectionResultsMessageCategory : IMessageCategory
    {
        #region public properties

        public String Text
        {
            get
            {
                return Resources.NWLAutoFormatCorrectionMessageCategory;
            }
        }

        public System.Drawing.Icon Icon
        {
            get { return null; }
        }

        #endregion public properties

    }
}
