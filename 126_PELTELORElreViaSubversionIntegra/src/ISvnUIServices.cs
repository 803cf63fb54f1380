using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Interface for plugins to use a few prepared methods for UI
	/// </summary>
    /// <remarks>Please note that this interface may change in future version of the SVN plugin. Avoid dependencies to the SVN plugin if you can.</remarks>
    [PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute]
    public interface ISvnUIServices
    {
        /// <summary>
        /// Compare two versions of an object (just like MenuID.Projects_Svn_Compare)
        /// </summary>
        /// <param name="owner">Owner window of dialog comparer</param>
        /// <param name="objectId">object id</param>
        /// <param name="leftRevision">base for comparison</param>
        /// <param name="rightRevision">target for comparison</param>
        /// <returns>true if comparison displayed, false if error occured</returns>
        bool Compare(IWin32Window owner, ISvnObjectId objectId, ISvnRevision leftRevision, ISvnRevision rightRevision);

        /// <summary>
        /// Compare two versions of an repository file
        /// </summary>
        /// <param name="owner">Owner window of dialog comparer</param>
        /// <param name="url">URL in the repository</param>
        /// <param name="leftRevision">base for comparison</param>
        /// <param name="rightRevision">target for comparison</param>
        /// <returns>true if comparison displayed, false if error occured</returns>
        bool Compare(IWin32Window owner, Uri url, ISvnRevision leftRevision, ISvnRevision rightRevision);

        /// <summary>
        /// Compare two versions of a project
        /// </summary>
        /// <param name="owner">Owner window of dialog comparer</param>
        /// <param name="nProjectHandle">project handle</param>
        /// <param name="leftRevision">revision base for comparison</param>
        /// <param name="rightRevision">target revision for comparison</param>
        /// <returns>Returns if the differences are shown to the user, or when an error has occurred.</returns>
        void Compare(IWin32Window owner, int nProjectHandle, ISvnRevision leftRevision, ISvnRevision rightRevision);

        /// <summary>
        /// Show log for an object
        /// </summary>
        /// <param name="owner">Owner window of dialog showing log</param>
        /// <param name="objectId">object id</param>
        void ShowLog(IWin32Window owner, ISvnObjectId objectId);

        /// <summary>
        /// Select a revision of an object.
        /// </summary>
        /// <param name="owner">Owner window of dialog for revision selection</param>
        /// <param name="objectId">object id</param>
        /// <returns>The selected revision, -1 if nothing selected or error occured</returns>
        long SelectRevision(IWin32Window owner, ISvnObjectId objectId);

        /// <summary>
        /// Select a revision of a repository url.
        /// </summary>
        /// <param name="owner">Owner window of dialog for revision selection</param>
        /// <param name="url">url of repository</param>
        /// <returns>The selected revision, -1 if nothing selected or error occured</returns>
        long SelectRevision(IWin32Window owner, Uri url);

        /// <summary>
        /// Show a browser dialog showing available urls in a hierarchical tree. Files are not displayed!
        /// The dialog will not return without selecting a url or cancellation.
        /// </summary>
        /// <param name="owner">Owner window of the dialog</param>
        /// <param name="url">returns the selected url</param>
        /// <param name="revision">returns the selected revision</param>
        /// <param name="acceptedUrlFilter">filter delegate to accept/deny urls in the dialog</param>
        /// <returns>DialogResult.OK if the user selected an url and clicked on "OK", DialogResult.Cancel otherwise</returns>
        DialogResult BrowseRepository(IWin32Window owner, ref Uri url, ref ISvnRevision revision, Action<ISvnUrlAcceptFilterArgs> acceptedUrlFilter);

        /// <summary>
        /// Create an SvnReporter object that gets attached to the View -> Message View. The Plugin may use
        /// the reporter for all kind of feedback or progress messages. Write operations will not be canceled
        /// once the reporter has been closed (by user), but may refuse to start.
        /// A cancel button registers itself with into the ProcessControl (via IProcessControl)
        /// </summary>
        /// <param name="stName">Name that identifies the Plugin. The Plugins name may get processed with string replacement!</param>
        /// <returns>A new instance of an object that may be used for reporting of an SVN operation.</returns>
        ISvnReporter CreateSvnMessageViewReporter(string stName);

        /// <summary>
        /// Create an ISvnCheckReporter object that gets attached to the View -> Message View. The Plugin may use
        /// the reporter for all kind of feedback or progress messages. Write operations will not be canceled
        /// once the reporter has been closed (by user), but may refuse to start.
        /// A cancel button registers itself with into the ProcessControl (via IProcessControl)
        /// </summary>
        /// <param name="stName">Name that identifies the Plugin. The Plugins name may get processed with string replacement!</param>
        /// <returns>A new instance of an object that may be used for reporting of an SVN operation.</returns>
        ISvnCheckReporter CreateSvnCheckMessageViewReporter(string stName);
    }    
}
