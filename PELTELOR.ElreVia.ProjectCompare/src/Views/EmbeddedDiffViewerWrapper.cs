// Part 185's own code that was not shipped, written for this build: the tree diff view's wrapper of diff viewers that
// can't take differences over by themselves.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// Wraps another plug-in's diff viewer (an older one, or one that is read-only): it shows and navigates as that
    /// viewer does, and takes the differences over as one whole object (toggled). On commit, an accepted pair puts a
    /// copy of the right object in place of the left one.
    /// </summary>
    internal class EmbeddedDiffViewerWrapper : IEmbeddedDiffViewerWrapper
    {
        readonly IEmbeddedDiffViewer _viewer;
        readonly int _nLeftProjectHandle;
        readonly Guid _leftObjectGuid;
        readonly int _nRightProjectHandle;
        readonly Guid _rightObjectGuid;
        bool _bAccepted;

        internal EmbeddedDiffViewerWrapper(IEmbeddedDiffViewer viewer, int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid)
        {
            if (viewer == null)
                throw new ArgumentNullException("viewer");
            _viewer = viewer;
            _nLeftProjectHandle = nLeftProjectHandle;
            _leftObjectGuid = leftObjectGuid;
            _nRightProjectHandle = nRightProjectHandle;
            _rightObjectGuid = rightObjectGuid;
        }

        /// <summary>Raised when the differences are taken over or given back.</summary>
        internal event EventHandler AcceptStateChanged;

        public Control EmbeddedControl => _viewer.EmbeddedControl;

        public Control[] Panes => _viewer.Panes;

        public void UpdateContents(bool bOpposeChanges)
        {
            _viewer.UpdateContents(bOpposeChanges);
        }

        public void Finish(bool bCommit)
        {
            if (bCommit && _bAccepted)
            {
                IMetaObject2 moLeft = null;
                try
                {
                    moLeft = (IMetaObject2)APEnvironment.ObjectMgr.GetObjectToModify(_nLeftProjectHandle, _leftObjectGuid);
                    IMetaObject moRight = APEnvironment.ObjectMgr.GetObjectToRead(_nRightProjectHandle, _rightObjectGuid);
                    moLeft.ReplaceObject((IObject)moRight.Object.Clone());
                }
                finally
                {
                    if (moLeft != null)
                        APEnvironment.ObjectMgr.SetObject(moLeft, true, this);
                }
            }
            _viewer.Finish(bCommit && !_bAccepted);
        }

        public bool IsDirty()
        {
            return _bAccepted || _viewer.IsDirty();
        }

        public bool CanNextDiff => _viewer.CanNextDiff;

        public void NextDiff()
        {
            _viewer.NextDiff();
        }

        public bool CanPreviousDiff => _viewer.CanPreviousDiff;

        public void PreviousDiff()
        {
            _viewer.PreviousDiff();
        }

        bool HasDifferences => _viewer.AdditionsCount + _viewer.DeletionsCount + _viewer.ChangesCount > 0;

        public bool CanAcceptBlock => HasDifferences;

        public void AcceptBlock()
        {
            Toggle();
        }

        public bool CanAcceptSingle => HasDifferences;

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

        public bool CanOpposeChanges => _viewer.CanOpposeChanges;

        public string LeftLabel => _viewer.LeftLabel;

        public string RightLabel => _viewer.RightLabel;

        public bool CanHandleIgnoreWhitespace => _viewer.CanHandleIgnoreWhitespace;

        public bool CanHandleIgnoreComments => _viewer.CanHandleIgnoreComments;

        public bool CanHandleIgnoreProperties => _viewer.CanHandleIgnoreProperties;

        public int AdditionsCount => _viewer.AdditionsCount;

        public int DeletionsCount => _viewer.DeletionsCount;

        public int ChangesCount => _viewer.ChangesCount;

        public void SetAllAcceptStates(AcceptState state)
        {
            _bAccepted = HasDifferences && state.IsContentAccepted();
        }

        public AcceptState? CurrentAcceptState => _bAccepted ? AcceptState.Yes : AcceptState.No;

        public DiffDisplayMode CurrentDisplayMode => (_viewer as IEmbeddedDiffViewer2)?.CurrentDisplayMode ?? DiffDisplayMode.Text;

        public DiffDisplayMode SupportedDisplayModes => (_viewer as IEmbeddedDiffViewer2)?.SupportedDisplayModes ?? DiffDisplayMode.Text;

        public void SetDisplayMode(DiffDisplayMode mode)
        {
            (_viewer as IEmbeddedDiffViewer2)?.SetDisplayMode(mode);
        }
    }
}
