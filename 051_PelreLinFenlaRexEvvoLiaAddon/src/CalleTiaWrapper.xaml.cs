using DevExpress.Xpf.Core;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    /// <summary>
    /// Interaction logic / IDE Addin Control that represents the CalleTiaWrapper
    /// </summary>
    public partial class CalleTiaWrapper : UserControl
    {
        ///<summary>
        ///Default constructor
        ///</summary>
        public CalleTiaWrapper()
        {
            // A static DevExpress switch that applies beyond this control, set before any of its
            // controls are created.
            ClearAutomationEventsHelper.IsEnabled = false;
            InitializeComponent();
        }

        /// <summary>
        /// The tool box view model.
        /// </summary>
        public EvvoLiaModel ToolBoxViewModel { get; private set; }

        /// <summary>
        /// This method is called before this 
        /// control is made visible.
        /// </summary>
        public void Initialize()
        {
            // Repeated calls keep the first view and view model.
            if (ToolBoxViewModel != null)
            {
                return;
            }
            ToolBoxViewModel = new EvvoLiaModel();
            // Turning the preview on here fires its change callback, which shows the description
            // area.
            var view = new EvvoLia(ToolBoxViewModel) { IsToolboxPreviewVisible = true };
            toolBox.Children.Add(view);
        }

        /// <summary>
        /// This method is 
        /// called before the window 
        /// is closed. Make sure you 
        /// clean up all used resources
        /// or event handlers.
        /// </summary>
        public void Release()
        {
            // Must follow Initialize, since without a view model this throws. After Release,
            // Initialize builds a new view.
            ToolBoxViewModel.Dispose();
            ToolBoxViewModel = null;
            toolBox.Children.Clear();
        }
    }
}
