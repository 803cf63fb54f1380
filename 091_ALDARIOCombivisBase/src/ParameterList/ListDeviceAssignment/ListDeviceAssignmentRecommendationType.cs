namespace ALDARIO.Combivis.Base.ParameterList.ListDeviceAssignment
{
    /// <summary>
    /// Outcome of checking a list's location against the devices of its entries.
    /// </summary>
    public enum ListDeviceAssignmentRecommendationType
    {
        NoWarning,
        MoveFromRootToDevice,
        RepositionListOrReassignParameters,
        MoveFromDeviceToRoot
    }
}
