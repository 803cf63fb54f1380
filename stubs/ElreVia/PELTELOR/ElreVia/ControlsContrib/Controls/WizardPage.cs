// Stand-in of the host (IDE core) type WizardPage: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ControlsContrib.Controls
{
    /// <summary>A page of a wizard: its title and subtitle show in the wizard's header.</summary>
    public class WizardPage : TabPage
    {
        string _stTitle = string.Empty;
        string _stSubTitle = string.Empty;

        public string Title
        {
            get { return _stTitle; }
            set { _stTitle = value ?? string.Empty; (Parent?.Parent as WizardControl)?.UpdateHeader(); }
        }

        public string SubTitle
        {
            get { return _stSubTitle; }
            set { _stSubTitle = value ?? string.Empty; (Parent?.Parent as WizardControl)?.UpdateHeader(); }
        }

        /// <summary>Whether the page fills the whole wizard (no header).</summary>
        public bool FullPage { get; set; }
    }
}
