using System;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Validation
{
    /// <summary>
    /// Event arguments for validation events.
    /// </summary>
    [ReleasedClass]
    public class ValidationEventArgs : EventArgs
    {

        #region attributes

        /// <summary>
        /// The object is stored as passed, so handlers can get null if the raiser passed null;
        /// nothing here checks it.
        /// </summary>
        private IValidateableObject _object;
        #endregion


        #region constructors

        /// <summary>
        /// Constructs a new instance of ValidationEventArgs.
        /// </summary>
        public ValidationEventArgs(IValidateableObject obj)
        {
            _object = obj;
        }
        #endregion

        #region properties

        /// <summary>
        /// Returns the validated object
        /// </summary>
        public IValidateableObject Object
        {
            get
            {
                return _object;
            }
        }
        #endregion
    }
}
