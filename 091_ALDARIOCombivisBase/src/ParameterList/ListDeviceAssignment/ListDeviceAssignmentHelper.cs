using System;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using ALDARIO.Combivis.Base.Properties;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities; using ALDARIO.Combivis.Utilities;
using ALDARIO.Utilities.CollectionExtensions;

namespace ALDARIO.Combivis.Base.ParameterList.ListDeviceAssignment
{
    /// <summary>
    /// Provides a set of methods to deal with parameter lists in relation to devices and vice versa, 
    /// based on the location and content of a parameter list in a project
    /// </summary>
    public class ListDeviceAssignmentHelper
    {
        /// <summary>
        /// True to recommend moving a parameter list from project root to a consistent device, p.e. to position 
        /// it below the device; or false to always regard parameter lists in project root to be correctly placed
        /// </summary>
        public static bool WarnWhenListWithContentOfOneDeviceIsLocatedInRoot
        {
            // Always false, so a single-device list in the project root never gets the
            // MoveFromRootToDevice recommendation; the recommendation object and its WarningText
            // check this same switch.
            get { return false; }
        }

        /// <summary>
        /// Classifies where a list sits against the devices its entries name. The parent reference
        /// is -1 in the project root, and the recommended reference is -1 when the list should go
        /// to the root.
        /// </summary>
        public static ListDeviceAssignmentRecommendation GetListDeviceAssignmentRecommendation(IParameterList listViewModel)
        {
            var actualParentDeviceObject = listViewModel.ListObject.GetParentALDARIODeviceObject();
            // -1 marks the project root, so -1 must never be used as a real device reference.
            var actualParentDeviceReference = actualParentDeviceObject != null ? actualParentDeviceObject.GetDeviceReferenceForDeviceObject() : (int)-1;
            
            // Entry references are cast to ushort and de-duplicated, so a list whose entries all
            // name device 3 gives [3], and one naming 3 and 5 gives two items.
            var entriesDeviceReferences = listViewModel.Entries.OfType<IDefaultParameterListEntry>().Select((entry) => (ushort)entry.DeviceReference).Distinct().ToList();
            // An empty list, or one without default entries, produces no warning wherever it sits.
            if (entriesDeviceReferences.Count == 0)
            {
                // Empty list - nothing to warn against
                return new ListDeviceAssignmentRecommendation(ListDeviceAssignmentRecommendationType.NoWarning, actualParentDeviceReference, actualParentDeviceReference);
            }

            // From here on the list has at least one distinct device reference.
            if (actualParentDeviceObject == null)
            {
                // Project root
                if (entriesDeviceReferences.Count > 1)
                {
                    // Multi-Device list - everything is ok
                    return new ListDeviceAssignmentRecommendation(ListDeviceAssignmentRecommendationType.NoWarning, actualParentDeviceReference, actualParentDeviceReference);
                }

                if (WarnWhenListWithContentOfOneDeviceIsLocatedInRoot)
                {
                    // All content belongs to one device - move the list into one device so it's better visible and more consistent
                    return new ListDeviceAssignmentRecommendation(ListDeviceAssignmentRecommendationType.MoveFromRootToDevice, actualParentDeviceReference, entriesDeviceReferences[0]);
                }
                else
                {
                    // Lists in project root are always considered correct
                    return new ListDeviceAssignmentRecommendation(ListDeviceAssignmentRecommendationType.NoWarning, actualParentDeviceReference, actualParentDeviceReference);
                }
            }
            else
            {
                // The ushort is widened to int before the compare, so a parent of -1 can never
                // match here; that case is already handled above.
                if (entriesDeviceReferences.Any((dr) => dr != actualParentDeviceReference))
                {
                    // One foreign device: the list can be moved to that device, or its entries can
                    // be reassigned to the parent.
                    if (entriesDeviceReferences.Count == 1)
                    {
                        // Single Device list which refers to a another device
                        return new ListDeviceAssignmentRecommendation(ListDeviceAssignmentRecommendationType.RepositionListOrReassignParameters, actualParentDeviceReference, entriesDeviceReferences[0]);
                    }
                    else
                    {
                        // Multi Device list below a device - move to root
                        return new ListDeviceAssignmentRecommendation(ListDeviceAssignmentRecommendationType.MoveFromDeviceToRoot, actualParentDeviceReference, -1);
                    }
                }
                else
                {
                    // Device list
                    return new ListDeviceAssignmentRecommendation(ListDeviceAssignmentRecommendationType.NoWarning, actualParentDeviceReference, actualParentDeviceReference);
                }
            }
        }

