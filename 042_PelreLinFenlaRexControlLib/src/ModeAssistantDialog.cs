// Written for this project: the homing mode assistant dialog (not shipped; 065's homing pages open it), in its plainest
// form, built in code: the four choices of its HomingModeAssistantVM (the DataContext; the mode follows from them), OK and
// Cancel. It compiles here; WPF does not run.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace PelreLin.FenlaRex.ControlLib
{
    public class ModeAssistantDialog : ModalWpfWindow
    {
        public ModeAssistantDialog()
        {
            Title = PelreLin.FenlaRex.ControlLib.Resources.MODE_ASSISTANT;
            SizeToContent = SizeToContent.WidthAndHeight;
            var panel = new StackPanel();
            panel.Children.Add(Choice("HomingOnSettings", "SelectedHomingOn"));
            panel.Children.Add(Choice("HomingWithZSettings", "SelectedHomingWithZ"));
            panel.Children.Add(Choice("HomingEdgeSettings", "SelectedHomingEdge"));
            panel.Children.Add(Choice("HomingStartDirectionSettings", "SelectedHomingStartDirection"));
            var ok = new Button { Content = "OK", IsDefault = true };
            ok.Click += (s, e) => DialogResult = true;
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(new Button { Content = "Cancel", IsCancel = true });
            panel.Children.Add(buttons);
            Content = panel;
        }

        private static ComboBox Choice(string items, string selected)
        {
            var box = new ComboBox();
            box.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(items));
            box.SetBinding(Selector.SelectedItemProperty, new Binding(selected) { Mode = BindingMode.TwoWay });
            return box;
        }
    }
}
