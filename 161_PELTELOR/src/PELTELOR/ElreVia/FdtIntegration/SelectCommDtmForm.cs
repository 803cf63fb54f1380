/*
 * Dialog that shows communication DTMs with their channels and records which channel the user
 * picks. The constructor binds the model and titles the group box with the device name, and
 * Initialize then fills the model and expands every row. Each selection change updates the chosen
 * channel ID and DTM Guid, and OK is enabled only while a channel row is selected. Callers read
 * both values through the two properties after the dialog closes.
 */
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;
using Fdt;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.FdtIntegration
{
    [SuppressMessage("AP.Patterns", "Pat002", Justification = "No F1 help available")]
    public partial class SelectCommDtmForm : Form
    {
        #region Construction

        public SelectCommDtmForm(string stDeviceName)
        {
            InitializeComponent();
            _treeTableView.Model = _model;
            _groupBox.Text = stDeviceName;
            _label.Text = Strings.SelectCommunicationChannel;
        }

        #endregion

        #region Methods

        internal void Initialize(CommDtmInfo[] infos)
        {
            _model.Refill(infos);
            // Expanding all rows makes every channel visible at once, which matters because only a
            // channel row can enable OK.
            _treeTableView.ExpandAll();
        }

        internal void Initialize(CommDtmInfo info)
        {
            // Wraps the single info in a one-element array so both overloads share the same refill
            // path.
            CommDtmInfo[] infos = new CommDtmInfo[1];
            infos[0] = info;
            Initialize(infos);
        }
 
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The handler is attached once the window handle exists and removed again when the
            // handle is destroyed.
            _treeTableView.SelectionChanged += new EventHandler(OnSelectionChanged);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            _treeTableView.SelectionChanged -= new EventHandler(OnSelectionChanged);
            base.OnHandleDestroyed(e);
        }

        #endregion

        #region Properties

        public string SelectedChannelID
        {
            get
            {
                return _stSelectedChannel;
            }
        }

        public System.Guid SelectedCommDtmGuid
        {
            get
            {
                return _objectGuid;
            }
        }
        #endregion

        #region EventHandling

        public void OnSelectionChanged(object sender, EventArgs e)
        {
            ITreeTableNode node = null;

            if( _treeTableView.SelectedNodes.Count > 0 )
            {
                node = _treeTableView.GetModelNode( _treeTableView.SelectedNodes[0] );
            }

            if (node is ChannelNode) // a channel was selected
            {
                // get the channelID and guid of this node+parent
                _stSelectedChannel = (string)node.GetValue(0);
                // A channel's Parent can only be a DtmTreeNode, so the Guid comes from the DTM
                // that owns the channel.
                _objectGuid = ((DtmTreeNode)node.Parent).ObjectGuid;
                _okButton.Enabled = true;
            }      
            else // the root node was selected
            {
                _stSelectedChannel = string.Empty;
                // With nothing selected, node is null and the Guid resets to empty; a selected DTM
                // row keeps its Guid but clears the channel.
                _objectGuid = node != null ? ((DtmTreeNode)node).ObjectGuid : Guid.Empty;
                _okButton.Enabled = false;
            }
        }

        private void _okButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            _treeTableView.SelectionChanged -= new EventHandler(OnSelectionChanged);
        }
		#endregion
    }
}
