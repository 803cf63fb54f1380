using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Fired when a documentationexport is athempted but is not available
    /// </summary>
    public class DocumentationExportNotAvailableException : ApplicationException
    {
        /// <summary>
        /// CTOR
        /// </summary>
        public DocumentationExportNotAvailableException()
            : base()
        {
        }

        /// <summary>
        /// Link to the localized Message Resource for this exception
        /// </summary>
        public override string Message
        {
            get
            {
                // The resource text is passed through string.Format with no arguments, so any
                // literal brace in it must be doubled or Format throws a FormatException.
                return string.Format(Strings.DocExportNotAvailable);
            }
        }
    }

    /// <summary>
    /// Fired when a documentationexport fails
    /// </summary>
    public class DocumentationExportFailedException : ApplicationException
    {
        private string _stReason;

        /// <summary> CTOR </summary>
        public DocumentationExportFailedException(string stReason)
            : base()
        {
            _stReason = stReason;
        }

        /// <summary> 
        /// The reason passed on construction
        /// </summary>
        public override string Message
        {
            get
            {
                // Returns the constructor argument unchanged, so a null reason gives a null
                // Message and no localized text is added.
                return _stReason;
            }
        }
    }
}
