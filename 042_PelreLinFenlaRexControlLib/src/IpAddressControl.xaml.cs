/*
 * Code-behind for an IPv4 entry made of four text boxes, part1 to part4, that act as one field.
 * Key handlers on each box block spaces and move focus between neighbouring boxes on Backspace, on
 * the arrow keys at a box's edge and on the period key. Ctrl+C with no selection copies the whole
 * address from the IpAddressViewModel data context. The shared TextChanged handler strips pasted
 * non-numeric text and, once one of the first three boxes holds a value of 100 to 255, moves focus
 * on through NavigateNextPart.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// IpAddressControl.xaml 的交互逻辑
    /// </summary>
    public partial class IpAddressControl : UserControl
    {
        public IpAddressControl()
        {
            InitializeComponent();
        }

        private void Part4_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                // Spaces are swallowed, so no box ever holds whitespace.
                e.Handled = true;
            }
            else if (e.Key == Key.Back && part4.Text == "")
            {
                // Backspace in an empty box hops to the end of the previous box, so deleting can
                // carry on across the dot.
                part3.CaretIndex = part3.Text.Length;
                part3.Focus();
            }
            else if (e.Key == Key.Left && part4.CaretIndex == 0)
            {
                part3.Focus();
                // Marking the key handled stops the TextBox from also acting on Left after focus
                // has moved.
                e.Handled = true;
            }
            else if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Control) && e.Key == Key.C && part4.SelectionLength == 0)
            {
                // With nothing selected, Ctrl+C copies the full dotted address from the view model
                // instead of one octet; the event is left unhandled.
                Clipboard.SetText((DataContext as IpAddressViewModel).AddressText);

            }

        }

        private void Part2_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
            else if (e.Key == Key.Back && part2.Text == "")
            {
                part1.CaretIndex = part1.Text.Length;
                part1.Focus();
            }
            else if (e.Key == Key.Right && part2.CaretIndex == part2.Text.Length)
            {
                part3.Focus();
                e.Handled = true;
            }
            else if (e.Key == Key.Left && part2.CaretIndex == 0)
            {
                part1.Focus();
                e.Handled = true;
            }
            else if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Control) && e.Key == Key.C && part2.SelectionLength == 0)
            {
                Clipboard.SetText((DataContext as IpAddressViewModel).AddressText);
            }
            else if (e.Key == Key.OemPeriod || e.Key == Key.Decimal)
            {
                // A typed dot jumps to the next box and selects its text, so the next digits
                // overwrite it.
                part3.Focus();
                part3.Select(0, part3.Text.Length);
            }
        }

        private void Part3_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
            else if (e.Key == Key.Back && part3.Text == "")
            {
                part2.CaretIndex = part2.Text.Length;
                part2.Focus();
            }
            else if (e.Key == Key.Right && part3.CaretIndex == part3.Text.Length)
            {
                part4.Focus();
                e.Handled = true;
            }
            else if (e.Key == Key.Left && part3.CaretIndex == 0)
            {
                part2.Focus();
                e.Handled = true;
            }
            else if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Control) && e.Key == Key.C && part3.SelectionLength == 0)
            {
                Clipboard.SetText((DataContext as IpAddressViewModel).AddressText);
            }
            else if (e.Key == Key.OemPeriod || e.Key == Key.Decimal)
            {
                part4.Focus();
                part4.Select(0, part4.Text.Length);
            }
        }

        private void Part1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
            else if (e.Key == Key.Right && part1.CaretIndex == part1.Text.Length)
            {
                part2.Focus();
                e.Handled = true;
            }

            if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Control) && e.Key == Key.C && part1.SelectionLength == 0)
            {
                Clipboard.SetText((DataContext as IpAddressViewModel).AddressText);
            }
            else if(e.Key==Key.OemPeriod|| e.Key == Key.Decimal)
            {
                part2.Focus();
                part2.Select(0, part2.Text.Length);

            }
        }

        private void TextboxPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Accepts only text made of digits, so letters, dots and signs typed into a box are
            // cancelled before they reach it; pasted text does not raise this event and is checked
            // in part_TextChanged instead.
            Regex matchRegex = new Regex("^[0-9]*$");
            e.Handled = !matchRegex.IsMatch(e.Text);
        }

        private void part_TextChanged(object sender, TextChangedEventArgs e)
        {
            //粘贴时；修改过来的text 可能不是数字
            //如 192.168.0.aa ，从这个网络中复制一份192.168.0.0;粘贴到原位置上;
            var txt = (sender as TextBox);
            TextChange[] changes = new TextChange[e.Changes.Count];
            e.Changes.CopyTo(changes, 0);

            // Only the first change is used; its offset marks where the inserted text starts.
            int offset = changes[0].Offset;
            if (string.IsNullOrEmpty(txt.Text))
            { return; }

            // Only insertions are checked: if the whole box no longer parses as a number, the
            // inserted span is removed. Example: pasting "aa" at offset 3 into "192" gives
            // "192aa", which fails to parse, so "192" is written back, queued on the dispatcher to
            // run after this event.
            if (changes[0].AddedLength > 0)
            {
                double num = 0;
                if (!Double.TryParse(txt.Text, out num))
                {
                    Action<TextBox, string> action = (textbox, text) => { textbox.Text = text; };
                    txt.Dispatcher.BeginInvoke(action, new object[] { txt, txt.Text.Remove(offset, changes[0].AddedLength) });
                    txt.Select(offset, 0);
                }

            }

            // Matches text that begins with a three-digit value from 100 to 255, such as "192" or
            // "255"; "19" and "300" do not match, so two-digit octets never advance on their own.
            Regex numRegex = new Regex("^(?:(?:25[0-5]|2[0-4][0-9]|1[0-9][0-9]))");
            var source = sender as TextBox;

            // Boxes are told apart by name; part4 has no next box.
            if (source.Name.Equals("part1"))
            {
                if (numRegex.IsMatch(part1.Text))
                {
                    NavigateNextPart(part2);
                }
            }
            else if (source.Name.Equals("part2"))
            {

                if (numRegex.IsMatch(part2.Text))
                {
                    NavigateNextPart(part3);
                }
            }
            else if (source.Name.Equals("part3"))
            {
                if (numRegex.IsMatch(part3.Text))
                {
                    NavigateNextPart(part4);
                }
            }
        }

        private void NavigateNextPart(TextBox tb)
        {
            // Only while the user types in this control; text set from the view model leaves
            // focus where it is.
            if (tb.IsSelectionActive || !this.IsKeyboardFocusWithin)
            {
                return;
            }

            tb.Focus();
            // Selecting all makes the next typed digits replace the old octet.
            tb.Select(0, tb.Text.Length );
        }
    }
}
