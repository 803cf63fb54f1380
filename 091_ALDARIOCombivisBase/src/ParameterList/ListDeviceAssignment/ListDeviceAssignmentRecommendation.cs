/*
 * Holds one verdict from ListDeviceAssignmentHelper.GetListDeviceAssignmentRecommendation: the
 * kind of advice, the device reference of the list's current parent and the suggested parent. The
 * flags and the warning text are derived from these values for display. A reference of -1 stands
 * for the project root: the helper passes it when the list has no parent device, and when it
 * advises moving to the root. All three values are set only in the constructor.
 */
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;
using ALDARIO.Utilities.NotifyPropertyChanged;

namespace ALDARIO.Combivis.Base.ParameterList.ListDeviceAssignment
{
    public class ListDeviceAssignmentRecommendation : NPCBase
    {
        public ListDeviceAssignmentRecommendation(ListDeviceAssignmentRecommendationType recommendation, int actualParentDeviceReference, int recommendedParentDeviceReference)
        {
            Recommendation = recommendation;
            ActualParentDeviceReference = actualParentDeviceReference;
            RecommendedParentDeviceReference = recommendedParentDeviceReference;
        }

        public ListDeviceAssignmentRecommendationType Recommendation { get; private set; }
        /// <summary>
        /// When this is -1, MoveListToRecommendedPosition moves the list to the project root;
        /// otherwise it casts the value to ushort and moves the list below that device.
        /// </summary>
        public int RecommendedParentDeviceReference { get; private set; }
        public int ActualParentDeviceReference { get; private set; }

        /// <summary>
        /// True for every type except NoWarning, MoveFromRootToDevice included.
        /// </summary>
        public bool Warning { get { return Recommendation != ListDeviceAssignmentRecommendationType.NoWarning; } }
        /// <summary>
        /// RepositionListOrReassignParameters counts both as a move and as a reassignment
        /// (RecommendReassign is true for it too). MoveFromRootToDevice counts only while the
        /// helper's flag is true; its getter returns false.
        /// </summary>
        public bool RecommendMoveToDevice { get { return (Recommendation == ListDeviceAssignmentRecommendationType.RepositionListOrReassignParameters) || (ListDeviceAssignmentHelper.WarnWhenListWithContentOfOneDeviceIsLocatedInRoot && Recommendation == ListDeviceAssignmentRecommendationType.MoveFromRootToDevice); } }
        public bool RecommendMoveToRoot { get { return Recommendation == ListDeviceAssignmentRecommendationType.MoveFromDeviceToRoot; } }
        public bool RecommendReassign { get { return Recommendation == ListDeviceAssignmentRecommendationType.RepositionListOrReassignParameters; } }

        public string WarningText 
        { 
            get 
            {
                switch (Recommendation)
                {
                    case ListDeviceAssignmentRecommendationType.RepositionListOrReassignParameters:
                        // Example: a list below device 3 whose entries all reference device 5 has
                        // an actual reference of 3 and a recommended reference of 5, and both
                        // names are filled in here.
                        return string.Format("The list is located below device '{0}', but contains only parameters of device '{1}'.\r\nTo avoid confusion, it is recommended to choose one of the following options:", ActualParentDeviceReference.GetDeviceName(), RecommendedParentDeviceReference.GetDeviceName());

                    case ListDeviceAssignmentRecommendationType.MoveFromDeviceToRoot:
                        return "This list is located below a device, but contains parameters of more than one device.\r\nIt is recommended to locate multi-device parameter lists in the project root.";

                    case ListDeviceAssignmentRecommendationType.MoveFromRootToDevice:
                        // Checks the same flag the helper uses, so this text appears only when
                        // that case is meant to warn; otherwise the text is empty.
                        if (ListDeviceAssignmentHelper.WarnWhenListWithContentOfOneDeviceIsLocatedInRoot)
                        {
                            return string.Format("The list is located in the project root, but contains only parameters of one device ('{0}').          \r\n          For better clarity it is recommended, to move the list below the device.", RecommendedParentDeviceReference.GetDeviceName());
                        }
                        else
                        {
                            // No warning in this case
                            return string.Empty;
                        }

                    // NoWarning and any unlisted value give an empty text.
                    case ListDeviceAssignmentRecommendationType.NoWarning:
                    default:
                        return string.Empty;
                }
            } 
        }
    }
}
