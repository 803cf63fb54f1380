// Written for this build: the dialog choosing the additional files for the card (not shipped), in
// its plainest form over AdditionalFilesViewModel (its DataContext): the files' list, OK and Cancel.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.FenlaRex.StartupCommand
{
    public class AdditionalFilesDialog : Window
    {
        public AdditionalFilesDialog()
        {
            Title = "Additional files";
            Width = 480;
            Height = 360;
            var panel = new DockPanel();
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            var ok = new Button { Content = "OK", IsDefault = true };
            ok.SetBinding(Button.CommandProperty, new Binding("OkBtnClickCommand"));
            var cancel = new Button { Content = "Cancel", IsCancel = true };
            cancel.SetBinding(Button.CommandProperty, new Binding("CancelBtnClickCommand"));
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            var files = new ListView();
            files.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("ArchiveCategories"));
            panel.Children.Add(files);
            Content = panel;
        }
    }
}
