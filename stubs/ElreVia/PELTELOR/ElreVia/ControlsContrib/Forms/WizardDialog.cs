// Stand-in of the host (IDE core) type WizardDialog: a plain replacement so the parts compile and run; not the real host.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.ControlsContrib.Controls;

namespace PELTELOR.ElreVia.ControlsContrib.Forms
{
    /// <summary>
    /// A dialog around a wizard control: Back and Next move between its pages, Finish closes it with OK, Cancel with
    /// Cancel. Derived dialogs add the pages and override the On*Click and OnWizardPageEnter steps.
    /// </summary>
    public class WizardDialog : Form
    {
        public enum TitleModes
        {
            Fixed,
            WizardPageTitle
        }

        protected WizardControl wizardControl;

        public WizardDialog()
        {
            wizardControl = new WizardControl { Dock = DockStyle.Fill };
            Controls.Add(wizardControl);
            wizardControl.BackClick += (s, e) => OnBackClick(s, e);
            wizardControl.NextClick += (s, e) => OnNextClick(s, e);
            wizardControl.FinishClick += (s, e) => OnFinishClick(s, e);
            wizardControl.CancelClick += (s, e) => OnCancelClick(s, e);
            wizardControl.CloseClick += (s, e) => OnCancelClick(s, e);
            wizardControl.WizardPageEnter += (s, page) => OnWizardPageEnter(page, wizardControl);
        }

        /// <summary>Fixed keeps the dialog's own title; WizardPageTitle shows the selected page's title.</summary>
        public TitleModes TitleMode { get; set; }

        protected virtual void OnBackClick(object sender, CancelEventArgs e)
        {
        }

        protected virtual void OnNextClick(object sender, CancelEventArgs e)
        {
        }

        protected virtual void OnFinishClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        protected virtual void OnCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        protected virtual void OnWizardPageEnter(WizardPage wp, WizardControl wc)
        {
            if (TitleMode == TitleModes.WizardPageTitle && !string.IsNullOrEmpty(wp.Title))
                Text = wp.Title;
        }
    }
}
