/*
 * Hosts the toolbox view. It takes the model as its data context and hands the model's tree model
 * to the embedded tree view. It also shows or collapses the description area through the
 * IsToolboxPreviewVisible dependency property.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    /// <summary>
    /// EvvoLia
    /// </summary>
    public partial class EvvoLia : UserControl
    {
        /// <summary>
        /// Defaults to false; the callback fires only on a change, so until the property is set the
        /// description area keeps its markup visibility.
        /// </summary>
        public static readonly DependencyProperty IsToolboxPreviewVisibleProperty = DependencyProperty.Register(
       "IsToolboxPreviewVisible", typeof(bool), typeof(EvvoLia),
       new FrameworkPropertyMetadata(false, OnIsToolboxPreviewVisibleChanged));

        public bool IsToolboxPreviewVisible
        {
            get { return (bool)GetValue(IsToolboxPreviewVisibleProperty); }
            set { SetValue(IsToolboxPreviewVisibleProperty, value); }
        }

        public EvvoLia(EvvoLiaModel viewModel)

        {
            // Set before InitializeComponent so bindings in the markup resolve against the model
            // as soon as they load.
            DataContext = viewModel;
            InitializeComponent();

            if (viewModel != null)
                TreeView.CalleTiaTreeViewModel = viewModel.CalleTiaTreeViewModel;
        }

        protected void OnIsToolboxPreviewVisibleChanged(bool isVisible)
        {
            DescriptionContent.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
        }

        private static void OnIsToolboxPreviewVisibleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((EvvoLia)d).OnIsToolboxPreviewVisibleChanged((bool)e.NewValue);
        }
    }
}
