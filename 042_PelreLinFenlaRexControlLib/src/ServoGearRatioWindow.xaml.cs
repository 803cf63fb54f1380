/*
 * Code-behind with no members beyond a constructor; its content is declared in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.ControlLib
{
    /// <summary>
    /// ServoGearRatioWindow.xaml 的互動邏輯
    /// </summary>
    public partial class ServoGearRatioWindow
    {
        public ServoGearRatioWindow()
        {
            // Named elements from the XAML exist only after this call returns.
            InitializeComponent();
        }
    }
}
