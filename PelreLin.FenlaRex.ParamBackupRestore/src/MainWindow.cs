// Written for this build (060's own code, not shipped; its .xaml was not in the repository): the "Parameter backup/restore" dialog, in its
// plainest form (its view model, MainWindowViewModel, holds the logic). WPF: it compiles here, it does not run under Mono.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace PelreLin.FenlaRex.ParamBackupRestore
{
    internal class MainWindow : Window
    {
        public MainWindow()
        {
            Title = ParamBackupRestore.Resources.CMD_PARAM_BACKUP_RESTORE_NAME;
            Width = 640;
            Height = 480;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var panel = new StackPanel { Margin = new Thickness(8) };
            var actions = new ComboBox();
            actions.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("Actions"));
            actions.SetBinding(Selector.SelectedItemProperty, new Binding("SelectedAction"));
            panel.Children.Add(actions);
            var sources = new ComboBox { DisplayMemberPath = "TargetSource", SelectedValuePath = "TargetSource" };
            sources.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("TargetSources"));
            sources.SetBinding(Selector.SelectedValueProperty, new Binding("SelectedSource"));
            panel.Children.Add(sources);
            var path = new TextBox();
            path.SetBinding(TextBox.TextProperty, new Binding("ArchiveFilePath"));
            panel.Children.Add(path);
            var load = new Button { Content = "..." };
            load.SetBinding(Button.CommandProperty, new Binding("LoadCommand"));
            panel.Children.Add(load);
            var devices = new ListBox { DisplayMemberPath = "Address", Height = 240 };
            devices.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("TargetDevices"));
            panel.Children.Add(devices);
            var start = new Button { Content = "OK" };
            start.SetBinding(Button.CommandProperty, new Binding("StartCommand"));
            panel.Children.Add(start);
            Content = panel;
        }
    }
}
