// Stand-in of the host (IDE core) type IOptionEditor: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Options
{
    /// <summary>A page of the options dialog: its name and icons, the control it shows and the save of that control's input.</summary>
    public interface IOptionEditor
    {
        OptionRoot OptionRoot { get; }

        string Name { get; }

        string Description { get; }

        Icon SmallIcon { get; }

        Icon LargeIcon { get; }

        Control CreateControl();

        /// <summary>Saves the input of the control; false (with the message and the control at fault) when it is not valid.</summary>
        bool Save(Control control, ref string stMessage, ref Control failedControl);
    }
}
