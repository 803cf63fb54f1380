/*
 * Turns three button clicks into events, so that a host can move the list to the root, move it to
 * the recommended device, or reassign its parameters. The control itself changes nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ALDARIO.Combivis.Base.ParameterList.ListDeviceAssignment
{
    /// <summary>
    /// Interaction logic for ReassignmentRecommendationControl.xaml
    /// </summary>
    public partial class ReassignmentRecommendationControl : UserControl
    {
        public event EventHandler MoveListToRoot;
        public event EventHandler MoveListToRecommendedParent;
        public event EventHandler ReassignParametersToParentDevice;

        public ReassignmentRecommendationControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The move-to-device button raises MoveListToRecommendedParent, with empty event args.
        /// </summary>
        private void ButtonMoveToDevice_Click(object sender, RoutedEventArgs e)
        {
            // With no subscriber the event is null, so the click does nothing.
            if (MoveListToRecommendedParent != null)
            {
                MoveListToRecommendedParent.Invoke(this, EventArgs.Empty);
            }
        }

        private void ButtonMoveToRoot_Click(object sender, RoutedEventArgs e)
        {
            if (MoveListToRoot != null)
            {
                MoveListToRoot.Invoke(this, EventArgs.Empty);
            }
        }

        private void ButtonReassignParameters_Click(object sender, RoutedEventArgs e)
        {
            if (ReassignParametersToParentDevice != null)
            {
                ReassignParametersToParentDevice.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
