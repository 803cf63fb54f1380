/*
 * Sends error texts from the sequence editor to the environment's message storage under a category
 * of their own. MSEMessageCat takes its text from the string resources and has no icon.
 * ErrorMessage is an immutable message whose severity is always Error. The MSEMessages helpers
 * create such a message with position, offset and length 0 and add it under a new instance of that
 * category.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;


namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
	// Message Categories are predifined root items in the message queue.
	[TypeGuid("{8BE70051-7167-4E67-AD52-E510BC3A61A0}")]
	class MSEMessageCat: IMessageCategory
	{
        public string Text
        {
            get
            {
                return MSEStrings.Msg_MSECat;
            }
        }


		public System.Drawing.Icon Icon
		{
			get
			{
				return null;
			}
		}
		
	} // MSEMessageCat



	// Simple message.
	public class ErrorMessage : IMessage
	{
		/// <summary>
		/// These are set only in the constructor and read through the IMessage properties below.
		/// </summary>
		private int m_iProj;
		private Guid m_gdObj;
		private long m_lPos;
		private Int16 m_iPosOffset;
		private Int16 m_iLength;
		private string m_sText;

        public ErrorMessage(int nProj, System.Guid objGuid, long pos, short posOffset, short length, string Text)
		{
			m_iProj     = nProj;
			m_gdObj     = objGuid;
			m_lPos      = pos;
			m_iPosOffset = posOffset;
			m_iLength    = length;
			m_sText     = Text;
		}

		// IMessage Members ------------------------------------------------------------

		public int ProjectHandle
		{
			get { return m_iProj; }
		}


		public Guid ObjectGuid
		{
			get { return m_gdObj; }
		}


		public long Position
		{
			get { return m_lPos; }
		}


		public Int16 PositionOffset
		{
			get { return m_iPosOffset; }
		}


		public Int16 Length
		{
			get { return m_iLength; }
		}


		public string Text
		{
			get { return m_sText; }
		}


		public Severity Severity
		{
			// Severity is fixed, so this class cannot carry a warning or an informational message.
			get { return Severity.Error; }
		}

    // IMessage Members ------------------------------------------------------------

    } // class ErrorMessage

    // Mini-Helper
    public static class MSEMessages
    {
        /// <summary>
        /// Schreiben einer Fehlermeldung aus dem Modul in die Meldungsliste
        /// </summary>
        public static void SimpleErrorMessage(string str, int nProj)
        {
            // Guid.Empty ties the message to no object; the other overload passes the caller's
            // object Guid instead.
            IMessage m = new ErrorMessage(nProj, Guid.Empty, 0, 0, 0, str);
            IMessageCategory catMyCat = new MSEMessageCat();
            APEnvironment.MessageStorage.AddMessage(catMyCat, m);
        }

        public static void SimpleErrorMessage(string str, int nProj, Guid objGuid)
        {
            IMessage m = new ErrorMessage(nProj, objGuid, 0, 0, 0, str);
            IMessageCategory catMyCat = new MSEMessageCat();
            APEnvironment.MessageStorage.AddMessage(catMyCat, m);
        }
    }
} // namespace PELTELOR.ElreVia.ComposerSequenceEditor
