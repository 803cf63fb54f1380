// Written for this build: part of 004's own code that was not shipped (the sequence editor's page of the composer's options).
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.ComposerSequenceEditor
{
    /// <summary>
    /// The page of the sequence editor in the composer's options (the composer gets it from the extension): the options
    /// control sets each option as it is edited, so saving has nothing left to do.
    /// </summary>
    internal class MSEConstantOptionsEditor : IOptionEditor
    {
        public OptionRoot OptionRoot
        {
            get { return OptionRoot.User; }
        }

        public string Name
        {
            get { return MSEStrings.OptEd_Name; }
        }

        public string Description
        {
            get { return MSEStrings.OptEd_Name_Desc; }
        }

        public Icon SmallIcon
        {
            get { return Icons.OptionsEditorSmall; }
        }

        public Icon LargeIcon
        {
            get { return Icons.OptionsEditorSmall; }
        }

        public Control CreateControl()
        {
            return new MSEOptionsEditorControl();
        }

        public bool Save(Control control, ref string stMessage, ref Control failedControl)
        {
            return control is MSEOptionsEditorControl;
        }
    }
}
