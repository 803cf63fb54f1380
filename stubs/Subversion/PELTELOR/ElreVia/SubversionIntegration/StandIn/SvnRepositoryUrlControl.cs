// Stand-in of the host's Subversion integration plug-in (type SvnRepositoryUrlControl): a plain replacement so the parts compile and run; not the real plug-in.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SubversionIntegration.StandIn
{
    /// <summary>
    /// The field where a user enters a repository URL (with an optional "@revision"): the text is accepted when it is an
    /// absolute URL, or when the caller's validator accepts it (e.g. an expression resolved later). No repository browser.
    /// </summary>
    [TypeGuid("{9d0e5337-4b57-4c11-adc3-b62b0b770e00}")]
    public class SvnRepositoryUrlControl : ISvnRepositoryUrlControl
    {
        readonly TextBox _text = new TextBox { Width = 300 };
        readonly Label _status = new Label { AutoSize = true };
        Panel _panel;
        ISvnUrlTarget _accepted;
        string _helpTopic, _helpKeyword;

        public SvnRepositoryUrlControl()
        {
            _text.TextChanged += (s, e) => Check();
        }

        public event EventHandler<AcceptFilterUpdateEventArgs> StatusUpdated;

        public event EventHandler<TargetChangedEventArgs> TargetChanged;

        public AdditionallyAllowedTextValidator AdditionallyAllowedTextValidator { get; set; }

        public string RawUrlText
        {
            get { return _text.Text; }
            set { _text.Text = value ?? ""; }
        }

        /// <summary>Takes the text: an URL (with "@revision") is the target; else the validator decides.</summary>
        void Check()
        {
            ISvnUrlTarget target = null;
            string stMessage = "";
            bool bAccepted = false;
            string st = _text.Text ?? "";
            try
            {
                target = new SvnCommonServices().ParseUrlWithPegRevision(st);
                bAccepted = target.Url.IsAbsoluteUri;
            }
            catch (Exception e) when (e is UriFormatException || e is FormatException || e is ArgumentException)
            {
                target = null;
                stMessage = e.Message;
            }
            if (!bAccepted && AdditionallyAllowedTextValidator != null)
                AdditionallyAllowedTextValidator(st, out bAccepted, out stMessage);
            _status.Text = stMessage;
            Accepted = bAccepted;
            _accepted = bAccepted ? target : null;
            StatusUpdated?.Invoke(this, new AcceptFilterUpdateEventArgs(bAccepted));
            TargetChanged?.Invoke(this, new TargetChangedEventArgs(target));
        }

        public bool Accepted { get; private set; }

        public ISvnUrlTarget AcceptedTarget => _accepted;

        public Uri Url
        {
            get { return _accepted?.Url; }
            set { RawUrlText = value?.AbsoluteUri; }
        }

        public ISvnRevision Revision
        {
            get { return IsFixRevision ? FixRevision : (_accepted?.Revision ?? new SvnRevision(SvnRevisionType.Head)); }
            set { Target = new SvnUrlTarget(Url, value); }
        }

        public ISvnUrlTarget Target
        {
            get { return _accepted; }
            set { RawUrlText = value?.Url == null ? "" : value.Url.AbsoluteUri + (value.Revision == null || value.Revision.RevisionType == SvnRevisionType.Head ? "" : "@" + value.Revision.DisplayString); }
        }

        public ISvnRevision FixRevision { get; set; }

        public bool IsFixRevision => FixRevision != null;

        public bool ShowBrowserButton { get; set; }

        public ISvnAsynchroneousAcceptFilterCache2 AcceptFilterCache { get; set; }

        /// <summary>The stand-in keeps no history of URLs.</summary>
        public void AcceptInputToUrlHistory()
        {
        }

        public Control Control
        {
            get
            {
                if (_panel == null)
                {
                    _panel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown };
                    _panel.Controls.Add(_text);
                    _panel.Controls.Add(_status);
                }
                return _panel;
            }
        }

        public void SetAssociatedOnlineHelpTopic(string topic = null, string keword = null)
        {
            _helpTopic = topic;
            _helpKeyword = keword;
        }

        public string GetOnlineHelpKeyword() => _helpKeyword;

        public string GetOnlineHelpUrl() => _helpTopic;
    }
}
