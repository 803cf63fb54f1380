/*
 * Label that works as a command source, running its Command when the left mouse button is released
 * over it. A RoutedCommand is first tried through its target-aware CanExecute and Execute with
 * CommandTarget; otherwise, or if that refuses, the command runs through the plain ICommand pair
 * with only CommandParameter.
 */
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;

namespace PelreLin.FenlaRex.ControlLib
{
    public class LabelButton : Label, ICommandSource
    {
        /// <summary>
        /// No property-changed callback is registered, so the label never listens to
        /// CanExecuteChanged and its enabled state doesn't follow the command.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(LabelButton), new UIPropertyMetadata((object)null));
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(LabelButton), new UIPropertyMetadata((object)null));
        public static readonly DependencyProperty CommandTargetProperty = DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(LabelButton), new UIPropertyMetadata((object)null));

        public LabelButton()
        {
        }

        public ICommand Command
        {
            get => (ICommand)this.GetValue(LabelButton.CommandProperty);
            set => this.SetValue(LabelButton.CommandProperty, (object)value);
        }

        public object CommandParameter
        {
            get => this.GetValue(LabelButton.CommandParameterProperty);
            set => this.SetValue(LabelButton.CommandParameterProperty, value);
        }

        public IInputElement CommandTarget
        {
            get => (IInputElement)this.GetValue(LabelButton.CommandTargetProperty);
            set => this.SetValue(LabelButton.CommandTargetProperty, (object)value);
        }

        /// <summary>
        /// 重写OnMouseLeftButtonUp，处理左键事件抛出的Command命令
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);

            // Fires on every left-button release over the label, with no check that the press
            // started on it.
            ICommand innerCommand = this.Command;
            object commandParameter = this.CommandParameter;
            IInputElement commandTarget = this.CommandTarget;
            RoutedCommand routedCommand = innerCommand as RoutedCommand;
            if (routedCommand != null && routedCommand.CanExecute(commandParameter, commandTarget))
            {
                routedCommand.Execute(commandParameter, commandTarget);
            }
            else
            {
                // A null command, or one refusing to run, leaves the click with no effect beyond
                // the base handling.
                if (innerCommand == null || !innerCommand.CanExecute(commandParameter))
                    return;
                innerCommand.Execute(commandParameter);
            }
        }
    }
}
