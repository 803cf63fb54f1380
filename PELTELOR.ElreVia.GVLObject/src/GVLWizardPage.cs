// Missing code of part 177 (GVL object), written for this build: the wizard page of the list factories (the new object's name).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>The page the add-object dialog shows for a new list: a name box, which the dialog reads as the object's name.</summary>
    public class GVLWizardPage : UserControl
    {
        readonly TextBox _nameBox = new TextBox();

        public GVLWizardPage()
        {
            var label = new Label { Text = "Name:", AutoSize = true, Left = 8, Top = 11 };
            _nameBox.Left = 80;
            _nameBox.Top = 8;
            _nameBox.Width = 240;
            _nameBox.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            Controls.Add(label);
            Controls.Add(_nameBox);
            Height = 40;
        }

        /// <summary>The control whose text is the new object's name.</summary>
        public Control ObjectNameControl
        {
            get { return _nameBox; }
        }
    }
}
