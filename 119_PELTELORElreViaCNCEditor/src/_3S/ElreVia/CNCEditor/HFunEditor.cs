/*
 * Shows a modal table for editing exactly three HFun rows, with number, position and mode columns.
 * The constructor wraps at most the first three given HFun values in HFunNode rows, each built
 * from a new HFun, and pads the table with empty rows up to three. Edits change only those
 * node-held objects. GetHFuns later hands back the non-empty ones in row order. The element length
 * bounds absolute positions and scales conversions between relative and absolute mode. While a
 * cell is being edited, Return and Escape do not close the dialog.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.CNCEditor
{
	[AssociatedOnlineHelpTopic("core.CNCEditor.Editor.chm::/cnc_table_editor.htm")]
	[AssociatedOnlineHelpTopic("core_SoftMotion.chm::/cnc_table_editor.htm")]
	class HFunEditor : System.Windows.Forms.Form
	{
		private double m_dElemLength;
		/// <summary>
		/// True between BeforeEdit and the end of that edit; read by ProcessDialogKey.
		/// </summary>
		private bool m_bDuringEdit;

		DefaultTreeTableModel    m_model;
		
		private IContainer components;
		private Button m_btOK;
		private Button m_btCancel;
		private TreeTableView m_ttv;

		public HFunEditor(IEnumerable<HFun> hfuns, double dElemLength)
		{
			// A length of zero is accepted; mode changes then keep Pos unscaled.
			if( dElemLength < 0 ){
				throw new ArgumentException("HFunEditor");
			}

			InitializeComponent();
			
			m_dElemLength = dElemLength;
			m_bDuringEdit = false;
			
			m_ttv.BeforeEdit         += TTV_BeforeEdit;
			m_ttv.AfterEditAccepted  += TTV_AfterEdit;
			// Accepted and cancelled edits both end the edit, so both clear the flag.
			m_ttv.AfterEditCancelled += TTV_AfterEdit;
			
			m_model = new DefaultTreeTableModel();

            m_model.AddColumn(Strings.Table_HFun_Number, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            m_model.AddColumn(Strings.Table_HFun_Pos, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
            // The order of these strings defines the choice index: 0 is relative and 1 is
            // absolute, matching HFunNode's column 2.
            string[] strValues = new string[] { Strings.Table_HFun_Mode_Rel, Strings.Table_HFun_Mode_Abs };
			m_model.AddColumn(Strings.Table_HFun_Mode, System.Windows.Forms.HorizontalAlignment.Left, new FixedChoiceTreeTableViewRenderer(strValues), new FixedChoiceTreeTableViewEditor(strValues), true);

			int n = 0;
			foreach( HFun hf in hfuns ){
				m_model.AddRootNode(new HFunNode(m_model, hf, dElemLength));
				n++;

				// Stops reading after three values, even if the sequence has more.
				if( n >= 3 ){
					break;
				}
			}
			// Fills the remaining rows with empty nodes, for example two empty rows when one HFun
			// was given.
			for( ; n<3; n++ ){
				m_model.AddRootNode(new HFunNode(m_model, null, dElemLength));
			}

			m_ttv.Model = m_model;

			for( int i = 0; i != m_model.ColumnCount; i++ ){
				m_ttv.AdjustColumnWidth(i, true);
			}
		}
	
		/// <summary>
		/// The enumeration runs over the live rows each time it is iterated and yields the nodes'
		/// own HFun objects.
		/// </summary>
		public IEnumerable<HFun> GetHFuns()
		{
			return new HFunEnum(m_model.Sentinel);
		}

		void m_btOK_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		void m_btCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			if( m_bDuringEdit ){
				if( (keyData == Keys.Return) || (keyData == Keys.Escape) ){
					// don't let the dialog close when pressing Return or Escape when editing a cell
					return false;
				}
			}

		    return base.ProcessDialogKey(keyData);
		}

		void TTV_BeforeEdit(object sender, TreeTableViewEditEventArgs e)
		{
			m_bDuringEdit = true;
		}

		void TTV_AfterEdit(object sender, TreeTableViewEditEventArgs e)
		{
			m_bDuringEdit = false;
		}

		protected override void Dispose(bool disposing)
		{
			if( disposing && (components != null) ){
				components.Dispose();
			}
				
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HFunEditor));
			this.m_btOK = new System.Windows.Forms.Button();
			this.m_btCancel = new System.Windows.Forms.Button();
			this.m_ttv = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.SuspendLayout();
			// 
			// m_btOK
			// 
			resources.ApplyResources(this.m_btOK, "m_btOK");
			this.m_btOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btOK.Name = "m_btOK";
			this.m_btOK.UseVisualStyleBackColor = true;
			this.m_btOK.Click += new System.EventHandler(this.m_btOK_Click);
			// 
			// m_btCancel
			// 
			resources.ApplyResources(this.m_btCancel, "m_btCancel");
			this.m_btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_btCancel.Name = "m_btCancel";
			this.m_btCancel.UseVisualStyleBackColor = true;
			this.m_btCancel.Click += new System.EventHandler(this.m_btCancel_Click);
			// 
			// m_ttv
			// 
			this.m_ttv.AllowColumnReorder = false;
			resources.ApplyResources(this.m_ttv, "m_ttv");
			this.m_ttv.AutoRestoreSelection = false;
			this.m_ttv.BackColor = System.Drawing.SystemColors.Window;
			this.m_ttv.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_ttv.DoNotShrinkColumnsAutomatically = false;
			this.m_ttv.ForceFocusOnClick = false;
			this.m_ttv.GridLines = true;
			this.m_ttv.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.m_ttv.ImmediateEdit = true;
			this.m_ttv.Indent = 20;
			this.m_ttv.KeepColumnWidthsAdjusted = false;
			this.m_ttv.Model = null;
			this.m_ttv.MultiSelect = false;
			this.m_ttv.Name = "m_ttv";
			this.m_ttv.NoSearchStrings = false;
			this.m_ttv.OnlyWhenFocused = false;
			this.m_ttv.OpenEditOnDblClk = true;
			this.m_ttv.ReadOnly = false;
			this.m_ttv.Scrollable = true;
			this.m_ttv.ShowLines = true;
			this.m_ttv.ShowPlusMinus = false;
			this.m_ttv.ShowRootLines = true;
			this.m_ttv.ToggleOnDblClk = false;
			// 
			// HFunEditor
			// 
			this.AcceptButton = this.m_btOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_btCancel;
			this.Controls.Add(this.m_ttv);
			this.Controls.Add(this.m_btCancel);
			this.Controls.Add(this.m_btOK);
			this.Name = "HFunEditor";
			this.ResumeLayout(false);
		}
		#endregion

		class HFunEnum : IEnumerable<HFun>
		{
			ITreeTableNode m_root;

			public HFunEnum(ITreeTableNode root)
			{
				m_root = root;
			}

			public IEnumerator<HFun> GetEnumerator()
			{
				int N = m_root.ChildCount;

				for( int i = 0; i != N; i++ ){
					// Every root child is assumed to be an HFunNode; rows whose HFun is null are
					// skipped.
					HFunNode n = (HFunNode) m_root.GetChild(i);
					
					if( n.GetHFun() != null ){
						yield return n.GetHFun();
					}
				}
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() 
			{
				return GetEnumerator();
			}
		}
	}

    /// <summary>
    /// A leaf row holding one HFun, or null for an empty row shown as "-".
    /// </summary>
    class HFunNode : ITreeTableNode
	{
        DefaultTreeTableModel    m_model;
		
		HFun m_hf;
        double m_dLen;

        public HFunNode(DefaultTreeTableModel model, HFun hf, double dLen)
		{
			m_model   = model;
			m_hf      = hf == null ? null : new HFun(hf);
            m_dLen    = dLen;
		}

		public HFun GetHFun()
		{
			return m_hf;
		}

		#region ITreeNode Members

		public int ChildCount
		{
			get { return 0; }
		}
		public ITreeTableNode GetChild(int nIndex)
		{
			return null;
		}
		public int GetIndex(ITreeTableNode node)
		{
			return -1;
		}
		public object GetValue(int nColumnIndex)
		{
			if( m_hf != null ){
				switch( nColumnIndex ){
				case 0:
					return m_hf.Value.ToString();
				case 1:
                    return StrH.StrFromDouble(-1, m_hf.Pos);
				case 2:
					// Returns the choice index, not text, for the fixed-choice renderer.
					return m_hf.Mode == HFun.HMode.Relative ? 0 : 1;
				}
			} else {
				return "-";
			}

			return "";
		}
		public bool HasChildren
		{
			get { return false; }
		}
		/// <summary>
		/// An empty row can be edited only in column 0, where a positive number creates a new
		/// entry.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			// first column is always editable
			return ((m_hf != null) || (nColumnIndex == 0));
		}
		public ITreeTableNode Parent
		{
			get { return m_model.Sentinel; }
		}
		public void SetValue(int nColumnIndex, object value)
		{
			bool ok = false;

			if( m_hf != null ){
				switch( nColumnIndex ){
				case 0:
					{
						short nLen;

						if( short.TryParse((string)value, out nLen) ){
							// Zero clears the row back to empty; negative or unparsable input is
							// ignored.
							if( nLen > 0 ){
								m_hf.Value = nLen;
								ok = true;
							} else if( nLen == 0 ){
								m_hf = null;
								ok = true;
							}
						}
					}
					break;
				case 1:
					{
						double? dPos = Parse.IECDouble((string)value);

						if( dPos != null ){
                            // Relative positions are clamped to 0..1 and absolute ones to
                            // −length..length. With length 50, an absolute input of 80 becomes 50.
                            double dMin = 0, dMax = 1;

							if( m_hf.Mode == HFun.HMode.Absolute ){
								dMin = -m_dLen;
								dMax = m_dLen;
							}

                            m_hf.Pos = Math.Max(dMin, Math.Min(dMax, dPos.Value));

							ok = true;
						}
					}
					break;
				case 2:
					{
						// The value is the choice index from the fixed-choice editor.
						HFun.HMode mode = (int)value == 0 ? HFun.HMode.Relative : HFun.HMode.Absolute;
					
						if( mode != m_hf.Mode ){
							m_hf.Mode = mode;

							if( m_dLen > 0 ){
								if( mode == HFun.HMode.Absolute ){
									// Relative to absolute: 0.25 with length 40 becomes 10.
									m_hf.Pos *= m_dLen;
								} else {
									// A negative absolute position counts back from the end. −10
									// with length 40 becomes 30, then 30 / 40 = 0.75, clamped to
									// 0..1.
									double dPosAbs = m_hf.Pos >= 0 ? m_hf.Pos : m_dLen + m_hf.Pos;
									
									m_hf.Pos = Math.Max(0, Math.Min(1, dPosAbs/m_dLen));
								}
							}
						
							ok = true;
						}
					}
					break;
				}
			} else {
				short nLen;

				// A positive number turns an empty row into a relative HFun at position 0.
				if( short.TryParse((string)value, out nLen) && (nLen > 0) ){
					m_hf = new HFun(HFun.HMode.Relative, nLen, 0);
					ok = true;
				}
			}

			// Notifies the model only when a value actually changed, so views refresh this row.
			if( ok ){
				TreeTableModelEventArgs ev = new TreeTableModelEventArgs(Parent, Parent.GetIndex(this), this);
				m_model.RaiseChanged(ev);
			}
		}
		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}
		#endregion
	}
}
