using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.SolutionPack.Robotic
{
    /// <summary>One robot of the wizard: its name and the kinematics chosen for it.</summary>
    class RoboticTypeViewModel : ObservableObject
    {
        private string _roboticName;
        private RoboticTreeItem _selectedKinematics;

        public string RoboticName
        {
            get { return _roboticName; }
            set { Set(ref _roboticName, value); }
        }

        /// <summary>A kinematics of the robot type tree (a node without sub-categories).</summary>
        public RoboticTreeItem SelectedKinematics
        {
            get { return _selectedKinematics; }
            set
            {
                if (Set(ref _selectedKinematics, value))
                {
                    RaisePropertyChanged(nameof(SelectedKinematicsContent));
                    RaisePropertyChanged(nameof(AxisCount));
                }
            }
        }

        /// <summary>The name of the chosen kinematics, as the setup script gets it; null while none is chosen.</summary>
        public string SelectedKinematicsContent
        {
            get { return _selectedKinematics?.Name; }
        }

        /// <summary>The number of axes of the chosen kinematics, 0 while none is chosen.</summary>
        public int AxisCount
        {
            get
            {
                int count;
                return _selectedKinematics != null && int.TryParse(_selectedKinematics.AxisCount, out count) ? count : 0;
            }
        }
    }
}
