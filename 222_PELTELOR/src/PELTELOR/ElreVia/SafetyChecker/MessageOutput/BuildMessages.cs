/*
 * Writes checker output into the environment's message storage under the build category. Clear
 * empties that category, Show adds a plain text line, and ShowAll turns prepared messages into
 * text through the resource manager. Each entry is a CheckerMessage carrying a severity and its
 * text. When a position is known, it also carries the project handle, object GUID and position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.SafetyChecker.CodeChecker;
using SK1 = PELTELOR.ElreVia.SafetyChecker.SK1;
using PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal;

namespace PELTELOR.ElreVia.SafetyChecker.MessageOutput
{
    internal static class BuildMessages
    {
        internal static void Clear()
        {
            APEnvironment.MessageStorage.ClearMessages(APEnvironment.BuildCategory);
        }

        internal static void Show(string stFmt, params object[] astArgs)
        {
            string msgtext = String.Format(stFmt, astArgs);
            // Plain text lines carry no prepared message, so their position fields get the -1 and
            // Guid.Empty placeholders.
            IMessage msg = new CheckerMessage(Severity.Text, null, msgtext);
            APEnvironment.MessageStorage.AddMessage(APEnvironment.BuildCategory, msg);
        }

        // clickbarer Link zur Fehlerstelle

        internal static void ShowAll(List<IPreparedMessage> messages)
        {
            foreach (IPreparedMessage m in messages)
            {
                string msgtext;
                // A null key means the first argument already holds the finished message text.
                if (null == m.Key)
                {
                    msgtext = (string)m.GetArgs()[0];
                }
                else
                {
                    string localized = ErrorMessages.ResourceManager.GetString(m.Key);
                    // An unknown key still produces a visible message that names the key instead
                    // of being dropped.
                    if (null == localized)
                    {
                        msgtext = String.Format("Message without description text: {0}", m.Key);
                    }
                    else
                    {
                        // The localized resource string serves as the format, and the message
                        // arguments fill its placeholders.
                        msgtext = String.Format(localized, m.GetArgs());
                    }
                }
                IMessage msg = new CheckerMessage(m.Severity, m, msgtext);
                APEnvironment.MessageStorage.AddMessage(APEnvironment.BuildCategory, msg);
            }
        }
    }

    internal class CheckerMessage : IMessage2
    {
        private Severity _severity;
        private string _stText;
        private Int32 _project;
        private Guid _object;
        private long _pos;
        private short _offset;
        private short _length;

        public CheckerMessage(Severity sev, IPreparedMessage prep, string stText)
        {
            _severity = sev;
            _stText = stText;
            // Without a prepared message or position, the project handle and position become -1
            // and the object GUID becomes Guid.Empty.
            if (null == prep || null == prep.Position)
            {
                _project = -1;
                _object = Guid.Empty;
                _pos = -1;
            }
            else
            {
                _project = prep.Position.ProjectHandle;
                _object = prep.Position.ObjectGuid;
                _pos = prep.Position.Position;
            }
            // Offset and length are always zero, so a link marks a position rather than a span.
            _offset = 0;
            _length = 0;
        }

        public Color FontColor
        {
            // Every checker message is shown in black, whatever its severity.
            get { return Color.Black; }
        }

        public Severity Severity
        {
            get { return _severity; }
        }

        public string Text
        {
            get { return _stText; }
        }

        public Int32 ProjectHandle
        {
            get { return _project; }
        }

        public Guid ObjectGuid
        {
            get { return _object; }
        }

        public long Position
        {
            get { return _pos; }
        }

        public Int16 PositionOffset
        {
            get { return _offset; }
        }

        public Int16 Length
        {
            get { return _length; }
        }
    }
}
