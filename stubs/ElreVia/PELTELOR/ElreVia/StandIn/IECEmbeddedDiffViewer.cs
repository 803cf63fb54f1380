// Stand-in of the host (IDE core) type IECEmbeddedDiffViewer: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.TextDocument;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The text editor's embedded diff viewer (created by its type guid), which plug-ins give the text documents of their
    /// objects through a document provider: the lines of the two texts are compared (a longest common subsequence; with
    /// "ignore whitespace" lines that differ only in blanks are equal) into blocks of differences, shown side by side
    /// (lines only on the left: added, only on the right: deleted, on both: changed; opposed, added and deleted swap).
    /// A block taken over (accepted) has its right lines replace its left lines when the viewer finishes with commit:
    /// the left object's text is set and the object stored. The block is the smallest part taken over.
    /// </summary>
    [TypeGuid("{cfe9061f-18db-4df0-ae74-b876e42e3108}")]
    public class IECEmbeddedDiffViewer : UserControl, IIECEmbeddedDiffViewer
    {
        sealed class Block
        {
            internal int LeftStart, LeftCount, RightStart, RightCount, Row;
            internal bool Accepted;
            internal DiffState State;
        }

        readonly ListBox _leftPane = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        readonly ListBox _rightPane = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };
        readonly List<Block> _blocks = new List<Block>();
        int _nLeftProject, _nRightProject;
        Guid _leftGuid, _rightGuid;
        bool _bIgnoreWhitespace;
        ITextDocumentProvider _documentProvider;
        string[] _left = new string[0], _right = new string[0];
        int _nCurrent = -1;

        public IECEmbeddedDiffViewer()
        {
            var split = new SplitContainer { Dock = DockStyle.Fill };
            split.Panel1.Controls.Add(_leftPane);
            split.Panel2.Controls.Add(_rightPane);
            Controls.Add(split);
        }

        public void Initialize(int nLeftProjectHandle, Guid leftObjectGuid, int nRightProjectHandle, Guid rightObjectGuid, bool bIgnoreWhitespace,
            bool bIgnoreComments, bool bIgnoreProperties, string stLeftLabel, string stRightLabel, ITextDocumentProvider documentProvider)
        {
            _nLeftProject = nLeftProjectHandle;
            _leftGuid = leftObjectGuid;
            _nRightProject = nRightProjectHandle;
            _rightGuid = rightObjectGuid;
            _bIgnoreWhitespace = bIgnoreWhitespace;
            LeftLabel = stLeftLabel;
            RightLabel = stRightLabel;
            _documentProvider = documentProvider ?? throw new ArgumentNullException(nameof(documentProvider));
        }

        public Control EmbeddedControl => this;

        public Control[] Panes => new Control[] { _leftPane, _rightPane };

        public string LeftLabel { get; private set; }

        public string RightLabel { get; private set; }

        /// <summary>Compares the two texts as they are stored (again); blocks taken over and not yet written are dropped.</summary>
        public void UpdateContents(bool bOpposeChanges)
        {
            _left = Lines(Document(_nLeftProject, _leftGuid, false).Text);
            _right = Lines(Document(_nRightProject, _rightGuid, false).Text);
            _blocks.Clear();
            string[] leftKeys = _left.Select(Key).ToArray(), rightKeys = _right.Select(Key).ToArray();
            // lengths[i, j]: the longest common subsequence of the lines from i (left) and j (right) on.
            var lengths = new int[_left.Length + 1, _right.Length + 1];
            for (int i = _left.Length - 1; i >= 0; i--)
                for (int j = _right.Length - 1; j >= 0; j--)
                    lengths[i, j] = leftKeys[i] == rightKeys[j] ? lengths[i + 1, j + 1] + 1 : Math.Max(lengths[i + 1, j], lengths[i, j + 1]);
            int l = 0, r = 0;
            Block block = null;
            while (l < _left.Length || r < _right.Length)
            {
                if (l < _left.Length && r < _right.Length && leftKeys[l] == rightKeys[r])
                {
                    block = null;
                    l++;
                    r++;
                    continue;
                }
                if (block == null)
                    _blocks.Add(block = new Block { LeftStart = l, RightStart = r });
                if (r == _right.Length || (l < _left.Length && lengths[l + 1, r] >= lengths[l, r + 1]))
                {
                    block.LeftCount++;
                    l++;
                }
                else
                {
                    block.RightCount++;
                    r++;
                }
            }
            foreach (Block b in _blocks)
                b.State = b.LeftCount > 0 && b.RightCount > 0 ? DiffState.Changed
                    : (b.LeftCount > 0) != bOpposeChanges ? DiffState.Added : DiffState.Deleted;
            _nCurrent = _blocks.Count > 0 ? 0 : -1;
            ShowLines();
        }

        string Key(string stLine)
        {
            return _bIgnoreWhitespace ? new string(stLine.Where(c => !char.IsWhiteSpace(c)).ToArray()) : stLine;
        }

        static string[] Lines(string stText)
        {
            return (stText ?? string.Empty).Split('\n').Select(s => s.TrimEnd('\r')).ToArray();
        }

        ITextDocument Document(int nProjectHandle, Guid objectGuid, bool bToModify)
        {
            return _documentProvider.GetTextDocument(GetMetaObject(nProjectHandle, objectGuid, bToModify).Object);
        }

        static IMetaObject GetMetaObject(int nProjectHandle, Guid objectGuid, bool bToModify)
        {
            return bToModify ? SystemInstances.ObjectMgr.GetObjectToModify(nProjectHandle, objectGuid) : SystemInstances.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid);
        }

        /// <summary>Both texts, line by line side by side (a block's shorter side filled with empty rows); the current block selected.</summary>
        void ShowLines()
        {
            _leftPane.BeginUpdate();
            _rightPane.BeginUpdate();
            _leftPane.Items.Clear();
            _rightPane.Items.Clear();
            int l = 0, r = 0;
            foreach (Block block in _blocks.Concat(new[] { new Block { LeftStart = _left.Length, RightStart = _right.Length } }))
            {
                for (; l < block.LeftStart; l++, r++)
                {
                    _leftPane.Items.Add("  " + _left[l]);
                    _rightPane.Items.Add("  " + _right[r]);
                }
                block.Row = _leftPane.Items.Count;
                string stMark = block.Accepted ? "= " : block.State == DiffState.Changed ? "* " : block.State == DiffState.Added ? "+ " : "- ";
                for (int i = 0; i < Math.Max(block.LeftCount, block.RightCount); i++)
                {
                    _leftPane.Items.Add(i < block.LeftCount ? stMark + _left[l + i] : string.Empty);
                    _rightPane.Items.Add(i < block.RightCount ? stMark + _right[r + i] : string.Empty);
                }
                l += block.LeftCount;
                r += block.RightCount;
            }
            _leftPane.EndUpdate();
            _rightPane.EndUpdate();
            if (Current != null)
                _leftPane.SelectedIndex = _rightPane.SelectedIndex = Current.Row;
        }

        Block Current => _nCurrent >= 0 && _nCurrent < _blocks.Count ? _blocks[_nCurrent] : null;

        /// <summary>With commit, the blocks taken over are written into the left object; either way they are dropped.</summary>
        public void Finish(bool bCommit)
        {
            if (bCommit && IsDirty())
            {
                IMetaObject metaObject = GetMetaObject(_nLeftProject, _leftGuid, true);
                ITextDocument document = _documentProvider.GetTextDocument(metaObject.Object);
                string stNewLine = (document.Text ?? string.Empty).Contains("\r\n") ? "\r\n" : "\n";
                var lines = new List<string>();
                int l = 0;
                foreach (Block block in _blocks)
                {
                    lines.AddRange(_left.Skip(l).Take(block.LeftStart - l));
                    lines.AddRange(block.Accepted ? _right.Skip(block.RightStart).Take(block.RightCount) : _left.Skip(block.LeftStart).Take(block.LeftCount));
                    l = block.LeftStart + block.LeftCount;
                }
                lines.AddRange(_left.Skip(l));
                document.Text = string.Join(stNewLine, lines);
                SystemInstances.ObjectMgr.SetObject(metaObject, true, null);
            }
            foreach (Block block in _blocks)
                block.Accepted = false;
        }

        public bool IsDirty() => _blocks.Any(b => b.Accepted);

        public bool CanNextDiff => _nCurrent < _blocks.Count - 1;

        public void NextDiff()
        {
            if (CanNextDiff)
                _nCurrent++;
            ShowLines();
        }

        public bool CanPreviousDiff => _nCurrent > 0;

        public void PreviousDiff()
        {
            if (CanPreviousDiff)
                _nCurrent--;
            ShowLines();
        }

        public bool CanAcceptBlock => Current != null;

        /// <summary>Takes the current block over, or gives it back when it was taken over.</summary>
        public void AcceptBlock()
        {
            if (Current != null)
                SetBlockAcceptState(Current.Accepted ? AcceptState.None : AcceptState.ContentAccepted);
        }

        /// <summary>A line is taken over with its block.</summary>
        public bool CanAcceptSingle => CanAcceptBlock;

        public void AcceptSingle() => AcceptBlock();

        public bool CanAcceptProperties => false;

        public void AcceptProperties()
        {
        }

        public bool CanOpposeChanges => true;

        public bool CanHandleIgnoreWhitespace => true;

        public bool CanHandleIgnoreComments => false;

        public bool CanHandleIgnoreProperties => false;

        public int AdditionsCount => _blocks.Count(b => b.State == DiffState.Added);

        public int DeletionsCount => _blocks.Count(b => b.State == DiffState.Deleted);

        public int ChangesCount => _blocks.Count(b => b.State == DiffState.Changed);

        public void SetAllAcceptStates(AcceptState state)
        {
            foreach (Block block in _blocks)
                block.Accepted = (state & AcceptState.ContentAccepted) != 0;
            ShowLines();
        }

        public AcceptState? CurrentAcceptState => Current == null ? (AcceptState?)null : Current.Accepted ? AcceptState.ContentAccepted : AcceptState.None;

        public DiffState? CurrentDiffState => Current?.State;

        public DiffDisplayMode CurrentDisplayMode => DiffDisplayMode.SplitView;

        public DiffDisplayMode SupportedDisplayModes => DiffDisplayMode.SplitView;

        public void SetDisplayMode(DiffDisplayMode mode)
        {
            if ((mode & DiffDisplayMode.SplitView) == 0)
                throw new NotSupportedException("The viewer shows the two texts side by side only.");
        }

        public bool IsEverythingAccepted() => _blocks.All(b => b.Accepted);

        public void SetBlockAcceptState(AcceptState state)
        {
            if (Current == null)
                return;
            Current.Accepted = (state & AcceptState.ContentAccepted) != 0;
            ShowLines();
        }

        public void SetSingleAcceptState(AcceptState state) => SetBlockAcceptState(state);

        /// <summary>The blocks taken over whose difference is one of the state's.</summary>
        public int? GetAcceptionCount(DiffState state) => _blocks.Count(b => b.Accepted && (b.State & state) != 0);
    }
}
