// Written for this build: the rows of the EtherCAT plug-in's object dictionary trees (the start-up parameter selection
// dialog and the CoE online page): an object (root) or an entry below it, and the model that holds them.
using System;
using System.Collections;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Ethercat
{
    /// <summary>
    /// A row of an object dictionary: "index:sub-index" (IEC hexadecimal), name, access flags, type, and the default value
    /// (offline) or the value read from the slave (online; a writable row takes the value to write).
    /// </summary>
    public class SDOSelectNode : ITreeTableNode
    {
        internal const int COLUMN_INDEX = 0;
        internal const int COLUMN_NAME = 1;
        internal const int COLUMN_FLAGS = 2;
        internal const int COLUMN_TYPE = 3;
        internal const int COLUMN_VALUE = 4;

        readonly SDOSelectNode _parent;
        readonly LList<SDOSelectNode> _children = new LList<SDOSelectNode>();
        readonly bool _bOnline;

        internal SDOSelectNode(SDOITEM item, SDOSelectNode parent, bool bOnline)
        {
            ItemData = item;
            _parent = parent;
            _bOnline = bOnline;
            if (parent != null)
                parent._children.Add(this);
        }

        public SDOITEM ItemData { get; }

        /// <summary>The converter the values are shown with (null: plain text).</summary>
        public IConverterToIEC ConverterToIec { get; set; }

        /// <summary>The value read from the slave (null: not read yet).</summary>
        public object CurrentValue { get; set; }

        /// <summary>The value the user entered to be written to the slave.</summary>
        public object WriteValue { get; set; }

        /// <summary>The type of the value as the last read gave it (needed to write a value).</summary>
        public ICompiledType CompiledType { get; set; }

        /// <summary>The entry can only be written (its value is never read).</summary>
        public bool WriteOnly
        {
            get { return string.Equals(ItemData.sFlags, "WO", StringComparison.OrdinalIgnoreCase); }
        }

        bool Writable
        {
            get { return ItemData.bIsWritable || (ItemData.sFlags ?? string.Empty).ToUpperInvariant().Contains("W"); }
        }

        public string IndexText
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "16#{0:X4}:16#{1:X2}", ItemData.uiIndex, ItemData.usSubIndex);
            }
        }

        public ITreeTableNode Parent
        {
            get { return _parent; }
        }

        public bool HasChildren
        {
            get { return _children.Count > 0; }
        }

        public int ChildCount
        {
            get { return _children.Count; }
        }

        public ITreeTableNode GetChild(int nIndex)
        {
            return _children[nIndex];
        }

        public int GetIndex(ITreeTableNode node)
        {
            return _children.IndexOf(node as SDOSelectNode);
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            SDOSelectNode node = _children[nIndex1];
            _children[nIndex1] = _children[nIndex2];
            _children[nIndex2] = node;
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case COLUMN_INDEX:
                    return IndexText;
                case COLUMN_NAME:
                    return ItemData.sName;
                case COLUMN_FLAGS:
                    return ItemData.sFlags;
                case COLUMN_TYPE:
                    return ItemData.sDataType;
                case COLUMN_VALUE:
                    return _bOnline ? FormatValue(CurrentValue) : ItemData.sDefault;
                default:
                    return null;
            }
        }

        string FormatValue(object value)
        {
            if (value == null)
                return string.Empty;
            if (value is string)
                return (string)value;
            if (ItemData.htEnumTexts != null && ItemData.htEnumTexts.Count > 0)
            {
                try
                {
                    int nValue = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                    if (ItemData.htEnumTexts.ContainsKey(nValue))
                        return (string)ItemData.htEnumTexts[nValue];
                }
                catch (Exception)
                {
                }
            }
            if (ConverterToIec != null && CompiledType != null)
            {
                try
                {
                    return ConverterToIec.GetLiteralText(value, CompiledType.Class);
                }
                catch (Exception)
                {
                }
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>Online, the value of a writable row is the value to write (as the user typed it).</summary>
        public void SetValue(int nColumnIndex, object value)
        {
            if (IsEditable(nColumnIndex))
                WriteValue = ConvertWriteValue(value as string);
        }

        object ConvertWriteValue(string stValue)
        {
            if (stValue == null)
                return null;
            try
            {
                IConverterFromIEC converter = APEnvironment.LanguageModelMgr.GetConverterFromIEC();
                converter.GetLiteralValue(stValue, out object value, out TypeClass _);
                return value;
            }
            catch (Exception)
            {
                return stValue;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            return _bOnline && nColumnIndex == COLUMN_VALUE && Writable && !HasChildren;
        }
    }

    /// <summary>The model of an object dictionary tree: the objects (roots) and their entries.</summary>
    public class EthercatSDOSelectModel : AbstractTreeTableModel
    {
        readonly bool _bOnline;
        bool _bAttached;

        public EthercatSDOSelectModel(TreeTableView view, bool bOnline)
        {
            View = view;
            _bOnline = bOnline;
            UnderlyingModel.AddColumn("Index:Subindex", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn("Name", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn("Flags", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn("Type", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(bOnline ? "Value" : "Default", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, bOnline);
        }

        public TreeTableView View { get; }

        public SDOSelectNode AddSDORootNode(SDOITEM item)
        {
            var node = new SDOSelectNode(item, null, _bOnline);
            UnderlyingModel.AddRootNode(node);
            return node;
        }

        public SDOSelectNode AddSDOChild(SDOITEM item, SDOSelectNode parent)
        {
            var node = new SDOSelectNode(item, parent, _bOnline);
            RaiseInserted(new TreeTableModelEventArgs(parent, parent.GetIndex(node), node));
            return node;
        }

        public void ClearAll()
        {
            UnderlyingModel.ClearRootNodes();
        }

        public void RaiseChanged(SDOSelectNode node)
        {
            ITreeTableNode parent = node.Parent ?? UnderlyingModel.Sentinel;
            RaiseChanged(new TreeTableModelEventArgs(node.Parent, parent.GetIndex(node), node));
        }

        public void AdjustColumnWidths()
        {
            if (View == null)
                return;
            for (int i = 0; i < View.Columns.Count; i++)
                View.AdjustColumnWidth(i, true);
        }

        /// <summary>While attached, the values read from the slaves are dropped when an application stops (they are no longer current).</summary>
        public void AttachEventHandlers()
        {
            if (_bAttached || !_bOnline)
                return;
            _bAttached = true;
            APEnvironment.OnlineMgr.ApplicationStateChanged += OnApplicationStateChanged;
        }

        public void DetachEventHandlers()
        {
            if (!_bAttached)
                return;
            _bAttached = false;
            APEnvironment.OnlineMgr.ApplicationStateChanged -= OnApplicationStateChanged;
        }

        void OnApplicationStateChanged(object sender, OnlineEventArgs e)
        {
            IOnlineApplication application = APEnvironment.OnlineMgr.GetApplication(e.GuidObject);
            if (application != null && application.ApplicationState == ApplicationState.Run)
                return;
            ITreeTableNode sentinel = UnderlyingModel.Sentinel;
            for (int i = 0; i < sentinel.ChildCount; i++)
                ClearValues((SDOSelectNode)sentinel.GetChild(i));
        }

        void ClearValues(SDOSelectNode node)
        {
            node.CurrentValue = null;
            RaiseChanged(node);
            for (int i = 0; i < node.ChildCount; i++)
                ClearValues((SDOSelectNode)node.GetChild(i));
        }
    }

    /// <summary>Orders the rows of an object dictionary by index, then sub-index.</summary>
    public class SDOSourceComparer : IComparer
    {
        public int Compare(object x, object y)
        {
            SDOITEM a = (x as SDOSelectNode)?.ItemData;
            SDOITEM b = (y as SDOSelectNode)?.ItemData;
            if (a == null || b == null)
                return a == null ? (b == null ? 0 : -1) : 1;
            int nCompare = a.uiIndex.CompareTo(b.uiIndex);
            return nCompare != 0 ? nCompare : a.usSubIndex.CompareTo(b.usSubIndex);
        }
    }
}
