// Written for this build: one tab of the redundancy settings page.
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Redundancy
{
    public interface IRedundancySettingsTab
    {
        string PageName { get; }
        Icon Icon { get; }
        Control Control { get; }
        void Reload();
        void Save(bool bCommit);
    }
}
