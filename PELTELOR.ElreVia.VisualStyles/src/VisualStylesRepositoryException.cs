// 283's own code that was not shipped, written for this build.
using System;

namespace PELTELOR.ElreVia.VisualStyles
{
    /// <summary>
    /// Raised when the contents of a style break a rule of the style repository, e.g. a text key or a
    /// language that stands twice.
    /// </summary>
    public class VisualStylesRepositoryException : Exception
    {
        public VisualStylesRepositoryException(string message)
            : base(message)
        {
        }
    }
}
