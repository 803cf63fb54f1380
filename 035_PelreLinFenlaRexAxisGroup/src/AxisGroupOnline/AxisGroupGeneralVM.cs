/*
 * Holds four text values for the general section of an axis group's online view: group state,
 * previous group state, group error and error description. Each starts as an empty string, and
 * each setter returns early when the new value equals the stored one, so the base Set runs only on
 * a real change.
 */
using PELTELOR.ElreVia.Core.Components;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupOnline
{
    /// <summary>
    /// General view model
    /// </summary>
    internal class AxisGroupGeneralVM : ValidatableViewModelBase
    {
        /// <summary>
        /// The state tag value
        /// </summary>
        public string GroupState
        {
            get
            {
                return _groupState;
            }
            set
            {
                // Equals is called on the stored string, so the comparison is ordinal and
                // case-sensitive; "Standby" and "STANDBY" count as different and the second
                // assignment goes through to Set.
                if (_groupState.Equals(value))
                {
                    return;
                }

                Set(ref _groupState, value);
            }
        }

        /// <summary>
        /// The preState tag value
        /// </summary>
        public string PreGroupState 
        {
            get
            {
                return _preGroupState;
            }
            set
            {
                if (_preGroupState.Equals(value))
                {
                    return;
                }

                Set(ref _preGroupState, value);
            }
        }

        /// <summary>
        /// The error group tag
        /// </summary>
        public string GroupError
        {
            get
            {
                return _groupError;
            }
            set
            {
                if (_groupError.Equals(value))
                {
                    return;
                }

                Set(ref _groupError, value);
            }
        }
      
        /// <summary>
        /// The error description tag
        /// </summary>
        public string ErrorDescription
        {
            get
            {
                return _errorDescription;
            }
            set
            {
                if (_errorDescription.Equals(value))
                {
                    return;
                }

                Set(ref _errorDescription, value);
            }
        }

        #region Private fields
        /// <summary>
        /// Starting these at empty rather than null keeps the Equals calls in the setters from
        /// running on a null field before any value is assigned.
        /// </summary>
        private string _groupState = string.Empty;
        private string _preGroupState = string.Empty;
        private string _groupError = string.Empty;
        private string _errorDescription = string.Empty;
        #endregion
    }
}
