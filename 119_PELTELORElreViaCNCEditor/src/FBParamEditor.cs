/*
 * Builds a dialog that lists the parameter assignments of a function-block configuration in a
 * three-column table of name, editing control and description, and returns an edited copy. The
 * constructor walks the configuration's parameters and looks each one up in the metadata to build
 * its description. AddParam then picks a control by the value's runtime type and stores an updater
 * delegate under the parameter name. GetChangedValues clones the configuration and passes each
 * parameter's value through its updater, which reads that control's current state. Fonts created
 * for the labels are collected so Dispose can release them.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.CNCFBInstance;
using PELTELOR.ElreVia.CNCEditor;
using PELTELOR.ElreVia.Controls;

namespace PELTELOR.ElreVia.CNCEditor
{
	[AssociatedOnlineHelpTopicAttribute("core.CNCEditor.Settings.chm::/cnc_fbparams.htm")]
	[AssociatedOnlineHelpTopicAttribute("core_SoftMotion.chm::/cnc_fbparams.htm")]
	public class FBParamEditor : Form
	{
		public FBParamEditor(IFBMetaData md, IFBConfigData cfg) {
			m_cfg = cfg;
			m_updaters = new Dictionary<string, UpdateParamValue>();
			m_fonts = new List<System.Drawing.Font>();
			InitializeComponent();
			
			this.Text = String.Format(Strings.PE_Title, cfg.GetName());

			IEnumerable<IFBParam> allParams ;
			// Null metadata is accepted; every parameter then finds no match and gets the
			// unknown-parameter description.
			if (md != null) {
				allParams = md.GetParameters();
			} else {
				allParams = new List<IFBParam>();
			}
			IEnumerable<IFBParamAss> actualParams = cfg.GetParams();

			// Create nice controls with descriptions
			int row = 0;
			foreach (IFBParamAss p in actualParams) {
				IFBParam md_p = LookUp(allParams, p.Name);
				string desc = null;
				if (md_p != null) {
					desc = md_p.GetDescription();
					// For enum types, each entry with a non-empty description is appended on its
					// own indented line as "Name:<tab>Desc".
					if (md_p.GetParamType() is IParamTypeEnum) {
						IParamTypeEnum pt_enum = (IParamTypeEnum) md_p.GetParamType();
						foreach (IEnumEntry entry in pt_enum.GetValues()) {
							if (entry.Desc != "") {
								desc += "\r\n"
									  + "  " + entry.Name + ":\t" + entry.Desc;
							}
						}
					}
				} else {
					desc = Strings.PE_UnknownParam;
				}
				// The row index places the controls in the table and also goes into the control
				// names, which keeps them distinct across rows.
				AddParam(p.Name, desc, p.Val, row);
				row++;
			}
		}
		/// <summary>
		/// The fonts come from PopulateRow, which creates a new Font for every label, so the form
		/// disposes them here.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				foreach (System.Drawing.Font f in m_fonts) {
					f.Dispose();
				}
				m_fonts.Clear();
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		protected override void OnResize(EventArgs e) {
			base.OnResize(e);
			// The table spans the full width and ends 8 pixels above the OK button.
			m_table.Bounds = new Rectangle(0, 0, Width, m_okButton.Top-8);
		}
		/// <summary>
		/// Estimates display lines for a description by splitting at '\n' and counting each segment
		/// as about its length over 40. For example, "abc\n" followed by 45 characters gives
		/// (3+40)/40 = 1 for the first segment and (49-1-4+40)/40 = 2 for the last, so 3 lines. A
		/// trailing '\n' adds no line for the empty tail.
		/// </summary>
		private int NumLines(string st) {
			// This is more or less, what would on result, if DrawString
			// were implemented
			if (string.IsNullOrEmpty(st)) return 1;
			int res = 0; int lb = 0;
			const int width = 40;
			for (int i=0; i != st.Length; ++i) {
				if (st[i] == '\n') {
					res += (i-lb+width)/width;
					lb = i+1;
				}
			}
			if (st[st.Length-1] != '\n') {
				res += (st.Length-1-lb+width)/width;
			}

			return res;
		}
		private void PopulateRow(string name, string desc, Control c, int row, bool bIsUnknown)
		{
			Label l = new Label();
			l.Text = name;
			// The label, the value control and the description box get the suffixes "", "__" and
			// "_" after name+row, so the names within a row are distinct.
			l.Name = name+row;
			l.Size = new Size(100, 20);
			l.Dock = DockStyle.Fill;
			// Unknown parameters get an italic gray label, and known ones get a bold label.
			if (bIsUnknown) { // no type found?
				l.Font = new Font(l.Font, FontStyle.Italic);
				l.ForeColor = Color.Gray;
			} else {
				l.Font = new Font(l.Font, FontStyle.Bold);
			}
			// The new font is recorded so Dispose can free it.
			m_fonts.Add(l.Font);
			TextBox tb = new TextBox();
			tb.Text = desc;
			tb.Name = name+row+"_";
			tb.Multiline = true;
			tb.WordWrap = true;
			tb.ReadOnly = true;
			// Each estimated line is given 20 pixels of height.
			tb.Size = new Size(250, 20 * NumLines(desc));
			tb.Dock = DockStyle.Fill;
			tb.BackColor = Color.White;
			tb.TabStop = false;
			m_table.Controls.Add(l); m_table.SetRow(l, row); m_table.SetColumn(l, 0);
			m_table.Controls.Add(c); m_table.SetRow(c, row); m_table.SetColumn(c, 1);
			m_table.Controls.Add(tb); m_table.SetRow(tb, row); m_table.SetColumn(tb, 2);
		}
		/// <summary>
		/// Casting a double outside the decimal range to decimal throws OverflowException, so such
		/// values are clamped to Decimal.MinValue or Decimal.MaxValue.
		/// </summary>
		private static decimal CastS(double d) { // for saturation semantics
			if (d > (double)Decimal.MaxValue) return Decimal.MaxValue;
			if (d < (double)Decimal.MinValue) return Decimal.MinValue;
			return (decimal)(double) d;
		}

		/// <summary>
		/// An updater receives a parameter's current value and returns it updated from the control
		/// that it captured when it was created.
		/// </summary>
		private delegate IParamValue UpdateParamValue(IParamValue v);
		private Control CreateControlLReal(IParamValueLReal val, string name,
				out UpdateParamValue updater)
		{
			NumericUpDown n = new NumericUpDown();
			n.Name = name;
			n.Size = new Size(150, 20);
			n.DecimalPlaces = 3;
			n.Increment = (decimal)0.1;
			IParamTypeLReal t = (IParamTypeLReal) val.GetParamType();
			n.Minimum = CastS(t.GetMin());
			n.Maximum = CastS(t.GetMax());
			// NumericUpDown.Value throws if it is set outside Minimum..Maximum, so the stored
			// value is clamped into that range first.
			n.Value = Math.Min(n.Maximum, Math.Max(n.Minimum, CastS(val.GetValue())));
			updater = delegate(IParamValue v_) {
				Trace.Assert(v_ is IParamValueLReal);
				IParamValueLReal v = (IParamValueLReal) v_;
				IParamTypeLReal vt = (IParamTypeLReal) v.GetParamType();
				// The control value is clamped again to the double limits of the value passed in,
				// because the saturated decimal bounds can differ from them.
				double d = Math.Min(vt.GetMax(), Math.Max(vt.GetMin(), (double)n.Value));
				return v.Update(d);
			};
			return n;
		}

		private Control CreateControlInteger(IParamValueInteger val, string name,
				out UpdateParamValue updater)
		{
			NumericUpDown n = new NumericUpDown();
			n.Name = name;
			n.Size = new Size(150, 20);
			n.DecimalPlaces = 0;
			n.Increment = (decimal)1;
			IParamTypeInteger t = (IParamTypeInteger) val.GetParamType();
			n.Minimum = CastS(t.GetMin());
			n.Maximum = CastS(t.GetMax());
			n.Value = Math.Min(n.Maximum, Math.Max(n.Minimum, CastS(val.GetValue())));
			updater = delegate(IParamValue v_) {
				Trace.Assert(v_ is IParamValueInteger);
				IParamValueInteger v = (IParamValueInteger) v_;
				IParamTypeInteger vt = (IParamTypeInteger) v.GetParamType();
				double d = Math.Min(vt.GetMax(), Math.Max(vt.GetMin(), (double)n.Value));
				// The clamped double is truncated to long for the integer update.
				return v.Update((long) d);
			};
			return n;
		}

		private Control CreateControlEnum(IParamValueEnum v, string name,
				out UpdateParamValue updater)
		{
			ComboBox c = new ComboBox();
			c.Name = name;
			c.DropDownStyle = ComboBoxStyle.DropDownList;
			IParamTypeEnum t = (IParamTypeEnum) v.GetParamType();
			IEnumerable<IEnumEntry> values = t.GetValues();
			c.BeginUpdate();
			foreach (IEnumEntry ve in values) {
				c.Items.Add(ve.Name);
				// If several entries share the value, the last one is selected, and if none
				// matches, nothing is selected.
				if (v.GetValue() == ve.Value) c.SelectedIndex = c.Items.Count-1;
			}
			c.EndUpdate();
			updater = delegate(IParamValue v_) {
				Trace.Assert(v_ is IParamValueEnum);
				IParamValueEnum pv = (IParamValueEnum) v_;
				IParamTypeEnum pt = (IParamTypeEnum) v_.GetParamType();
				short val = pv.GetValue();
				// With no selection, the updater keeps the old value.
				if (c.SelectedItem != null) {
                    // Looks up the entry by its display name, so with duplicate names the first
                    // entry wins.
                    IEnumEntry ve = LookUp(pt.GetValues(), (string) c.SelectedItem);
				    if (ve != null) val = ve.Value;
                }
				return pv.Update(val);
			};
			return c;
		}

		private Control CreateControlBitSet(IParamValueBitSet v, string name,
				out UpdateParamValue updater)
		{
			CheckedListBox cb = new CheckedListBox();
			cb.Name = name;
			cb.CheckOnClick = true;
			IParamTypeBitSet t = (IParamTypeBitSet) v.GetParamType();
			cb.BeginUpdate();
			// The bit index advances for every name, including empty ones, which are not listed.
			// For example, names ["A","","C"] list "A (bit 0)" and "C (bit 2)".
			int bit = 0;
			foreach (string be in t.GetNames()) {
				if (be != "") {
					cb.Items.Add(be + " (bit "+bit+")");
					cb.SetItemChecked(cb.Items.Count-1, (v.GetValue() & (1<<bit)) != 0);
				}
				bit++;
			}
			cb.EndUpdate();
			updater = delegate(IParamValue v_) {
				Trace.Assert(v_ is IParamValueBitSet);
				IParamValueBitSet pv = (IParamValueBitSet) v_;
				IParamTypeBitSet pt = (IParamTypeBitSet) v_.GetParamType();
				int val = pv.GetValue();
				bit = 0;
				int item = 0;
				// The updater repeats the same walk, with the item index advancing only on
				// non-empty names, so list index 1 maps back to bit 2 in that example. Bits with
				// empty names keep their old state.
				foreach (string be in pt.GetNames()) {
					if (be != "") {
						if (cb.GetItemChecked(item)) {
							val |= (1<<bit);
						} else {
							val &= ~(1<<bit);
						}
						item += 1;
					}
					bit += 1;
				}
				return pv.Update(val);
			};
			return cb;
		}

		private Control CreateControlUnknown(IParamValueUnknown val, string name,
				out UpdateParamValue updater)
		{
			Label l = new Label();
			l.Text = val.GetValue();
			l.Size = new Size(100, 20);
			l.Dock = DockStyle.Fill;
			// Unknown values are shown read-only, and their updater returns the value unchanged.
			updater = delegate(IParamValue v_) { return v_; };
			return l;
		}

		private void AddParam(string name, string desc, IParamValue val, int row)
		{
			Control c = null;
			UpdateParamValue u = null;
			string cname = name+row+"__";
			bool bIsUnknown = false;
			if (val is IParamValueLReal) {
				c = CreateControlLReal((IParamValueLReal) val, cname, out u);
			} else if (val is IParamValueInteger) {
				c = CreateControlInteger((IParamValueInteger) val, cname, out u);
			} else if (val is IParamValueEnum) {
				c = CreateControlEnum((IParamValueEnum) val, cname, out u);
			} else if (val is IParamValueBitSet) {
				c = CreateControlBitSet((IParamValueBitSet) val, cname, out u);
			} else if (val is IParamValueUnknown) {
				c = CreateControlUnknown((IParamValueUnknown) val, cname, out u);
				bIsUnknown = true;
			}
			// Fallback for any value type not matched above: it shows ToString() read-only and
			// returns the value unchanged.
			if (c == null) {
				Label l = new Label();
				l.Name = name+row+"__";
				l.Size = new Size(100, 20);
				l.Text = val.ToString();
				u = delegate(IParamValue v) { return v; };
				c = l;
				bIsUnknown = true;
			}
			PopulateRow(name, desc, c, row, bIsUnknown);
			// Dictionary.Add throws ArgumentException if two parameters share a name.
			m_updaters.Add(name, u);
		}

		private static IEnumEntry LookUp(IEnumerable<IEnumEntry> vs, string name) {
			foreach (IEnumEntry v in vs) {
				if (v.Name == name) return v;
			}
			return null;
		}

		private static IFBParam LookUp(IEnumerable<IFBParam> ps, string name) {
			foreach (IFBParam p in ps) {
				if (p.GetName() == name) return p;
			}
			return null;
		}

		private void OKButton_OnClick(Object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Reads the controls' current state, so it reflects the user's edits only when called
		/// after the dialog has been shown.
		/// </summary>
		public IFBConfigData GetChangedValues() {
			IFBConfigData res = m_cfg.Clone();
			foreach (IFBParamAss p in res.GetParams()) {
				// Every cloned parameter must have an updater, which holds when the clone has the
				// same parameter names as the configuration the dialog was built from.
				Trace.Assert(m_updaters.ContainsKey(p.Name));
				p.Val = m_updaters[p.Name](p.Val);
			}
			return res;
		}
		private IFBConfigData m_cfg;
		/// <summary>
		/// Maps each parameter name to the updater created for its control in AddParam.
		/// </summary>
		private Dictionary<string, UpdateParamValue> m_updaters;
		private System.Collections.Generic.List <System.Drawing.Font> m_fonts;

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components;

	
		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FBParamEditor));
			this.m_okButton = new System.Windows.Forms.Button();
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_table = new System.Windows.Forms.TableLayoutPanel();
			this.SuspendLayout();
			// 
			// m_okButton
			// 
			resources.ApplyResources(this.m_okButton, "m_okButton");
			this.m_okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_okButton.Name = "m_okButton";
			this.m_okButton.UseVisualStyleBackColor = true;
			this.m_okButton.Click += new System.EventHandler(this.OKButton_OnClick);
			// 
			// m_cancelButton
			// 
			resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.UseVisualStyleBackColor = true;
			// 
			// m_table
			// 
			resources.ApplyResources(this.m_table, "m_table");
			this.m_table.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.m_table.Name = "m_table";
			// 
			// FBParamEditor
			// 
			this.AcceptButton = this.m_okButton;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_cancelButton;
			this.Controls.Add(this.m_table);
			this.Controls.Add(this.m_cancelButton);
			this.Controls.Add(this.m_okButton);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FBParamEditor";
			this.ResumeLayout(false);
		}
		#endregion
		private TableLayoutPanel m_table;
		private Button m_okButton;
		private Button m_cancelButton;
	}
}
