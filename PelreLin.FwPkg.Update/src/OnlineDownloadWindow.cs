// Written for this build: 053's online download window (its .xaml and code-behind were not shipped), in its plainest form: the
// download servers, the items offered there and a refresh button, bound to the online download view model set as its data
// context (firmware or extensions), which does the work; closing asks the view model first.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FwPkg.Update
{
    public class OnlineDownloadWindow : ModalWpfWindow
    {
        public OnlineDownloadWindow()
        {
            Title = Properties.Resources.ONLINE_DOWNLOAD_WINDOW_TITLE;
            Width = 560;
            Height = 420;
            var panel = new DockPanel { Margin = new Thickness(10) };

            var top = new DockPanel { Margin = new Thickness(0, 0, 0, 6) };
            var refresh = new Button { Content = "Refresh", MinWidth = 75, Margin = new Thickness(4, 0, 0, 0) };
            refresh.SetBinding(ButtonBase.CommandProperty, new Binding("RefreshBtnClickCommand"));
            DockPanel.SetDock(refresh, Dock.Right);
            top.Children.Add(refresh);
            var servers = new ComboBox();
            servers.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("ServerList"));
            servers.SetBinding(Selector.SelectedItemProperty, new Binding("SelectedServer") { Mode = BindingMode.TwoWay });
            top.Children.Add(servers);
            DockPanel.SetDock(top, Dock.Top);
            panel.Children.Add(top);

            var items = new ListBox();
            items.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("DownloadItems"));
            panel.Children.Add(items);
            Content = panel;

            Closing += OnClosing;
            DataContextChanged += (sender, e) =>
            {
                var vm = e.NewValue as OnlineDownloadVMBase;
                if (vm != null)
                    vm.PropertyChanged += (o, a) =>
                    {
                        // The view model closes the window by setting its dialog result.
                        if (a.PropertyName == nameof(OnlineDownloadVMBase.DialogResult) && vm.DialogResult.HasValue && IsVisible)
                            DialogResult = vm.DialogResult;
                    };
            };
        }

        void OnClosing(object sender, CancelEventArgs e)
        {
            var vm = DataContext as OnlineDownloadVMBase;
            if (vm != null)
                vm.ClosingWindowCommand.Execute(e);
        }
    }
}
