/*
 * Template window that loads its XAML and supplies the online help service its help-aware base
 * window uses.
 */
using PelreLin.FenlaRex.ControlLib;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.StartupCommand.View
{
    /// <summary>
    /// TemplateView.xaml 的交互逻辑
    /// </summary>
    public partial class TemplateView : AssociatedHelpWindow
    {
        /// <summary>
        /// 添加帮助服务
        /// </summary>
        protected override object OnlineHelpService
        {
            // Hands the base class the service held by APEnvironment.
            get { return APEnvironment.OnlineHelpService; }
        }

        public TemplateView()
        {
            InitializeComponent();
        }

    }
}
