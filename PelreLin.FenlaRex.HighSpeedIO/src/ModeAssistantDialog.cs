// Written for this build (the family's missing dialog, used by 056's homing page): the homing mode assistant, a plain
// WPF window over 042's HomingModeAssistantVM (the homing conditions to choose, the mode they give, OK / Cancel).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    public class ModeAssistantDialog : Window
    {
        public ModeAssistantDialog()
        {
            Title = "Homing Mode";
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            var panel = new StackPanel { Margin = new Thickness(10) };
            panel.Children.Add(Choice("HomingOnSettings", "SelectedHomingOn"));
            panel.Children.Add(Choice("HomingWithZSettings", "SelectedHomingWithZ"));
            panel.Children.Add(Choice("HomingEdgeSettings", "SelectedHomingEdge"));
            panel.Children.Add(Choice("HomingStartDirectionSettings", "SelectedHomingStartDirection"));
            var mode = new TextBlock { Margin = new Thickness(0, 8, 0, 8) };
            mode.SetBinding(TextBlock.TextProperty, new Binding("SelectedHomingMode"));
            panel.Children.Add(mode);

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(0, 0, 8, 0) };
            ok.Click += (s, e) => DialogResult = true;
            var cancel = new Button { Content = "Cancel", IsCancel = true, MinWidth = 75 };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            panel.Children.Add(buttons);
            Content = panel;
        }

        static ComboBox Choice(string stItems, string stSelected)
        {
            var box = new ComboBox { Margin = new Thickness(0, 0, 0, 4), MinWidth = 200 };
            box.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(stItems));
            box.SetBinding(Selector.SelectedItemProperty, new Binding(stSelected) { Mode = BindingMode.TwoWay });
            return box;
        }
    }
}
