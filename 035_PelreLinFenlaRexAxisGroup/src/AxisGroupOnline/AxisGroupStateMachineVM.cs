/*
 * Keeps an axis group's state text and picks the name of the image shown for it. Setting
 * GroupState stores the text and then recomputes GroupStateImage by upper-casing the text and
 * testing it for known state words in a fixed order, falling back to the none image when nothing
 * matches. CultureInfo is read from the component manager on each access.
 */
using PelreLin.FenlaRex.ControlLib;
using PELTELOR.ElreVia.Core.Components;
using System.Globalization;

namespace PelreLin.FenlaRex.AxisGroup.AxisGroupOnline
{
    /// <summary>
    /// Prototype of the machine state
    /// </summary>
    internal class AxisGroupStateMachineVM : ValidatableViewModelBase
    {
        #region Private fields
        private string _groupState;
        /// <summary>
        /// These values are image names, not state words; SetGroupStateImage maps each matched
        /// state word to one of them.
        /// </summary>
        private static readonly string AXISGROUP_STATE_NONE_IMAGE = "AxisGroupStateNone";
        private static readonly string AXISGROUP_STATE_GROUPDISABLED_IMAGE = "AxisGroupStateGroupDisabled";
        private static readonly string AXISGROUP_STATE_GROUPSTANDBY_IMAGE = "AxisGroupStateGroupStandby";
        private static readonly string AXISGROUP_STATE_GROUPMOVING_IMAGE = "AxisGroupStateGroupMoving";
        private static readonly string AXISGROUP_STATE_GROUPSTOPPING_IMAGE = "AxisGroupStateGroupStopping";
        private static readonly string AXISGROUP_STATE_GROUPERRORSTOP_IMAGE = "AxisGroupStateGroupErrorStop";
        /// <summary>
        /// The state image
        /// </summary>
        private string _groupStateImage = AXISGROUP_STATE_NONE_IMAGE;
        #endregion

        #region Properties
        /// <summary>
        /// The groupstate value from online watch
        /// </summary>
        public string GroupState
        {
            get { return _groupState; }
            set
            {
                // Unlike GroupStateImage's setter there is no equality check here, so the image is
                // recomputed even when the same text is assigned again.
                Set(ref _groupState, value);
                SetGroupStateImage(_groupState);
            }
        }

        /// <summary>
        /// Set group state image
        /// </summary>
        /// <param name="groupState"></param>
        private void SetGroupStateImage(string groupState)
        {
            // The image is reset to none first so that text with no known state word, such as
            // "Unknown", never keeps the previous image; groupState must not be null because
            // ToUpper is called on it.
            GroupStateImage = AXISGROUP_STATE_NONE_IMAGE;
            // GROUPDISABLED
            if (groupState.ToUpper().Contains("GROUPDISABLED"))
            {
                // The checks run in order and the first substring hit returns, so "groupMoving_1"
                // upper-cases to "GROUPMOVING_1" and gets the moving image after the disabled and
                // standby tests fail.
                GroupStateImage = AXISGROUP_STATE_GROUPDISABLED_IMAGE;
                return;
            }

            // GROUPSTANDBY
            if (groupState.ToUpper().Contains("GROUPSTANDBY"))
            {
                GroupStateImage = AXISGROUP_STATE_GROUPSTANDBY_IMAGE;
                return;
            }

            // GROUPMOVING
            if (groupState.ToUpper().Contains("GROUPMOVING"))
            {
                GroupStateImage = AXISGROUP_STATE_GROUPMOVING_IMAGE;
                return;
            }

            // GROUPSTOPPING
            if (groupState.ToUpper().Contains("GROUPSTOPPING"))
            {
                GroupStateImage = AXISGROUP_STATE_GROUPSTOPPING_IMAGE;
                return;
            }

            // GROUPERRORSTOP
            if (groupState.ToUpper().Contains("GROUPERRORSTOP"))
            {
                GroupStateImage = AXISGROUP_STATE_GROUPERRORSTOP_IMAGE;
                return;
            }
        }

        /// <summary>
        /// State image on view
        /// </summary>
        public string GroupStateImage
        {
            get
            {
                return _groupStateImage;
            }
            set
            {
                if (_groupStateImage.Equals(value))
                {
                    return;
                }

                Set(ref _groupStateImage, value);
            }
        }


        /// <summary>
        /// Gets the current culture info.
        /// </summary>
        public CultureInfo CultureInfo
        {
            // Read on every access rather than cached, so a change of the effective culture shows
            // on the next read.
            get { return PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.EffectiveCulture; }
        }
        #endregion
    }
}
