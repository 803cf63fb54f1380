// Written for this build (060's own code, not shipped; its .xaml was not in the repository): the window that shows the progress of a
// backup/restore run, in its plainest form (ProcessingWindowViewModel holds the logic). WPF: it compiles here, it does not run under Mono.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class ProcessingWindow : Window
    {
        public ProcessingWindow()
        {
            Width = 480;
            Height = 320;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            SetBinding(TitleProperty, new Binding("Title"));
            var panel = new StackPanel { Margin = new Thickness(8) };
            var label = new TextBlock();
            label.SetBinding(TextBlock.TextProperty, new Binding("ProcessingLable"));
            panel.Children.Add(label);
            var total = new ProgressBar { Height = 16, Maximum = 100 };
            total.SetBinding(ProgressBar.ValueProperty, new Binding("TotalProgressValue"));
            panel.Children.Add(total);
            var steps = new ItemsControl { DisplayMemberPath = "ProgressTitle" };
            steps.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("ProgressItems"));
            panel.Children.Add(steps);
            var cancel = new Button { Content = "Cancel" };
            cancel.SetBinding(Button.CommandProperty, new Binding("CancelButtonClickCommand"));
            panel.Children.Add(cancel);
            Content = panel;
            Closing += (sender, e) => (DataContext as ProcessingWindowViewModel)?.ClosingWindowCommand.Execute(e);
        }
    }
}
