/*
 * Tracks the pointer over a WPF element and copies that state into the IsMouseOver flag of a
 * logical function view model found through the element's DataContext. OnAttached subscribes the
 * two mouse handlers and OnDetaching removes them. Each handler asks GetAttachedViewModel for its
 * target and does nothing when none is found, so elements bound to other data are left untouched.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.Behaviors.AX3
{
    using System.Windows;
    using System.Windows.Interactivity;
    using ViewModel.AX3;

    public class MouseOverBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // Subscribing here works because AssociatedObject is set by the time OnAttached runs.
            AssociatedObject.MouseEnter += AssociatedObject_MouseEnter;
            AssociatedObject.MouseLeave += AssociatedObject_MouseLeave;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            // Removing the same handlers means a detached behavior no longer writes to the view
            // model.
            AssociatedObject.MouseEnter -= AssociatedObject_MouseEnter;
            AssociatedObject.MouseLeave -= AssociatedObject_MouseLeave;
        }

        private void AssociatedObject_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ILogicalFunctionVM logicalFuncVM = GetAttachedViewModel();
            if (logicalFuncVM == null)
            {
                return;
            }

            logicalFuncVM.IsMouseOver = false;
        }

        private void AssociatedObject_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ILogicalFunctionVM logicalFuncVM = GetAttachedViewModel();
            if (logicalFuncVM == null)
            {
                return;
            }

            logicalFuncVM.IsMouseOver = true;
        }

        /// <summary>
        /// Branch order decides the result: the first DataContext type that matches wins, and a
        /// derived view model such as Ax2HsioGeneralVm falls into the Ax332HsioGeneralVM branch.
        /// Any other DataContext, including null, gives null. The result can also be null when the
        /// chosen property is itself null.
        /// </summary>
        private ILogicalFunctionVM GetAttachedViewModel()
        {
            ILogicalFunctionVM logicalFuncVM = null;
            if (AssociatedObject.DataContext is ILogicalFunctionVM)
            {
                logicalFuncVM = AssociatedObject.DataContext as ILogicalFunctionVM;
            }
            else if (AssociatedObject.DataContext is PhysicalChannelSelectionVM)
            {
                logicalFuncVM = (AssociatedObject.DataContext as PhysicalChannelSelectionVM).LogicalFunction;
            }
            else if (AssociatedObject.DataContext is AX3HsioGeneralVM)
            {
                logicalFuncVM = (AssociatedObject.DataContext as AX3HsioGeneralVM).SSIEncoderFunc;
            }
            else if(AssociatedObject.DataContext is Ax332HsioGeneralVM)
            {
                logicalFuncVM = (AssociatedObject.DataContext as Ax332HsioGeneralVM).SSIEncoderFunc;
            }

            return logicalFuncVM;
        }
    }
}
