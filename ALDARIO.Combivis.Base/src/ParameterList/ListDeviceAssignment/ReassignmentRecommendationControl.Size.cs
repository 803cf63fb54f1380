// Written for this build: the member of 091's reassignment recommendation control that the parameter-list editor (another version) calls: the size its WinForms host needs.
using System.Windows;

namespace ALDARIO.Combivis.Base.ParameterList.ListDeviceAssignment
{
    public partial class ReassignmentRecommendationControl
    {
        /// <summary>The size the control wants when it may take any room (its desired size), in whole pixels.</summary>
        public System.Drawing.Size GetDesiredFormsContainerSize()
        {
            Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return new System.Drawing.Size((int)System.Math.Ceiling(DesiredSize.Width), (int)System.Math.Ceiling(DesiredSize.Height));
        }
    }
}
