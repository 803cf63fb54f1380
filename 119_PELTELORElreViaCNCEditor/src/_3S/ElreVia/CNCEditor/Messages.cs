/*
 * Defines three message categories, named CNC, Trafo and DXF. Each one shows a localized text from
 * Strings and has no icon. Each class keeps one shared instance in a static field, created by its
 * static initializer and exposed through Inst.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// The three categories carry distinct TypeGuid values.
    /// </summary>
    [TypeGuid("{98645949-11E1-41d0-85D7-44C3D9FF66CC}")]
    public class MessageCatCNC : IMessageCategory
    {
        public MessageCatCNC():base()
        {
        }

        #region IMessageCategory Members

        public string Text
        {
            get { return Strings.MessageCatCNCText; }
        }

        public Icon Icon
        {
            // No icon is supplied, so consumers receive null.
            get { return null; }
        }

        #endregion

        public static IMessageCategory Inst
        {
            get { return m_inst; }
        }

        /// <summary>
        /// Created once by the static initializer; Inst always returns this same object.
        /// </summary>
        static IMessageCategory m_inst = new MessageCatCNC();
    }

    [TypeGuid("{422E29D5-A285-4037-BF5D-AF47BF480443}")]
    public class MessageCatTrafo : IMessageCategory
    {
        public MessageCatTrafo()
        {
        }

        #region IMessageCategory Members

        public string Text
        {
            get { return Strings.MessageCatTrafoText; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        #endregion

        public static IMessageCategory Inst { get { return m_inst; } }

        static IMessageCategory m_inst = new MessageCatTrafo();
    }

    [TypeGuid("{8F335799-15E2-49b6-95C9-06FD7FB82C13}")]
    public class MessageCatDXF : IMessageCategory
    {
        public MessageCatDXF()
        {
        }

        #region IMessageCategory Members

        public string Text
        {
            get { return Strings.MessageCatDXFText; }
        }

        public Icon Icon
        {
            get { return null; }
        }

        #endregion
        public static IMessageCategory Inst { get { return m_inst; } }

        static IMessageCategory m_inst = new MessageCatDXF();
    }
}
