using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using System;
using System.Runtime.InteropServices;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>Interface to report <i>svn:client</i> status during an operation.</summary>
	/// <remarks>
	/// Implementors should provide a user oriented response to the events mentioned here.
	/// For example provide a visual feedback on operation progress and status of the operation.
	/// </remarks>
	[ReleasedInterface]
	public interface ISvnReporter
	{
		/// <summary>Called before a SVN command was executed</summary>
		void ReportStart ();

		/// <summary>Called if notification for SVN command is available</summary>
		void HandleSvnNotify ( ISvnNotify notify );

		/// <summary>Called while progress notifications are sent by the SVN commands</summary>
		/// <remarks><paramref name="nItemsCompleted"/> or <paramref name="nItemsTotal"/> may be -1 if
		/// not known - simply use them then if a progress is not to be displayed
		/// </remarks>
		void HandleSvnProgress ( long nItemsCompleted, long nItemsTotal );

		/// <summary>Called if SVN needs cancelling</summary>
		/// <remarks>If the reporter returns <c>true</c>, the client will cancel the 
		/// processing of the command as soon as
		/// possible. Otherwise the application will continue its execution.
		/// </remarks>
		bool HandleSvnCancel ();

		/// <summary>Plugin notifications must be handled independently from native code svn notify event handler.</summary>
		void HandlePluginNotify ( Severity severity, SvnNotificationType type, string stMessage, [Optional, DefaultParameterValue (-1)] int nProjectHandle, [Optional] Guid objectGuid );

		/// <summary>Called at the stop of an operation.</summary>
		void ReportFinish ( bool bSuccess, long nRevision );
	}
}
