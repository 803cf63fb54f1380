using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Texts = PelreLin.FenlaRex.SolutionPack.Resources;

namespace PelreLin.FenlaRex.SolutionPack.Robotic
{
    /// <summary>
    /// The dialog of the robotic project wizard: the robots of the project with their names and
    /// kinematics, the picture of the selected robot's kinematics and the axes used. OK closes it
    /// with DialogResult true while the choices are valid.
    /// </summary>
    partial class RoboticWizardView : Window
    {
        private readonly RoboticFilesLoader _filesLoader;
        private readonly RoboticWizardViewModel _viewModel;

        internal RoboticWizardView(ITemplateFilesLoader filesLoader)
        {
            InitializeComponent();
            _filesLoader = filesLoader as RoboticFilesLoader;
            _viewModel = new RoboticWizardViewModel(_filesLoader != null ? _filesLoader.LoadRoboticItems() : new IRoboticItem[0]);
            DataContext = _viewModel;
            Title = Texts.ROBOTIC_PROJECT_TITLE;
            OkButton.Content = Texts.OK_BUTTON;
            CancelButton.Content = Texts.CANCEL_BUTTON;
            RoboticNumberLabel.Text = Texts.ROBOTIC_NUMBER;
            UsedAxisCountLabel.Text = Texts.USED_AXIS_COUNT;
        }

        private void OnOk(object sender, RoutedEventArgs e)
        {
            _viewModel.Validate();
            if (_viewModel.IsValid)
                DialogResult = true;
        }

        private void OnAdd(object sender, RoutedEventArgs e)
        {
            _viewModel.AddRobotic();
        }

        private void OnRemove(object sender, RoutedEventArgs e)
        {
            _viewModel.RemoveRobotic(((FrameworkElement)sender).DataContext as RoboticTypeViewModel);
        }

        /// <summary>Shows the picture of the selected robot's kinematics; a missing picture is reported.</summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var robotic = RoboticList.SelectedItem as RoboticTypeViewModel;
            SchematicImage.Source = null;
            if (robotic == null || robotic.SelectedKinematics == null || _filesLoader == null)
                return;
            string path = _filesLoader.GetImagePath(robotic.SelectedKinematics.Image);
            if (path == null)
            {
                APEnvironment.MessageService.Warning(string.Format(Texts.KINEMATICS_IMAGE_NOT_FIND, robotic.SelectedKinematics.Image), Texts.MESSAGE_KEY);
                return;
            }
            SchematicImage.Source = new BitmapImage(new Uri(path));
        }
    }
}
