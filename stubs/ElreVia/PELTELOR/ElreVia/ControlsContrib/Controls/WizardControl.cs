// Stand-in of the host (IDE core) type WizardControl: a plain replacement so the parts compile and run; not the real host.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ControlsContrib.Controls
{
    /// <summary>
    /// A wizard: a header with the selected page's title and subtitle, the selected page, and a row of buttons (Help,
    /// Back, Next, Finish, Cancel, Close) that its owner enables and reacts to.
    /// </summary>
    public class WizardControl : UserControl
    {
        public enum Status
        {
            Enabled,
            Disabled
        }

        readonly Label _title = new Label { Dock = DockStyle.Top, Height = 22, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
        readonly Label _subTitle = new Label { Dock = DockStyle.Top, Height = 34 };
        readonly Panel _pageHost = new Panel { Dock = DockStyle.Fill };
        readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
        readonly Button _help = new Button { Name = "Help", Text = "Help" };
        readonly Button _back = new Button { Name = "Back", Text = "< Back" };
        readonly Button _next = new Button { Name = "Next", Text = "Next >" };
        readonly Button _finish = new Button { Name = "Finish", Text = "Finish" };
        readonly Button _cancel = new Button { Name = "Cancel", Text = "Cancel" };
        readonly Button _close = new Button { Name = "Close", Text = "Close" };
        int _nSelectedIndex = -1;

        public WizardControl()
        {
            WizardPages = new WizardPageCollection(ShowSelectedPage);
            _buttons.Controls.AddRange(new Control[] { _close, _cancel, _finish, _next, _back, _help });
            Controls.Add(_pageHost);
            Controls.Add(_buttons);
            Controls.Add(_subTitle);
            Controls.Add(_title);
            _back.Click += (s, e) => Raise(BackClick, -1);
            _next.Click += (s, e) => Raise(NextClick, 1);
            _finish.Click += (s, e) => FinishClick?.Invoke(this, EventArgs.Empty);
            _cancel.Click += (s, e) => CancelClick?.Invoke(this, EventArgs.Empty);
            _close.Click += (s, e) => CloseClick?.Invoke(this, EventArgs.Empty);
            _help.Click += (s, e) => HelpClick?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Raised by Back; unless cancelled, the previous page is selected.</summary>
        public event CancelEventHandler BackClick;

        /// <summary>Raised by Next; unless cancelled, the next page is selected.</summary>
        public event CancelEventHandler NextClick;

        public event EventHandler FinishClick;

        public event EventHandler CancelClick;

        public event EventHandler CloseClick;

        public event EventHandler HelpClick;

        /// <summary>Raised when a page becomes the selected one.</summary>
        public event EventHandler<WizardPage> WizardPageEnter;

        public WizardPageCollection WizardPages { get; }

        public Image Picture { get; set; }

        /// <summary>The selected page's index; an index without a page (yet) selects nothing.</summary>
        public int SelectedIndex
        {
            get { return _nSelectedIndex; }
            set
            {
                _nSelectedIndex = value;
                ShowSelectedPage();
                if (value >= 0 && value < WizardPages.Count)
                    WizardPageEnter?.Invoke(this, WizardPages[value]);
            }
        }

        public Status EnableHelpButton { get { return StatusOf(_help); } set { _help.Enabled = value == Status.Enabled; } }

        public Status EnableBackButton { get { return StatusOf(_back); } set { _back.Enabled = value == Status.Enabled; } }

        public Status EnableNextButton { get { return StatusOf(_next); } set { _next.Enabled = value == Status.Enabled; } }

        public Status EnableFinishButton { get { return StatusOf(_finish); } set { _finish.Enabled = value == Status.Enabled; } }

        public Status EnableCancelButton { get { return StatusOf(_cancel); } set { _cancel.Enabled = value == Status.Enabled; } }

        public Status EnableCloseButton { get { return StatusOf(_close); } set { _close.Enabled = value == Status.Enabled; } }

        /// <summary>Whether the owner offers its update action (the stand-in shows no button for it).</summary>
        public Status EnableUpdateButton { get; set; } = Status.Disabled;

        static Status StatusOf(Button button)
        {
            return button.Enabled ? Status.Enabled : Status.Disabled;
        }

        void Raise(CancelEventHandler handler, int nStep)
        {
            var e = new CancelEventArgs();
            handler?.Invoke(this, e);
            if (!e.Cancel)
                SelectedIndex += nStep;
        }

        void ShowSelectedPage()
        {
            for (int i = 0; i < WizardPages.Count; i++)
            {
                WizardPage page = WizardPages[i];
                page.Selected = i == _nSelectedIndex;
                if (page.Selected && page.Parent != _pageHost)
                {
                    page.Dock = DockStyle.Fill;
                    _pageHost.Controls.Add(page);
                }
                page.Visible = page.Selected;
            }
            UpdateHeader();
        }

        internal void UpdateHeader()
        {
            WizardPage page = _nSelectedIndex >= 0 && _nSelectedIndex < WizardPages.Count ? WizardPages[_nSelectedIndex] : null;
            _title.Text = page?.Title ?? string.Empty;
            _subTitle.Text = page?.SubTitle ?? string.Empty;
            _title.Visible = _subTitle.Visible = page != null && !page.FullPage;
        }
    }
}
