// Stand-in of the control suite's search box (DevExpress.Xpf.Editors): a text box whose text is the bindable SearchText; nothing more.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class SearchControl : TextBox
    {
        public static readonly DependencyProperty SearchTextProperty = DependencyProperty.Register(
            "SearchText", typeof(string), typeof(SearchControl),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((SearchControl)d).Text = (string)e.NewValue));

        public SearchControl()
        {
            TextChanged += (s, e) => SearchText = Text;
        }

        public string SearchText
        {
            get { return (string)GetValue(SearchTextProperty); }
            set { SetValue(SearchTextProperty, value); }
        }
    }
}