        /// <summary>
        /// Overwrites the device reference of every default entry, whatever it was before, and logs
        /// one information message for the list.
        /// </summary>
        public static void ReassignAllParameters(IParameterList listViewModelToModify, ushort targetDeviceReference)
        {
            listViewModelToModify.Entries.OfType<IDefaultParameterListEntry>().ForEach((entry) => entry.DeviceReference = targetDeviceReference);
            ALDARIOUtilities.MessageHandler.LogMessage(string.Format(Resources.ParametersInList_0_AssignedToDevice_1_, listViewModelToModify.ListObject.MetaObject.Name, targetDeviceReference.GetDeviceName()), PELTELOR.ElreVia.Core.Messages.Severity.Information, listViewModelToModify.ListObject.MetaObject.ProjectHandle, listViewModelToModify.ListObject.MetaObject.ObjectGuid);
        }

        /// <summary>
        /// Does nothing and logs nothing when no device object exists for the reference in the
        /// list's project.
        /// </summary>
        public static void MoveListToDevice(IParameterList listViewModel, ushort targetDeviceReference, bool openAfterwards)
        {
            var targetDeviceObject = ObjectAndDeviceTreeHelper.GetDeviceObjectForDeviceReference(targetDeviceReference, listViewModel.ListObject.MetaObject.ProjectHandle);
            if (targetDeviceObject == null)
            {
                return;
            }

            listViewModel.ListObject.MetaObject.ProjectHandle.MoveObjectInProject(listViewModel.ListObject.MetaObject.ObjectGuid, targetDeviceObject.MetaObject.ObjectGuid, openAfterwards);
            ALDARIOUtilities.MessageHandler.LogMessage(string.Format(Resources.ParameterList_0_MovedToDevice_1_, listViewModel.ListObject.MetaObject.Name, targetDeviceReference.GetDeviceName()), PELTELOR.ElreVia.Core.Messages.Severity.Information, listViewModel.ListObject.MetaObject.ProjectHandle, listViewModel.ListObject.MetaObject.ObjectGuid);
        }

        /// <summary>
        /// Acts only on a warning. A recommended reference of -1 means the project root; any other
        /// value is cast to ushort for MoveListToDevice.
        /// </summary>
        public static void MoveListToRecommendedPosition(IParameterList listViewModel, bool openAfterwards)
        {
            var recommendation = GetListDeviceAssignmentRecommendation(listViewModel);
            if (recommendation.Recommendation != ListDeviceAssignmentRecommendationType.NoWarning)
            {
                // MoveFromDeviceToRoot is the only type that recommends -1, so this branch handles
                // exactly that case.
                if (recommendation.RecommendedParentDeviceReference == -1)
                {
                    // Move to project root
                    listViewModel.ListObject.MetaObject.ProjectHandle.MoveObjectInProject(listViewModel.ListObject.MetaObject.ObjectGuid, Guid.Empty, openAfterwards); // Empty Guid = project root
                    ALDARIOUtilities.MessageHandler.LogMessage(string.Format(Resources.ParameterList_0_MovedToProjectRoot, listViewModel.ListObject.MetaObject.Name), PELTELOR.ElreVia.Core.Messages.Severity.Information, listViewModel.ListObject.MetaObject.ProjectHandle, listViewModel.ListObject.MetaObject.ObjectGuid);
                }
                else
                {
                    // Move below device
                    MoveListToDevice(listViewModel, (ushort)recommendation.RecommendedParentDeviceReference, openAfterwards);
                }
            }
        }
    }
}
