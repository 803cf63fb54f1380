using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>
    /// Will be thrown by the test manager if a test repository error occurs.
    /// </summary>
    [ReleasedClass]
    public class TestRepositoryException : ApplicationException
    {

        #region constructors

        /// <summary>
        /// Constructs a new instance of TestRepositoryException.
        /// </summary>
        public TestRepositoryException(string stMessage)
            : base(stMessage)
        {
        }

        /// <summary>
        /// Constructs a new instance of TestRepositoryException.
        /// </summary>
        public TestRepositoryException(string stMessage, Exception innerException)
            : base(stMessage, innerException)
        {

        }
        #endregion
    }
}
