/*
 * User control whose code-behind only loads the content defined in its XAML.
 */
using System.Windows.Controls;

namespace PelreLin.FenlaRex.StartupCommand.View
{
    /// <summary>
    /// MessageView.xaml 的交互逻辑
    /// </summary>
    public partial class MessageView : UserControl
    {
        public MessageView()
        {
            InitializeComponent();
        }
    }
}
