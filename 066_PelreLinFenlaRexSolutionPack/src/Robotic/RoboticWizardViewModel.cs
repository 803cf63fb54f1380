using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using GalaSoft.MvvmLight;

namespace PelreLin.FenlaRex.SolutionPack.Robotic
{
    /// <summary>
    /// The robots of the robotic project: each has a name (an IEC identifier, unique in the
    /// project) and a kinematics from the robot type tree of robotList.json.
    /// </summary>
    class RoboticWizardViewModel : ViewModelBase
    {
        /// <summary>The most robots one project takes.</summary>
        internal const int MAX_ROBOTIC_COUNT = 8;

        private static readonly Regex s_identifier = new Regex("^[A-Za-z_][A-Za-z0-9_]*$");

        internal RoboticWizardViewModel(IEnumerable<IRoboticItem> roboticItems)
        {
            RoboticTypeTree = roboticItems.Select(item => new RoboticTreeItem(item)).ToList();
            Kinematics = RoboticTypeTree.SelectMany(Leaves).ToList();
            RoboticsType = new ObservableCollection<RoboticTypeViewModel>();
            AddRobotic();
        }

        /// <summary>The root nodes of the robot type tree.</summary>
        public IList<RoboticTreeItem> RoboticTypeTree { get; private set; }

        /// <summary>The kinematics a robot can have: the nodes of the tree without sub-categories.</summary>
        public IList<RoboticTreeItem> Kinematics { get; private set; }

        public ObservableCollection<RoboticTypeViewModel> RoboticsType { get; private set; }

        /// <summary>The axes of all robots together.</summary>
        public int UsedAxisCount
        {
            get { return RoboticsType.Sum(r => r.AxisCount); }
        }

        /// <summary>
        /// Adds a robot named Robot&lt;n&gt; (the first free number) with the first kinematics;
        /// false, with ErrorMessage set, when the project has the most robots already.
        /// </summary>
        public bool AddRobotic()
        {
            if (RoboticsType.Count >= MAX_ROBOTIC_COUNT)
            {
                ErrorMessage = string.Format(CultureInfo.CurrentCulture, Resources.REACHED_MAX_ROBOTIC, MAX_ROBOTIC_COUNT);
                return false;
            }
            int number = 1;
            while (RoboticsType.Any(r => r.RoboticName == "Robot" + number))
                number++;
            var robotic = new RoboticTypeViewModel { RoboticName = "Robot" + number, SelectedKinematics = Kinematics.FirstOrDefault() };
            robotic.PropertyChanged += (sender, e) => Validate();
            RoboticsType.Add(robotic);
            Validate();
            return true;
        }

        /// <summary>Removes the robot; the last one stays.</summary>
        public void RemoveRobotic(RoboticTypeViewModel robotic)
        {
            if (RoboticsType.Count > 1 && RoboticsType.Remove(robotic))
                Validate();
        }

        private string _errorMessage;

        /// <summary>Why the choices cannot be taken, or null when they can.</summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
            private set { Set(ref _errorMessage, value); }
        }

        public bool IsValid
        {
            get { return ErrorMessage == null; }
        }

        /// <summary>Checks the names: each must be an identifier and unique (case does not count, as in IEC 61131-3).</summary>
        public void Validate()
        {
            string error = null;
            foreach (RoboticTypeViewModel robotic in RoboticsType)
            {
                if (string.IsNullOrEmpty(robotic.RoboticName) || !s_identifier.IsMatch(robotic.RoboticName))
                {
                    error = string.Format(CultureInfo.CurrentCulture, Resources.INVALID_NAME, robotic.RoboticName);
                    break;
                }
                if (RoboticsType.Count(r => string.Equals(r.RoboticName, robotic.RoboticName, System.StringComparison.OrdinalIgnoreCase)) > 1)
                {
                    error = string.Format(CultureInfo.CurrentCulture, Resources.DUPLICATE_NAME, robotic.RoboticName);
                    break;
                }
            }
            ErrorMessage = error;
            RaisePropertyChanged(nameof(IsValid));
            RaisePropertyChanged(nameof(UsedAxisCount));
        }

        private static IEnumerable<RoboticTreeItem> Leaves(RoboticTreeItem item)
        {
            return item.SubCategories.Count == 0 ? new[] { item } : item.SubCategories.SelectMany(Leaves);
        }
    }
}
