/*
 * Lets a user choose how an axis homes and works out the matching homing mode from that choice.
 * Choosing a homing-on source swaps in the Z-pulse, edge and start-direction lists that the rules
 * table gives for it and resets each to its first entry. The mode is then looked up from all four
 * selections. The isLinkChange flag makes this reset run the lookup once, after all four values
 * agree, instead of after each step.
 */
using GalaSoft.MvvmLight;
using System.Collections.ObjectModel;

namespace PelreLin.FenlaRex.ControlLib {
    public class HomingModeAssistantVM : ValidatableViewModelBase {
        /// <summary>
        /// Holds two tables: the sub-option lists for each HomingON value, and the mode for each
        /// full four-part condition.
        /// </summary>
        private readonly HomoingModeRules homingModeRules;
        /// <summary>
        /// True only while SelectedHomingOn resets the sub-options; the Z-pulse and edge setters
        /// skip the lookup while it is set.
        /// </summary>
        private bool isLinkChange;

        /// <summary>
        /// Passing true for exHomeMode adds Collision_Point as an eighth choice.
        /// </summary>
        public HomingModeAssistantVM(bool exHomeMode, string homingModeType) {
            homingModeRules = new HomoingModeRules();
            HomingOnSettings = new Collection<HomingON>() { HomingON.Negative_Limit, HomingON.Positive_Limit, HomingON.Negative_Home_Switch, HomingON.Positive_Home_Switch,
                HomingON.Home_Switch, HomingON.Index_Pulse, HomingON.Current_Position};
            if (exHomeMode) {
                HomingOnSettings.Add(HomingON.Collision_Point);
            }
            // Assigning through the property runs the full reset, so the sub-lists and
            // SelectedHomingMode are filled before the constructor returns.
            SelectedHomingOn = HomingON.Current_Position;
            HomingModeType = homingModeType;
        }

        public string HomingModeType { get; private set; }

        protected Collection<HomingON> _homingOnSettings;
        protected Collection<HomingWithZPulse> _homingWithZSettings;
        protected Collection<HomingEdge> _homingEdgeSettings;
        protected Collection<StartDirection> _homingStartDirectionSettings;

        public Collection<HomingON> HomingOnSettings {
            get { return _homingOnSettings; }
            private set { Set<Collection<HomingON>>(ref _homingOnSettings, value); }
        }

        public Collection<HomingWithZPulse> HomingWithZSettings {
            get { return _homingWithZSettings; }
            private set { Set<Collection<HomingWithZPulse>>(ref _homingWithZSettings, value); }
        }

        public Collection<HomingEdge> HomingEdgeSettings {
            get { return _homingEdgeSettings; }
            private set { Set<Collection<HomingEdge>>(ref _homingEdgeSettings, value); }
        }

        public Collection<StartDirection> HomingStartDirectionSettings {
            get { return _homingStartDirectionSettings; }
            private set { Set<Collection<StartDirection>>(ref _homingStartDirectionSettings, value); }
        }

        protected HomingON _selectedHomingOn;
        protected HomingWithZPulse _selectedHomingWithZ;
        protected HomingEdge _selectedHomingEdge;
        protected StartDirection _selectedHomingStartDirection;
        protected ExHomingMode _selectedHomingMode;

        public HomingON SelectedHomingOn {
            get {
                return _selectedHomingOn;
            }
            set {
                Set<HomingON>(ref _selectedHomingOn, value);
                // Set before the sub-selections change so that the Z-pulse and edge setters below
                // do not look up a condition that mixes old and new values.
                isLinkChange = true;
                HomingWithZSettings = homingModeRules.HomingSubConditons[_selectedHomingOn].HomingWithZs;
                HomingEdgeSettings = homingModeRules.HomingSubConditons[_selectedHomingOn].HomingEdges;
                HomingStartDirectionSettings = homingModeRules.HomingSubConditons[_selectedHomingOn].StartDirections;
                // Each list is read at index 0, so the rules must give every HomingON at least one
                // entry in each list. Start direction is assigned last because its setter does the
                // single lookup and clears the flag.
                SelectedHomingWithZ = _homingWithZSettings[0];
                SelectedHomingEdge = _homingEdgeSettings[0];
                SelectedHomingStartDirection = _homingStartDirectionSettings[0];
            }
        }

        public HomingWithZPulse SelectedHomingWithZ {
            get {
                return _selectedHomingWithZ;
            }
            set {
                Set<HomingWithZPulse>(ref _selectedHomingWithZ, value);
                if (!isLinkChange) {
                    RefreshHomingMode();
                }
            }
        }

        public HomingEdge SelectedHomingEdge {
            get {
                return _selectedHomingEdge;
            }
            set {
                Set<HomingEdge>(ref _selectedHomingEdge, value);
                if (!isLinkChange) {
                    RefreshHomingMode();
                }
            }
        }

        public StartDirection SelectedHomingStartDirection {
            get {
                return _selectedHomingStartDirection;
            }
            set {
                Set<StartDirection>(ref _selectedHomingStartDirection, value);
                // Runs whether or not a reset is under way, so one line both finishes a reset and
                // handles a user picking a direction directly.
                RefreshHomingMode();
                isLinkChange = false;
            }
        }

        public ExHomingMode SelectedHomingMode {
            get {
                return _selectedHomingMode;
            }
            set {
                Set<ExHomingMode>(ref _selectedHomingMode, value);
            }
        }

        /// <summary>
        /// The four current selections together form the key into HomingConditions.
        /// </summary>
        private void RefreshHomingMode() {
            HomingModeCondition c = new HomingModeCondition(SelectedHomingOn, SelectedHomingWithZ, SelectedHomingEdge,
            SelectedHomingStartDirection);
            SelectedHomingMode = homingModeRules.HomingConditions[c];
        }
    }
}
