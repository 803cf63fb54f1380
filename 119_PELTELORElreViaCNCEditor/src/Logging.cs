/*
 * Static helpers that send editor diagnostics to the application's message storage under a given
 * category. Error, Warning and Info fix the severity and pass the text, object GUID, project,
 * position and length to Write, which wraps them in a MessageCNC and adds it to storage;
 * ClearMessages empties a category.
 */
using System; // Guid
using PELTELOR.ElreVia.Core.Messages; // IMessage, IMessageCategory, MessageStorage, Severiy
using PELTELOR.ElreVia.Utilities; // PositionHelper

namespace PELTELOR.ElreVia.CNCEditor
{
	internal class Logging
	{
		public static void ClearMessages(IMessageCategory cat)
		{
			APEnvironment.MessageStorage.ClearMessages(cat);
		}

		public static void Write(IMessage msg, IMessageCategory cat)
		{
			APEnvironment.MessageStorage.AddMessage(cat, msg);
		}

		public static void Write(string stMsg, Guid guid, int iProject, long lPosition, short sLength, Severity severity, IMessageCategory cat)
		{
			MessageCNC msg = new MessageCNC(stMsg, guid, iProject, lPosition, sLength, severity);
			Write(msg, cat);
		}

		public static void Error(string stMsg, Guid guid, int iProject, long lPosition, short sLength, IMessageCategory cat)
		{
			Write(stMsg, guid, iProject, lPosition, sLength, Severity.Error, cat);
		}

		public static void Warning(string stMsg, Guid guid, int iProject, long lPosition, short sLength, IMessageCategory cat)
		{
			Write(stMsg, guid, iProject, lPosition, sLength, Severity.Warning, cat);
		}

		public static void Info(string stMsg, Guid guid, int iProject, long lPosition, short sLength, IMessageCategory cat)
		{
			Write(stMsg, guid, iProject, lPosition, sLength, Severity.Information, cat);
		}
		/// <summary>
		/// Maps a CNC severity to a storage severity.
		/// </summary>
		public static Severity ConvertSev(CNCMessageSeverity s)
		{
			// Error is the fallback, so any value outside the three cases below also yields Error.
			Severity severity = Severity.Error;
			switch (s) {
				case CNCMessageSeverity.ERROR:
					severity = Severity.Error;
					break;
				case CNCMessageSeverity.WARNING:
					severity = Severity.Warning;
					break;
				case CNCMessageSeverity.INFO:
					severity = Severity.Information;
					break;
			}
			return severity;
		}
	}
}
