/*
 * Declares a disposable object that exposes a read-only error message.
 */
using System;

namespace PELTELOR.ElreVia.ScriptDriverOnline
{
	internal interface IErrorCatchingMessageService : IDisposable
	{
		string ErrorMessage { get; }
	}
}
