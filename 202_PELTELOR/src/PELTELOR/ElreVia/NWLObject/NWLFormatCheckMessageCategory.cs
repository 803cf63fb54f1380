/*
 * Message category for the NWL format-check messages, shown under a localized name and with no
 * icon.
 */
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.NWLObject
{
	[TypeGuid("{0986C5DD-CA06-40A7-94E5-BF42DE3DFD91}")]
	public class NWLFormatCheckMessageCategory : IMessageCategory
	{
		public string Text
		{
			get { return Resources.NWLFormatCheckMessageCategory; }
		}

		public Icon Icon
		{
			get { return null; }
		}
	}
}
