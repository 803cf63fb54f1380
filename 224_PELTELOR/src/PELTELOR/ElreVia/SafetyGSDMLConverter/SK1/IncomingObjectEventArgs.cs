/*
 * Carries an object and its identifier to IncomingObject handlers; a handler can replace the
 * object, while the identifier stays as given.
 */
using System;


namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    [ConditionalActivateMessages("WELTEDEX.Safety")]
    public class IncomingObjectEventArgs : EventArgs
    {
        #region Private Data Definitions
        private object _objectData;
        /// <summary>
        /// The only constructor overwrites this empty default, so passing null leaves
        /// DataIdentifier null.
        /// </summary>
        private string _stDataIdentifier = string.Empty;
        #endregion Private fields and Initializations Data Definitions


        #region Public Constructors

        public IncomingObjectEventArgs(object objectData, string stDataIdentifier)
        {
            _objectData = objectData;
            _stDataIdentifier = stDataIdentifier;
        }  //  public IncomingObjectEventArgs(object objectData, string stDataIdentifier)

        #endregion Public Constructors



        #region Public properties

        public string DataIdentifier
        {
            get { return _stDataIdentifier; }
        }  // public string DataIdentifier

        public object ObjectData
        {
            get { return _objectData; }
            // A handler uses this setter to swap in the object that
            // DataManipulationMgr.ManipulateIncomingObject returns.
            set { _objectData = value; }
        }  // public object ObjectData

        #endregion Public properties
    }  //  public class IncomingObjectEventArgs: EventArgs
}  // namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
