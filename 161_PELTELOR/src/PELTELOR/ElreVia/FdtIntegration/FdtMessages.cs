/*
 * Presents FDT container log events in the platform's message list under one shared "FDT
 * Integration" category. Each FDTMessage keeps type, source, text and parameters but exposes only
 * the text, and it is tied to no object or position.
 */
namespace PELTELOR.ElreVia.FdtIntegration
{
	using System;
	using PELTELOR.ElreVia;
	using PELTELOR.ElreVia.Core.Messages;
    using PELTELOR.ElreVia.Core.Components;
    using System.Drawing;

    [TypeGuid("{B8495FB7-85D4-4f20-B5AD-F9CB99D2DC13}")]
	public class FDTMessageCategory : IMessageCategory
	{
		/// <summary>
		/// One shared instance serves every FDT message.
		/// </summary>
		internal static readonly FDTMessageCategory Singleton = new FDTMessageCategory();

        public Icon Icon { get { return null; } }
		public string Text { get { return "FDT Integration"; } }
	}

	public class FDTMessage : PELTELOR.ElreVia.Core.Messages.IMessage
	{
		private OEMFDTContainer.Runtime.LogEventTypeEnum				_eventType;
		private string													_eventSource;
		private string													_message;
		private string													_parameters;

		internal FDTMessage(OEMFDTContainer.Runtime.LogEventTypeEnum eventType, string eventSource, string message, string parameters)
		{
			_eventType = eventType;
			_eventSource = eventSource;
			_message = message;
			_parameters = parameters;
		}

		public short Length { get { return 0; } }
		public Guid ObjectGuid { get { return Guid.Empty; } }
		public long Position { get { return -1; } }
		public short PositionOffset { get { return -1; } }
		public int ProjectHandle { get { return -1; } }
		/// <summary>
		/// Warning, Error and Fatal map to their severities; every other event type, including
		/// unlisted ones, becomes Info.
		/// </summary>
		public Severity Severity
		{
			get
			{
				switch(_eventType)
				{
					case OEMFDTContainer.Runtime.LogEventTypeEnum.Warning:	return Severity.Warning;
					case OEMFDTContainer.Runtime.LogEventTypeEnum.Error:	return Severity.Error;
					case OEMFDTContainer.Runtime.LogEventTypeEnum.Fatal:	return Severity.FatalError;
					default:												return Severity.Info;
				}
			}
		}
		public string Text { get { return _message; } }
	}
}
