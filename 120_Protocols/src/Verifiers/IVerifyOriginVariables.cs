/*
 * Contract exposing an event raised with verified origin variables.
 */
namespace Protocols.Verifiers
{
	using System;

	public interface IVerifyOriginVariables
	{
		event EventHandler<OriginVerifiedEventArgs> OriginVerified;
	}
}
