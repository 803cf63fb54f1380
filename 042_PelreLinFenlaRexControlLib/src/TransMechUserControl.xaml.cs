// Written for this project: the code-behind of the transmission mechanism control (not shipped; see its .xaml).
namespace PelreLin.FenlaRex.ControlLib
{
    public partial class TransMechUserControl
    {
        public TransMechUserControl()
        {
            InitializeComponent();
        }
    }
}
