// Stand-in of the host (IDE core) type VersionSelectionControl: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    /// <summary>Lets the user choose one of the visualization profiles offered.</summary>
    public class VersionSelectionControl : UserControl
    {
        readonly IEnumerable<IVisualizationProfile> _installedProfiles;
        readonly ComboBox _profiles = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
        List<IVisualizationProfile> _availableProfileList;

        public VersionSelectionControl(IEnumerable<IVisualizationProfile> installedProfiles)
        {
            _installedProfiles = installedProfiles;
            Controls.Add(_profiles);
            InitProfiles();
            _profiles.Items.AddRange(_availableProfileList.ToArray());
        }

        /// <summary>The profiles offered: the installed ones.</summary>
        void InitProfiles()
        {
            _availableProfileList = new List<IVisualizationProfile>(_installedProfiles);
        }
    }
}
