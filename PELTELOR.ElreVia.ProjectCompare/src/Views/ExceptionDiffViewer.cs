// Part 185's own code that was not shipped, written for this build: the viewer the tree diff view shows for an object
// pair that can't be compared.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Shows why an object pair can't be compared (the messages of the exceptions); it has no differences to take over.</summary>
    internal class ExceptionDiffViewer : UserControl, IEmbeddedDiffViewer2
    {
        readonly TextBox _textBox;

        internal ExceptionDiffViewer(IEnumerable<Exception> exceptions)
        {
            if (exceptions == null)
                throw new ArgumentNullException("exceptions");
            Exceptions = exceptions.ToList().AsReadOnly();
            _textBox = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, WordWrap = false };
            Controls.Add(_textBox);
        }

        internal IList<Exception> Exceptions { get; }

        public Control EmbeddedControl
        {
            get { return this; }
        }

        public Control[] Panes
        {
            get { return null; }
        }

        public void UpdateContents(bool bOpposeChanges)
        {
            _textBox.Text = string.Join(Environment.NewLine, Exceptions.Select(ex => ex.Message));
        }

        public void Finish(bool bCommit)
        {
        }

        public bool IsDirty()
        {
            return false;
        }

        public bool CanNextDiff => false;

        public void NextDiff()
        {
        }

        public bool CanPreviousDiff => false;

        public void PreviousDiff()
        {
        }

        public bool CanAcceptBlock => false;

        public void AcceptBlock()
        {
        }

        public bool CanAcceptSingle => false;

        public void AcceptSingle()
        {
        }

        public bool CanAcceptProperties => false;

        public void AcceptProperties()
        {
        }

        public bool CanOpposeChanges => false;

        public string LeftLabel => string.Empty;

        public string RightLabel => string.Empty;

        public bool CanHandleIgnoreWhitespace => false;

        public bool CanHandleIgnoreComments => false;

        public bool CanHandleIgnoreProperties => false;

        public int AdditionsCount => 0;

        public int DeletionsCount => 0;

        public int ChangesCount => 0;

        public void SetAllAcceptStates(AcceptState state)
        {
        }

        public AcceptState? CurrentAcceptState => null;

        public DiffDisplayMode CurrentDisplayMode => DiffDisplayMode.Text;

        public DiffDisplayMode SupportedDisplayModes => DiffDisplayMode.Text;

        public void SetDisplayMode(DiffDisplayMode mode)
        {
        }
    }
}
