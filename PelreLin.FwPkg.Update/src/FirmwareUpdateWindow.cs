// Written for this build: 053's firmware update window (its .xaml and code-behind were not shipped), in its plainest form: the
// package path with a browse and a download button, the package's target, the signature and file checks, the update progress
// and the update/cancel buttons, all bound to FirmwareUpdateVM, which does the work.
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FwPkg.Update
{
    public class FirmwareUpdateWindow : ModalWpfWindow
    {
        /// <summary>A window for the update; <paramref name="filterApplied"/>: opened from the device tree's context menu.</summary>
        public FirmwareUpdateWindow(bool filterApplied)
        {
            FilterApplied = filterApplied;
            Title = PelreLin.FwPkg.Update.Resources.PRODUCT_NAME;
            Width = 560;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            var provider = new PackageServiceProvider();
            var vm = new FirmwareUpdateVM(this, provider.PackageService as IPackageLoaderService, filterApplied);
            DataContext = vm;
            Content = BuildContent();
            Closing += (sender, e) => vm.ClosingWindowCommand.Execute(e);
        }

        /// <summary>Whether the window was opened from the device tree's context menu (the command's filter applies).</summary>
        public bool FilterApplied { get; }

        static UIElement BuildContent()
        {
            var panel = new StackPanel { Margin = new Thickness(10) };

            var packageRow = new DockPanel { Margin = new Thickness(0, 0, 0, 6) };
            var download = Button("...", "DownloadBtnClickCommand");
            DockPanel.SetDock(download, Dock.Right);
            packageRow.Children.Add(download);
            var paths = new ComboBox { IsEditable = false };
            paths.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("PackagePaths"));
            paths.SetBinding(Selector.SelectedIndexProperty, new Binding("SelectPackageIndex") { Mode = BindingMode.TwoWay });
            paths.SetBinding(IsEnabledProperty, new Binding("IsPackageSelectEnable"));
            packageRow.Children.Add(paths);
            panel.Children.Add(packageRow);

            foreach (var name in new[] { "Vendor", "DeviceType", "DeviceId", "DeviceVersion", "MiniFWVersion" })
            {
                var text = new TextBlock();
                text.SetBinding(TextBlock.TextProperty, new Binding(name) { StringFormat = name + ": {0}" });
                panel.Children.Add(text);
            }

            panel.Children.Add(Progress("SignCheckProgress", "MaxSignCheckProgress"));
            panel.Children.Add(Progress("FileCheckProgress", "MaxFileCheckProgress"));
            var errors = new ListBox { MaxHeight = 120 };
            errors.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("IntegrityErrorCollection"));
            panel.Children.Add(errors);

            panel.Children.Add(Progress("UpdateProgress", "MaxUpdateProgress"));
            var message = new TextBlock();
            message.SetBinding(TextBlock.TextProperty, new Binding("UpdateProgressMessage"));
            panel.Children.Add(message);

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(Button("Update", "UpdateCommand"));
            buttons.Children.Add(Button("Cancel", "CancelCommand"));
            panel.Children.Add(buttons);
            return panel;
        }

        static Button Button(string text, string command)
        {
            var button = new Button { Content = text, MinWidth = 75, Margin = new Thickness(4, 0, 0, 0) };
            button.SetBinding(System.Windows.Controls.Primitives.ButtonBase.CommandProperty, new Binding(command));
            return button;
        }

        static ProgressBar Progress(string value, string maximum)
        {
            var bar = new ProgressBar { Height = 14, Margin = new Thickness(0, 4, 0, 4) };
            bar.SetBinding(System.Windows.Controls.Primitives.RangeBase.ValueProperty, new Binding(value) { Mode = BindingMode.OneWay });
            bar.SetBinding(System.Windows.Controls.Primitives.RangeBase.MaximumProperty, new Binding(maximum) { Mode = BindingMode.OneWay });
            return bar;
        }
    }
}
