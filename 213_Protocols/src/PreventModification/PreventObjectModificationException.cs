/*
 * Serializable exception with the usual message, inner-exception and serialization constructors;
 * it adds no data of its own.
 */
using System;
using System.Runtime.Serialization;

namespace Protocols.PreventModification
{
	[Serializable]
	public class PreventObjectModificationException : Exception
	{
		public PreventObjectModificationException()
		{
		}

		public PreventObjectModificationException(string message)
			: base(message)
		{
		}

		public PreventObjectModificationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Rebuilds the exception during deserialization.
		/// </summary>
		protected PreventObjectModificationException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
