// Part 185's own code that was not shipped, written for this build: the viewer the tree diff view shows for an object
// that is in one project only.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Shows an object that only one of the compared projects holds. Its one difference (an addition when the object
    /// is in the left project, a deletion when it is in the right one) is taken over as a whole: toggled by accepting
    /// the block or the single difference. The project tree writes it into the left project; this viewer only holds
    /// the accept state and tells the tree when it changes.
    /// </summary>
    internal class AddedOrRemovedObjectDiffViewer : UserControl, IEmbeddedDiffViewer2
    {
        readonly int _nLeftProjectHandle;
        readonly int _nRightProjectHandle;
        readonly Guid _objectGuid;
        readonly bool _bOnlyRight;
        readonly Label _label;
        bool _bAccepted;

        /// <param name="bOnlyRight">The object is in the right project only (else in the left one only).</param>
        internal AddedOrRemovedObjectDiffViewer(int nLeftProjectHandle, int nRightProjectHandle, Guid objectGuid, bool bOnlyRight)
        {
            _nLeftProjectHandle = nLeftProjectHandle;
            _nRightProjectHandle = nRightProjectHandle;
            _objectGuid = objectGuid;
            _bOnlyRight = bOnlyRight;
            _label = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
            Controls.Add(_label);
        }

        /// <summary>Raised when the difference is taken over or given back.</summary>
        internal event EventHandler AcceptStateChanged;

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
            int nProjectHandle = _bOnlyRight ? _nRightProjectHandle : _nLeftProjectHandle;
            IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, _objectGuid);
            string stState = _bOnlyRight ? Properties.Resources.DeletionsCount : Properties.Resources.AdditionsCount;
            _label.Text = string.Format("{0} {1}", stState, mos.Name);
        }

        /// <summary>The project tree writes the taken-over object; nothing is left to do here.</summary>
        public void Finish(bool bCommit)
        {
        }

        public bool IsDirty()
        {
            return _bAccepted;
        }

        public bool CanNextDiff => false;

        public void NextDiff()
        {
        }

        public bool CanPreviousDiff => false;

        public void PreviousDiff()
        {
        }

        public bool CanAcceptBlock => true;

        public void AcceptBlock()
        {
            Toggle();
        }

        public bool CanAcceptSingle => true;

        public void AcceptSingle()
        {
            Toggle();
        }

        void Toggle()
        {
            _bAccepted = !_bAccepted;
            AcceptStateChanged?.Invoke(this, EventArgs.Empty);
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

        public int AdditionsCount => _bOnlyRight ? 0 : 1;

        public int DeletionsCount => _bOnlyRight ? 1 : 0;

        public int ChangesCount => 0;

        public void SetAllAcceptStates(AcceptState state)
        {
            _bAccepted = state.IsContentAccepted();
        }

        public AcceptState? CurrentAcceptState => _bAccepted ? AcceptState.Yes : AcceptState.No;

        public DiffDisplayMode CurrentDisplayMode => DiffDisplayMode.Text;

        public DiffDisplayMode SupportedDisplayModes => DiffDisplayMode.Text;

        public void SetDisplayMode(DiffDisplayMode mode)
        {
        }
    }
}
