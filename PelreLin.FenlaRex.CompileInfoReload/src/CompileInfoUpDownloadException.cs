// Missing code of part 041 (PelreLin.FenlaRex.CompileInfoReload), written for this build and compiled into 041:
// the exception of a failed transfer of compile information.
using System;

namespace PelreLin.FenlaRex.CompileInfoReload
{
	/// <summary>
	/// The compile information could not be transferred between the project and the controller.
	/// </summary>
	public class CompileInfoUpDownloadException : Exception
	{
		public CompileInfoUpDownloadException(string message)
			: base(message)
		{
		}

		public CompileInfoUpDownloadException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
