/*
 * Holds three list controls for the editor. ListBoxTT shows an item's tooltip a delay after the
 * mouse reaches it. ListViewC lets sub items be edited in place through a hidden NumberTextBox
 * laid over them. NumberTextBox checks that its text is a finite number.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.CNCEditor
{
	#region class ListBoxTT

	class ListBoxTT : ListBox
	{
		private ToolTip m_tt;
		private Timer m_timer;
		private string m_stToolTip;
		private int m_lastIndex;
		
		public ListBoxTT()
		{
			m_tt = new ToolTip();
			m_tt.AutomaticDelay = 0;
			m_tt.InitialDelay = 1000;
			m_tt.Active = true;
			m_tt.SetToolTip(this, Text);

			m_timer = new Timer();
			// The timer delay matches the tooltip's own initial delay of one second.
			m_timer.Interval = m_tt.InitialDelay;
			m_timer.Tick += new EventHandler(OnTimer);
			
			m_stToolTip = "";
			m_lastIndex = -1;
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_timer.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void OnTimer(Object sender, EventArgs eventArgs)
		{
			m_timer.Stop();
			m_tt.SetToolTip(this, m_stToolTip);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			int i = IndexFromPoint(new Point(e.X, e.Y));
			// m_lastIndex keeps moves within the same item from restarting the timer. Only items
			// implementing IToolTipProvider get a text.
			if (i >= 0 && i < Items.Count && i != m_lastIndex && Items[i] is IToolTipProvider)
			{
				IToolTipProvider ttp = (IToolTipProvider)Items[i];
				m_stToolTip = ttp.GetToolTip();
				m_lastIndex = i;
				m_timer.Start();
			}
			base.OnMouseMove(e);
		}
	}

	#endregion
	
	#region class ListViewC
	
	// A ListView whose tagged sub items can be edited in place
	class ListViewC : ListView
	{
		/// <summary>
		/// A single edit box is shared by every sub item. Its Tag holds the sub item being edited,
		/// or null.
		/// </summary>
		private NumberTextBox m_tb;
		
		public ListViewC()
		{
			m_tb = new NumberTextBox();
			Controls.Add(m_tb);
			m_tb.Hide();
			m_tb.Leave += new EventHandler(OnTBLeave);
			FullRowSelect = true;
		}
		
		public void CloseEdit()
		{
			StopEdit(true);
		}
		public void AbortEdit()
		{
			StopEdit(false);
		}
		/// <summary>
		/// The edit is committed only when asked and only if the text parses, so invalid input is
		/// dropped and the sub item keeps its old text. The box is then hidden and focus returns to
		/// the list.
		/// </summary>
		private void StopEdit(bool bApply)
		{
			if (m_tb.Visible)
            {
				if (bApply && m_tb.Tag != null)
                {
                    ListViewItem.ListViewSubItem lvsi = (ListViewItem.ListViewSubItem)m_tb.Tag;
					if (m_tb.IsValid())
					{
						lvsi.Text = m_tb.Text;
					}
				}
				m_tb.Tag = null;
				m_tb.Hide();
				this.Focus();
			}
		}
		
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Typing on a single selected untagged row starts editing that row's first tagged sub
			// item. The typed character replaces the old text, with the caret placed after it.
			if (!m_tb.Visible && SelectedItems.Count == 1 && SelectedItems[0].Tag == null)
            {
				ListViewItem lvi = SelectedItems[0];
				foreach (ListViewItem.ListViewSubItem lvsi in lvi.SubItems)
				{
                    if (lvsi.Tag != null)
                    {
                        OnEditSubItem(lvsi);
                        m_tb.Text = e.KeyChar.ToString();
                        m_tb.Select(m_tb.Text.Length, 0);
                        e.Handled = true;
                        return;
                    }   
				}
			}
			base.OnKeyPress(e);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Return and Escape are handled here while editing, so they commit or abort the edit
			// instead of reaching the form.
			if (m_tb.Visible)
			{
				if (keyData == Keys.Return)
				{
					CloseEdit();
					return true;
				}
				if (keyData == Keys.Escape)
				{
					AbortEdit();
					return true;
				}
			}
			return base.ProcessDialogKey(keyData);
		}
		
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			
			ListViewHitTestInfo lvhti = HitTest(e.X, e.Y);
			// Only sub items that have a Tag, in rows whose own Tag is null, can be edited.
			if (lvhti.Item != null && lvhti.SubItem != null && lvhti.Item.Tag == null && lvhti.SubItem.Tag != null)
			{
				OnEditSubItem(lvhti.SubItem);
			}
		}
		
		private void OnEditSubItem(ListViewItem.ListViewSubItem lvsi)
		{
			m_tb.Bounds = lvsi.Bounds;
			m_tb.Text = lvsi.Text;
			m_tb.Tag = lvsi;
			m_tb.Show();
			m_tb.Focus();
			m_tb.SelectAll();
		}
		
		private void OnTBLeave(object s, EventArgs ee)
		{
			CloseEdit();
		}
	}
	
	#endregion
	
	#region class NumberTextBox
	
	class NumberTextBox : TextBox
	{
		public bool IsValid()
		{
			double dummy;
			// Parses with the invariant culture, so "1.5e3" passes but "1,5" fails because the
			// float style allows no group separator. An infinite or NaN result is also rejected.
			bool ret = double.TryParse(Text, System.Globalization.NumberStyles.Float, System.Globalization.NumberFormatInfo.InvariantInfo, out dummy);
			if (!ret || double.IsInfinity(dummy) || double.IsNaN(dummy))
			{
				return false;
			}
			return true;
		}
	}
	
	#endregion
}
