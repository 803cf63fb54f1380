/*
 * Holds one message for the host's message list, with every value set through Init and exposed
 * read-only. The shorter Init overloads chain to the longest one and default to time-stamp
 * expansion on and no details handler. Properties read before any Init call return default values.
 */
namespace ALDARIO.Combivis.Utilities
{
    using System.Drawing;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Messages;

    /// <summary>
    /// Single COMBIVIS 6 message.
    /// </summary>
    [TypeGuid("{B992C3FB-143E-4d0e-8241-12747E2134B7}")]
    class ALDARIOMessage : IKEBMessage2, IKEBMessage
    {
        private int _projectHandle;
        private System.Guid _objectGuid;
        private long _positionId;
        private Severity _severity;
        private string _text;
        private MessageDetailsHandler _detailsHandler;

        public void Init(int projectHandle, System.Guid objectGuid, long positionId, Severity severity, string text)
        {
            // Defaults expandByTimeStamp to true, so the stored text is the expanded form.
            this.Init(projectHandle, objectGuid, positionId, severity, text, true);
        }

        public void Init(int projectHandle, System.Guid objectGuid, long positionId, Severity severity, string text, bool expandByTimeStamp)
        {
            this.Init(projectHandle, objectGuid, positionId, severity, text, expandByTimeStamp, null);
        }

        public void Init(int projectHandle, System.Guid objectGuid, long positionId, Severity severity, string text, bool expandByTimeStamp, MessageDetailsHandler detailsHandler)
        {
            _projectHandle = projectHandle;
            _objectGuid = objectGuid;
            _positionId = positionId;
            _severity = severity;

            // With expansion on, the stored text is whatever
            // ALDARIOAlgorithms.ExpandStringByHeadingNowTimeStamp returns when Init runs, so Text
            // is fixed at that moment and not when it is displayed.
            if (expandByTimeStamp)
                _text = ALDARIOAlgorithms.ExpandStringByHeadingNowTimeStamp(text);
            else
                _text = text;

            _detailsHandler = detailsHandler;
        }

        #region IMessage Members
        public short Length
        {
            // Length, and PositionOffset below, stay zero whatever was passed to Init.
            get { return 0; }
        }

        public System.Guid ObjectGuid
        {
            get { return _objectGuid; }
        }

        public long Position
        {
            get { return _positionId; }
        }

        public short PositionOffset
        {
            get { return 0; }
        }

        public int ProjectHandle
        {
            get { return _projectHandle; }
        }

        public Severity Severity
        {
            get { return _severity; }
        }

        public string Text
        {
            get { return _text; }
        }

        public MessageDetailsHandler DetailsHandler
        {
            get { return _detailsHandler; }
        }

        /// <summary>
        /// Not touched by Init; a caller sets it separately, and it keeps its value across later
        /// Init calls.
        /// </summary>
        public object DetailsHandlerData { get; set; }

        public Color FontColor
        {
            get { return Color.Empty; }
        }
        #endregion
    }
}
