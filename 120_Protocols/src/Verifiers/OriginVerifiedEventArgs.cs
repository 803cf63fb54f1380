/*
 * Event data carrying the array of origin variables given to OriginVerified subscribers, fixed at
 * construction.
 */
namespace Protocols.Verifiers
{
	using System;

	public class OriginVerifiedEventArgs : EventArgs
	{
		public OriginVerifiedEventArgs(OriginVariable[] originVariables)
		{
			this.OriginVariables = originVariables;
		}

		public OriginVariable[] OriginVariables { get; private set; }
	}
}
