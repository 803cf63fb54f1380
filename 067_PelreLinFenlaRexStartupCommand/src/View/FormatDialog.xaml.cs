/*
 * Dialog shown while a format runs: closing is refused while the view model reports formatting,
 * and the user's cancel is recorded in IsCancel. When formatting ends, OnFormatFinished sets
 * DialogResult to the format result, which closes the dialog.
 */
using PelreLin.FenlaRex.StartupCommand.ViewModel;
using System;
using System.Windows;

namespace PelreLin.FenlaRex.StartupCommand.View
{
    /// <summary>
    /// FormatDialog.xaml 的交互逻辑
    /// </summary>
    public partial class FormatDialog : Window
    {
        /// <summary>
        /// 格式化窗口是否取消
        /// </summary>
        public bool IsCancel
        {
            get;
            set;
        }

        public FormatDialog()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            IsCancel = true;
        }

        internal void OnFormatFinished(object sender, FormatEventArgs e)
        {
            // The work goes through Dispatcher.Invoke because window properties can only be set on
            // the UI thread.
            this.Dispatcher.Invoke(new Action(() => { this.DialogResult = e.FormatRes; }));
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            //格式化中不允许关闭
            if ((this.DataContext as FormatViewModel).IsFormatting)
            {
                e.Cancel = true;
            }
            // A close while the button is enabled is recorded as a cancel.
            if ((this.DataContext as FormatViewModel).IsBtnEnable)
            {
                IsCancel = true;
            }
        }
    }
}
