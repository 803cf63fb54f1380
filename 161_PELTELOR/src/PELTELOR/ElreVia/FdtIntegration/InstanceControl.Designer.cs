namespace PELTELOR.ElreVia.FdtIntegration
{
    partial class DtmInstanceControlForm
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _instanceView;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DtmInstanceControlForm));
            this._instanceView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._closeButton = new System.Windows.Forms.Button();
            this._cbUnlockAll = new System.Windows.Forms.CheckBox();
            this._lbMaxNumber = new System.Windows.Forms.Label();
            this._lbMemoryRestriction = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _instanceView
            // 
            resources.ApplyResources(this._instanceView, "_instanceView");
            this._instanceView.BackColor = System.Drawing.SystemColors.Window;
            this._instanceView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._instanceView.DoNotShrinkColumnsAutomatically = false;
            this._instanceView.GridLines = true;
            this._instanceView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._instanceView.HideSelection = false;
            this._instanceView.ImmediateEdit = false;
            this._instanceView.Indent = 0;
            this._instanceView.KeepColumnWidthsAdjusted = true;
            this._instanceView.Model = null;
            this._instanceView.MultiSelect = true;
            this._instanceView.Name = "_instanceView";
            this._instanceView.OpenEditOnDblClk = false;
            this._instanceView.ReadOnly = false;
            this._instanceView.Scrollable = true;
            this._instanceView.ShowLines = true;
            this._instanceView.ShowPlusMinus = false;
            this._instanceView.ShowRootLines = false;
            // 
            // _closeButton
            // 
            resources.ApplyResources(this._closeButton, "_closeButton");
            this._closeButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._closeButton.Name = "_closeButton";
            this._closeButton.UseVisualStyleBackColor = true;
            this._closeButton.Click += new System.EventHandler(this._closeButton_Click);
            // 
            // _cbUnlockAll
            // 
            resources.ApplyResources(this._cbUnlockAll, "_cbUnlockAll");
            this._cbUnlockAll.Name = "_cbUnlockAll";
            this._cbUnlockAll.UseVisualStyleBackColor = true;
            this._cbUnlockAll.CheckedChanged += new System.EventHandler(this._cbUnlockAll_CheckedChanged);
            // 
            // _lbMaxNumber
            // 
            resources.ApplyResources(this._lbMaxNumber, "_lbMaxNumber");
            this._lbMaxNumber.Name = "_lbMaxNumber";
            // 
            // _lbMemoryRestriction
            // 
            resources.ApplyResources(this._lbMemoryRestriction, "_lbMemoryRestriction");
            this._lbMemoryRestriction.Name = "_lbMemoryRestriction";
            // 
            // DtmInstanceControlForm
            // 
            this.AcceptButton = this._closeButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._closeButton;
            this.Controls.Add(this._lbMemoryRestriction);
            this.Controls.Add(this._lbMaxNumber);
            this.Controls.Add(this._cbUnlockAll);
            this.Controls.Add(this._closeButton);
            this.Controls.Add(this._instanceView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DtmInstanceControlForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button _closeButton;
        private System.Collections.Generic.List<DtmInstance> _dtmInstances;
        private System.Windows.Forms.CheckBox _cbUnlockAll;
        private System.Windows.Forms.Label _lbMaxNumber;
        private bool _bNeedToWarn = true;
        private System.Windows.Forms.Label _lbMemoryRestriction;

    }

    internal class DtmInstanceModel : PELTELOR.ElreVia.Controls.Controls.AbstractTreeTableModel
    {
        internal DtmInstanceModel(System.Collections.Generic.List<DtmInstance> dtmInstances)
        {
            if (null == dtmInstances)
            {
                throw new System.ArgumentNullException("dtmInstances");
            }
            
            UnderlyingModel.AddColumn(Strings.Dispose, System.Windows.Forms.HorizontalAlignment.Left, PELTELOR.ElreVia.Controls.Controls.CheckBoxTreeTableViewRenderer.CheckBox, PELTELOR.ElreVia.Controls.Controls.CheckBoxTreeTableViewEditor.CheckBox, true);
            UnderlyingModel.AddColumn(Strings.Name, System.Windows.Forms.HorizontalAlignment.Left, PELTELOR.ElreVia.Controls.Controls.LabelTreeTableViewRenderer.NormalString, PELTELOR.ElreVia.Controls.Controls.TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.EditorOpenedByUser, System.Windows.Forms.HorizontalAlignment.Left, PELTELOR.ElreVia.Controls.Controls.LabelTreeTableViewRenderer.NormalString, PELTELOR.ElreVia.Controls.Controls.TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.OnlineByUser, System.Windows.Forms.HorizontalAlignment.Left, PELTELOR.ElreVia.Controls.Controls.LabelTreeTableViewRenderer.NormalString, PELTELOR.ElreVia.Controls.Controls.TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.TreeInteraction, System.Windows.Forms.HorizontalAlignment.Left, PELTELOR.ElreVia.Controls.Controls.LabelTreeTableViewRenderer.NormalString, PELTELOR.ElreVia.Controls.Controls.TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn(Strings.Implicitly, System.Windows.Forms.HorizontalAlignment.Left, PELTELOR.ElreVia.Controls.Controls.LabelTreeTableViewRenderer.NormalString, PELTELOR.ElreVia.Controls.Controls.TextBoxTreeTableViewEditor.TextBox, false);

            foreach (DtmInstance dtmInstance in dtmInstances)
            {
                bool bIsOnlineByUser = dtmInstance.IsOnlineByUser;

                if (bIsOnlineByUser && APEnvironment.Engine.Projects.PrimaryProject != null)
                {
                    try
                    {
                        OEMFDTContainer.Runtime.DTMStateEnum uiState = FdtIntegration.Singleton.GetDtmState(APEnvironment.Engine.Projects.PrimaryProject.Handle, dtmInstance.ObjectGuid);
                        if (uiState == OEMFDTContainer.Runtime.DTMStateEnum.Off ||
                           uiState == OEMFDTContainer.Runtime.DTMStateEnum.NeedsConfigYes)
                      {
                            bIsOnlineByUser = false;
                        }
                            else
                            {
                                //This device was forced into online mode, it should show 'Yes'.
                                bIsOnlineByUser = true;
                            }
                    }
                    catch
                    {
                    }
                
                }


                DtmInstanceNode node = new DtmInstanceNode(dtmInstance,
                                                           FdtIntegration.Singleton.GetDtmDeviceTreeName(dtmInstance.ObjectGuid, false),
                                                           this,
                                                           bIsOnlineByUser);
                UnderlyingModel.AddRootNode(node);
            }
        }
    }

    internal class DtmInstanceNode : PELTELOR.ElreVia.Controls.Controls.ITreeTableNode
    {
        internal DtmInstanceNode(DtmInstance instance, string stDtmName, DtmInstanceModel model, bool bIsOnline)
        {
            _instance = instance;
            _stDtmName = stDtmName;
            _model = model;
            _bIsOnline = bIsOnline;
        }


        #region ITreeTableNode

        public System.Guid DtmObjectGuid
        {
            get
            {
                return _instance.ObjectGuid;
            }
        }

        public bool ForceDispose
        {
            get
            {
                return _bDispose;
            }
        }
        public int ChildCount
        {
            get
            {
                return 0;
            }
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode GetChild(int nIndex)
        {
            throw new System.ArgumentOutOfRangeException("nIndex");     // no children
        }

        public int GetIndex(PELTELOR.ElreVia.Controls.Controls.ITreeTableNode node)
        {
            return -1; // this node has no children
        }

        public object GetValue(int nColumnIndex)
        {
            switch (nColumnIndex)
            {
                case 0:
                    return _bDispose;
                case 1:
                    return _stDtmName;
                case 2:
                    if (_instance.IsEditorOpenedByUser)
                    {
                        return Strings.Yes;
                    }
                    return string.Empty;
                case 3:
                    if (_bIsOnline)
                    {
                        return Strings.Yes;
                    }
                    return string.Empty;
                case 4:
                    if (_instance.IsOpenedByTreeInteraction)
                    {
                        return Strings.Yes;
                    }
                    return string.Empty;
                case 5:
                    if (_instance.IsLockedByCommand || _instance.IsLockedImplicitly)
                    {
                        return Strings.Yes;
                    }
                    return string.Empty;

                default:
                    throw new System.ArgumentOutOfRangeException("nColumnIndex");
            }
        }

        public bool HasChildren
        {
            get
            {
                return false;
            }
        }

        public bool IsEditable(int nColumnIndex)
        {
            if (nColumnIndex != 0)
            {
                return false;
            }

            if (_bIsOnline)
            {
                APEnvironment.MessageService.Information(Strings.ErrorDisposingDtmInOnlineMode, "ErrorDisposingDtmInOnlineMode");
                return false;
            }

            return true;
        }

        public PELTELOR.ElreVia.Controls.Controls.ITreeTableNode Parent
        {
            get
            {
                return null;
            }
        }

        public void SetValue(int nColumnIndex, object value)
        {
            if (0 == nColumnIndex)
            {
                _bDispose = (bool)value;
                _model.RaiseChanged(new PELTELOR.ElreVia.Controls.Controls.TreeTableModelEventArgs(this, nColumnIndex, this));
            }
            else
            {
                throw new System.InvalidOperationException("This node is read-only.");
            }
        }

        public void SwapChildren(int nIndex1, int nIndex2)
        {
            throw new System.ArgumentOutOfRangeException("nIndex1");
        }

        #endregion
        #region Fields

        private DtmInstance _instance;
        private bool _bDispose;
        private string _stDtmName = string.Empty;
        private bool _bIsOnline;
        private DtmInstanceModel _model;

        #endregion
    }
}
