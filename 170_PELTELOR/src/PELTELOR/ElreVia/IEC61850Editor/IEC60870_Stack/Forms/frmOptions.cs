/*
 * Shows an options dialog whose public checkboxes hold display settings. Toggling any of the four
 * display boxes raises TreeViewAddText, so a subscriber can rebuild its tree text from the new
 * checkbox states. On load, captions and tooltips are looked up in CXMLPrgDescription and the
 * debug group is disabled. The OK button only closes the form.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.SpeichernLaden;

namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms
{
    public partial class frmOptions : Form
    {
        /// <summary>
        /// Handlers get no arguments, so they are not told which box changed and must read the
        /// checkbox fields themselves.
        /// </summary>
        public delegate void TreeViewAddTextEventHandler();
        public event TreeViewAddTextEventHandler TreeViewAddText;
        
        public frmOptions()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The null check is needed because the event is null until something subscribes, and
        /// invoking it then would throw.
        /// </summary>
        private void chbxLShowFC_CheckedChanged(object sender, EventArgs e)
        {
            if (TreeViewAddText != null)
                TreeViewAddText();
        }

        private void chbxShowTypeAttribute_CheckedChanged(object sender, EventArgs e)
        {
            if (TreeViewAddText != null)
                TreeViewAddText();
        }

        private void chbxShowDescriptionDO_CheckedChanged(object sender, EventArgs e)
        {
            if (TreeViewAddText != null)
                TreeViewAddText();
        }

        private void chbxShowTrgOptAttribute_CheckedChanged(object sender, EventArgs e)
        {
            if (TreeViewAddText != null)
                TreeViewAddText();
        }

        private void frmOptions_Load(object sender, EventArgs e)
        {
            SetLanguage();
            // This runs on every load, so the user can never toggle the two select-all boxes
            // inside the group.
            gpfrmOptions_Debug.Enabled = false;
        }

        /// <summary>
        /// Each lookup key is the control's own name, and the results replace the resource text.
        /// The select-all boxes and the OK button keep their resource captions.
        /// </summary>
        private void SetLanguage()
        {
            chbxfrmOptions_LShowFC.Text = CXMLPrgDescription.GetElementText("chbxfrmOptions_LShowFC");
            ttTooltip.SetToolTip(chbxfrmOptions_LShowFC, CXMLPrgDescription.GetElementToolTip("chbxfrmOptions_LShowFC"));
            chbxfrmOptions_ShowTypeAttribute.Text = CXMLPrgDescription.GetElementText("chbxfrmOptions_ShowTypeAttribute");
            ttTooltip.SetToolTip(chbxfrmOptions_ShowTypeAttribute, CXMLPrgDescription.GetElementToolTip("chbxfrmOptions_ShowTypeAttribute"));
            chbxfrmOptions_ShowTrgOptAttribute.Text = CXMLPrgDescription.GetElementText("chbxfrmOptions_ShowTrgOptAttribute");
            ttTooltip.SetToolTip(chbxfrmOptions_ShowTrgOptAttribute, CXMLPrgDescription.GetElementToolTip("chbxfrmOptions_ShowTrgOptAttribute"));
            chbxfrmOptions_ShowDescriptionDO.Text = CXMLPrgDescription.GetElementText("chbxfrmOptions_ShowDescriptionDO");
            ttTooltip.SetToolTip(chbxfrmOptions_ShowDescriptionDO, CXMLPrgDescription.GetElementToolTip("chbxfrmOptions_ShowDescriptionDO"));
            gpfrmOptions_Debug.Text = CXMLPrgDescription.GetElementText("gpfrmOptions_Debug");
            ttTooltip.SetToolTip(gpfrmOptions_Debug, CXMLPrgDescription.GetElementToolTip("gpfrmOptions_Debug"));
            chbxfrmOptions_PermanentEnableReports.Text = CXMLPrgDescription.GetElementText("chbxfrmOptions_PermanentEnableReports");
            ttTooltip.SetToolTip(chbxfrmOptions_PermanentEnableReports, CXMLPrgDescription.GetElementToolTip("chbxfrmOptions_PermanentEnableReports"));
            chbxfrmOptions_SCLPrivate.Text = CXMLPrgDescription.GetElementText("chbxfrmOptions_SCLPrivate");
            ttTooltip.SetToolTip(chbxfrmOptions_SCLPrivate, CXMLPrgDescription.GetElementToolTip("chbxfrmOptions_SCLPrivate"));
        }
        /// <summary>
        /// Nothing is copied or saved here, so the settings stay only in the checkbox states.
        /// </summary>
        private void btnKonfigurationOk_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
