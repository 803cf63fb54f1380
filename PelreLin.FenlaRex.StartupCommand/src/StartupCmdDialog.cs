// Written for this build: the startup-command dialog (not shipped), in its plainest form over
// StartupCmdViewModel (its DataContext): the removable disk, the commands, the buttons and the messages.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using PelreLin.FenlaRex.StartupCommand.View;

namespace PelreLin.FenlaRex.StartupCommand
{
    public class StartupCmdDialog : Window
    {
        public StartupCmdDialog()
        {
            Title = "Startup command";
            Width = 720;
            Height = 520;
            var panel = new DockPanel();

            PortableDeviceCB = new ComboBox { DisplayMemberPath = "DisplayName" };
            PortableDeviceCB.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("DiskList"));
            PortableDeviceCB.SetBinding(Selector.SelectedIndexProperty, new Binding("SelectedDiskIndex") { Mode = BindingMode.TwoWay });
            DockPanel.SetDock(PortableDeviceCB, Dock.Top);
            panel.Children.Add(PortableDeviceCB);

            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (var (text, command) in new[] { ("Template", "TemplateBtnClickCommand"), ("Open", "OpenBtnCommand"), ("Save", "SaveBtnCommand"),
                ("Additional files", "AdditionalFilesBtnClickCommand"), ("Up", "MoveUpCommand"), ("Down", "MoveDownCommand"),
                ("Delete", "DeleteCommand"), ("Check", "PreGenerateCommand"), ("Generate", "GenerateBtnClickCommand"), ("Close", "CloseCommand") })
            {
                var button = new Button { Content = text };
                button.SetBinding(Button.CommandProperty, new Binding(command));
                buttons.Children.Add(button);
            }
            DockPanel.SetDock(buttons, Dock.Top);
            panel.Children.Add(buttons);

            MessageWindow = new MessageView { Height = 140 };
            DockPanel.SetDock(MessageWindow, Dock.Bottom);
            panel.Children.Add(MessageWindow);

            CommandView = new ListView { DisplayMemberPath = "DisplayName" };
            CommandView.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("StartupCmdList"));
            panel.Children.Add(CommandView);
            Content = panel;
        }

        /// <summary>The list of the commands.</summary>
        public ListView CommandView { get; }

        /// <summary>The list of the removable disks.</summary>
        public ComboBox PortableDeviceCB { get; }

        /// <summary>The messages of the last check or run.</summary>
        public MessageView MessageWindow { get; }
    }
}
