using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Ipc
{
    
	/// <summary>
	/// Constants are copied into calling assemblies at compile time, so a changed value only takes
	/// effect in callers rebuilt against this class.
	/// </summary>
	[ReleasedClass]
	public abstract class RxTags
	{
        /// <summary>
        /// Describes the request text of the request message.
        /// </summary>
        public const string KEY_REQUEST = "Request";
        /// <summary>
        /// A save test configuration request.
        /// </summary>
        public const string KEY_SAVE = "Save";

        /// <summary>
        /// Prefix that starts every Test Manager remote call.
        /// </summary>
        public const string KEY_REMOTE_PREFIX = "TM:";

        /// <summary>
        /// Tag for log configuration AutoHaltOnError on RemoteView
        /// </summary>
        public const string TAG_REQUEST_AUTOHALTONERROR = "AutoHaltOnError";
        /// <summary>
        /// Tag for save options in SaveRequest
        /// </summary>
        public const string TAG_SAVE_OPTIONS = "Options";
	}
}
