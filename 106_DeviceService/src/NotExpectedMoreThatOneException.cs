/*
 * Exception whose message embeds the given device identification. string.Format renders the
 * identification through its ToString, so the text depends on how that type formats itself.
 */
using System;
using PELTELOR.ElreVia.Core.Device;

namespace DeviceService
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2237:MarkISerializableTypesWithSerializable", Justification = "This class is not meant to be serialized.")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors", Justification = "TODO: Fix and remove this when possible.")]
	public class NotExpectedMoreThatOneException : Exception
	{
		/// <summary>
		/// Only constructor. It fills placeholder {0} of fixed English text with the
		/// identification, and a null identification formats as an empty string.
		/// </summary>
		public NotExpectedMoreThatOneException(IDeviceIdentification deviceIdentification)
			: base(string.Format("It is not expected more that one device constraints to device {0}", deviceIdentification))
		{
		}
	}
}
