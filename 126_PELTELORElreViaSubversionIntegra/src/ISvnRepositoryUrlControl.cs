using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>Refinement of <see cref="T:ISvnUrlControl"/> that enables collecting of urls for administrative operations such as load,
	/// copy, delete, rename. This is obtained by using asynchronous url checking for urls that are typed in and a catalog feature, 
	/// that is using some kind of svn ls/Infinity for querying sub pathes and check what has been hit.<br />
	/// The catalog is navigated as <i>tree view</i> with no hierarchical limitations (and has no history). Since querying of subpathes may 
	/// be expensive, explicit buttonclick/other indication triggers rereading of subpathes.</summary>
	[ReleasedInterface]
	public interface ISvnRepositoryUrlControl : IHasAssociatedOnlineHelpTopic
	{
		/// <summary>Event fired when <see cref="AcceptFilterCache"/> has been updated, handle associated <see cref="AcceptFilterUpdateEventArgs"/>.</summary>
		event EventHandler<AcceptFilterUpdateEventArgs> StatusUpdated;

		/// <summary>Event fired when the target has been changed, that is the url or revision value is different from an editing perspective.</summary>
		event EventHandler<TargetChangedEventArgs> TargetChanged;

		/// <summary>The revision to queue/check <see cref="AcceptFilterCache"/> against. Note that <code>FixRevision.Revision == SVN_INVALID_REVNUM</code> has special semantics here.</summary>
		ISvnRevision FixRevision { get; set; }

		/// <summary>
		/// Shows or hides the browse button that opens the catalog view.
		/// </summary>
		bool ShowBrowserButton { get; set; }

		/// <summary><c>true</c>, if the current revision for the url control is constrained to a fix revision; Otherwise
		/// this indicates that updates should be retrieved for the underlying working copy <i>revision</i> (<i>svnrevision::head</i>, in general).</summary>
		bool IsFixRevision { get; }

		/// <summary>I.e. validated</summary>
		bool Accepted { get; }

		/// <summary>
		/// Url and Revision together make up Target; changing either raises TargetChanged.
		/// </summary>
		Uri Url { get; set; }

		/// <summary>A <see cref="ISvnRevision"/> identifying the current revision associated with the url control. In case
		/// the accepted target revision should be taken from the url control control <see cref="M:ISvnUrlControl.AcceptedTarget"/>.</summary>
		ISvnRevision Revision { get; set; }

		/// <summary>The combination of <see cref="Url"/> and <see cref="Revision"/>. By setting this the control will recalculate its composite controls.
		/// Querying this will return the value of the currently accepted url from <see cref="AcceptFilterCache"/> or <c>null</c>, if no url has been accepted by the accept filter.</summary>
		ISvnUrlTarget Target { get; set; }

		/// <summary>Adds text in the url text box of the control to the auto complete options.</summary>
		void AcceptInputToUrlHistory ();

		/// <summary>The trigger/callback filter to get applied against typed in url strings.</summary>
		ISvnAsynchroneousAcceptFilterCache2 AcceptFilterCache { get; set; }

		/// <summary>The currently _accepted_ url for purposes of administrative operations of type <i>delete, rename, copy</i>. Any operation resulting in query 
		/// with indication of a <i>remote query</i> enforces a check against <see cref="P:ISvnRepositoryUrlControl.AcceptFilterCache"/> and will return <c>null</c>
		/// if no acceptable url was provided.</summary>
		ISvnUrlTarget AcceptedTarget { get; }

		/// <summary>The client area of the user oriented url query widget.</summary>
		Control Control { get; }

		/// <summary>Allows param this url control to interprete declarative runtime strings one point before synchronized query reaches <see cref=" AcceptFilterCache" /> callbacks.</summary>
		/// <returns>Object not <see langword="null" />. Might be spanned with meaningful preliminary information and whose callbacks should be connected.</returns>
		AdditionallyAllowedTextValidator AdditionallyAllowedTextValidator { get; set; }

		/// <summary>
		/// Raw text in the URL box; unlike Url it need not be a parsed Uri.
		/// </summary>
		string RawUrlText { get; set; }

		/// <summary>
		/// Both parameters are optional.
		/// </summary>
		void SetAssociatedOnlineHelpTopic(string topic = null, string keword = null);
	}
}
