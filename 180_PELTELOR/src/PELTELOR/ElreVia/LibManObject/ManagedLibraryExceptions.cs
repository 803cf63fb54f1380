using System;

namespace PELTELOR.ElreVia.LibManObject
{
	/// <summary>
	/// Thrown if a managed library could not be created, initialized or built 
	/// because its repository is not available.
	/// </summary>
	public class ManagedLibraryRepositoryNotAvailableException : ApplicationException
    {
        private string _stName;
        private string _stRootFolder;

        public ManagedLibraryRepositoryNotAvailableException(string stName, string stRootFolder)
        {
            _stName = stName;
            _stRootFolder = stRootFolder;
        }

        /// <summary>
        /// Message is built on each read from the localized template, the library name and the root
        /// folder.
        /// </summary>
        public override string Message
        {
            get
            {
                return string.Format(Strings.RepositoryNotAvailable,
                                        _stName, _stRootFolder);
            }
        }
    }
	
    /// <summary>
	/// Thrown if documentation scripting is not available for the given script.
	/// </summary>
	public class DocumentationScriptingNotAvailableException : ApplicationException
    {
        private string _stScriptPath;

        public DocumentationScriptingNotAvailableException(string stScriptPath)
        {
            _stScriptPath = stScriptPath;
        }

        public override string Message
        {
            // Message is formatted on each read from the localized template and the script path.
            get { return string.Format(Strings.DocScriptingNotAvailable, _stScriptPath); }
        }
    }
}
