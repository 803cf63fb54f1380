/*
 * Dialog for entering a category: the window cannot be resized, its OK button stays disabled while
 * the name box is empty, and its data context is supplied from outside through SetDataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    /// <summary>
    /// Interaction logic for NewCategoryView.xaml
    /// </summary>
    public partial class NewCategoryView : Window
    {
        public NewCategoryView()
        {
            InitializeComponent();
            this.ResizeMode = ResizeMode.NoResize;
            ok_button.IsEnabled = false;
        }
        public void SetDataContext(object dataContext) => this.DataContext = dataContext;

        /// <summary>
        /// Runs on every edit, so clearing the box disables OK again.
        /// </summary>
        private void CategoryNameTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!String.IsNullOrEmpty(CategoryNameTextBox.Text))
            {
                ok_button.IsEnabled = true;
            }
            else
            {
                ok_button.IsEnabled = false;
            }
        }
    }
}
