using System;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>
    /// Event arguments which carry an <see cref="ObjectNode"/>.
    /// </summary>
    public class ObjectNodeEventArgs : EventArgs
    {
        #region Variables

        /// <summary>
        /// Set once in the constructor; the event carries no other state.
        /// </summary>
        private ObjectNode _objectNode;

        #endregion
        #region Constructors

        /// <summary>
        /// The constructor for <see cref="ObjectNodeEventArgs"/>; takes a <see cref="ObjectNode"/> argument.
        /// </summary>
        public ObjectNodeEventArgs(ObjectNode objectNode)
            : base()
        {
            _objectNode = objectNode;
        }

        #endregion
        #region Properties

        /// <summary>
        /// The <see cref="ObjectNode"/> attribute of this event.
        /// </summary>
        public ObjectNode ObjectNode
        {
            get { return _objectNode; }
        }

        #endregion
    }
}
