// Stand-in of the host (IDE core) type LibraryDocumentationEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The result of the creation of a library's documentation.</summary>
    public class LibraryDocumentationEventArgs : EventArgs
    {
        public LibraryDocumentationEventArgs(DocumentationCreationStatus status, string stMessage)
        {
            Status = status;
            Message = stMessage;
        }
        
        public DocumentationCreationStatus Status { get; }
        
        public string Message { get; }
    }
}
