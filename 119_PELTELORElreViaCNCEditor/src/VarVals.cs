/*
 * Shows a dialog for editing offline variable values. The constructor fills a two-column list from
 * the stored values and the names of the used variables. On OK, the stored list is rebuilt from
 * the value column. The link reads live values for the rows of used variables while the
 * application is logged in, using the watch helpers. The small item classes give display text and
 * tooltips from function block metadata, configuration data or column descriptors.
 */
namespace PELTELOR.ElreVia.CNCEditor
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Online;
    using PELTELOR.ElreVia.Core.OnlineHelp;
    using PELTELOR.ElreVia.Controls;
    using PELTELOR.ElreVia.CNCEditor;
    using PELTELOR.ElreVia.CNCFBInstance;
    using PELTELOR.ElreVia.DeviceObject;
    using PELTELOR.ElreVia.Refactoring;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Shown in lists by its metadata name, with the metadata description as its tooltip.
    /// </summary>
    internal class FBItem : IToolTipProvider
    {
        private IFBMetaData m_md;

        public FBItem(IFBMetaData md)
        {
            m_md = md;
        }

        public IFBMetaData GetMetaData()
        {
            return m_md;
        }

        public override string ToString()
        {
            return m_md.GetName();
        }

        public virtual string GetToolTip()
        {
            return m_md.GetDescription();
        }
    }

    /// <summary>
    /// Shows the instance configuration's name instead of the metadata name, and the
    /// configuration's ToString as its tooltip.
    /// </summary>
    internal class FBInstanceItem
        : FBItem
    {
        private IFBConfigData m_cfg;

        public FBInstanceItem(IFBMetaData md, IFBConfigData values)
            : base(md)
        {
            m_cfg = values;
        }

        public IFBConfigData GetConfig()
        {
            return m_cfg;
        }

        public void SetValues(IFBConfigData cfg)
        {
            // The new configuration must have the same name, so the text shown by ToString does
            // not change when values are replaced.
            Trace.Assert(cfg.GetName() == m_cfg.GetName());
            m_cfg = cfg;
        }

        public override string ToString()
        {
            return m_cfg.GetName();
        }

        public override string GetToolTip()
        {
            return m_cfg.ToString();
        }
    }

    /// <summary>
    /// Pairs a column descriptor with its position and shows the descriptor's Name.
    /// </summary>
    internal class TableColItem
    {
        private IColDesc m_cd;
        private int m_idx;

        public TableColItem(IColDesc cd, int idx)
        {
            m_cd = cd;
            m_idx = idx;
        }

        public IColDesc Desc
        {
            get
            {
                return m_cd;
            }
        }

        public int Index
        {
            get
            {
                return m_idx;
            }
        }

        public override string ToString()
        {
            return m_cd.Name;
        }
    }

    [AssociatedOnlineHelpTopicAttribute("core.CNCEditor.CNC.chm::/cnc_offline_vars.htm")]
    [AssociatedOnlineHelpTopicAttribute("core_SoftMotion.chm::/cnc_offline_vars.htm")]
    public class VarVals
        : Form
    {
        /// <summary>
        /// Holds the constructor's values until OK is pressed, then only what was parsed from the
        /// list.
        /// </summary>
        private List<OfflineVarVal> m_vals;
        /// <summary>
        /// One italic font is created per read-only row; they are collected here so Dispose can
        /// free them.
        /// </summary>
        private List<Font> m_fonts;
        /// <summary>
        /// Guid.Empty makes IsAppLoggedIn false, which keeps the online link disabled.
        /// </summary>
        private Guid m_gdApp;
        private IContainer components;
        private Button m_btOK;
        private Button m_btCancel;
        private ListViewC m_lv;
        private ColumnHeader var;
        private ColumnHeader val;
        private LinkLabel m_llSetToOnlineValues;

        public VarVals(IEnumerable<OfflineVarVal> vals, IList<GVarRef> usedVars, Guid gdApp)
        {
            if (vals == null || usedVars == null)
            {
                throw new ArgumentException("VarVals");
            }

            InitializeComponent();

            m_vals = new List<OfflineVarVal>(vals);
            m_fonts = new List<Font>();
            m_gdApp = gdApp;


            // The second set starts as a copy and loses every name that has a stored value, so it
            // ends with the used variables that have none. Example: used {a,b} and stored {a,c}
            // give a editable, c read-only and b added with the not-set text.
            Core.Set<string> usedVarsSet = new Core.Set<string>(
                Utilities.Fun.Map(vr => vr.stVarname, usedVars)
                );
            Core.Set<string> setVarsNotInUsed = new Core.Set<string>(usedVarsSet);

            m_lv.BeginUpdate();
            foreach (OfflineVarVal var in m_vals)
            {
                // Invariant formatting matches the invariant Double.Parse in the OK handler, so
                // values round-trip regardless of UI culture.
                string stVal = var.Value.ToString(NumberFormatInfo.InvariantInfo);
                AddItem(var.Name, stVal, !usedVarsSet.Contains(var.Name));
                setVarsNotInUsed.Remove(var.Name);
            }

            foreach (string varName in setVarsNotInUsed)
            {
                AddItem(varName, Strings.VarNotSet, false);
            }
            m_lv.EndUpdate();

            // Checked once at construction: the link stays enabled only if some variables are used
            // and the application was logged in at that moment.
            m_llSetToOnlineValues.Enabled = (usedVars.Count != 0) && OH.IsAppLoggedIn(m_gdApp);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (Font f in m_fonts)
                {
                    f.Dispose();
                }
                m_fonts.Clear();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void AddItem(string stVarName, string stVal, bool bReadOnly)
        {
            ListViewItem lvi = new ListViewItem(new string[] { stVarName, stVal });
            // The row's own Tag stays null unless the row is read-only; the online read uses that
            // null to pick which rows to fill.
            lvi.SubItems[1].Tag = true;
            if (bReadOnly)
            {
                lvi.Tag = true;
                lvi.ForeColor = Color.Gray;
                // A new Font object per row, tracked in m_fonts for disposal.
                lvi.Font = new Font(lvi.Font, FontStyle.Italic);
                m_fonts.Add(lvi.Font);
            }
            m_lv.Items.Add(lvi);
        }

        public IList<OfflineVarVal> Values
        {
            get
            {
                // Before OK this reflects the constructor input; after OK, the parsed rows.
                return m_vals.AsReadOnly();
            }
        }

        private void m_btOK_Click(object sender, EventArgs e)
        {
            // Rows still showing the not-set text are skipped. Any other non-numeric text makes
            // Double.Parse throw here, since nothing catches it.
            m_vals.Clear();
            m_lv.CloseEdit();
            foreach (ListViewItem lvi in m_lv.Items)
            {
                string stVal = lvi.SubItems[1].Text;
                if (stVal != Strings.VarNotSet)
                {
                    double d = Double.Parse(stVal, NumberStyles.Float, NumberFormatInfo.InvariantInfo);
                    m_vals.Add(new OfflineVarVal(lvi.SubItems[0].Text, d));
                }
            }
        }

        private void m_llSetToOnlineValues_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The usings are disposed in reverse order: the watched references are released first,
            // then the progress ends, the cursor is restored, and the form is enabled again.
            using (new ControlDisabler(this))
            using (new ControlCursorChanger(this, Cursors.WaitCursor))
            using (LengthyOperation lop = new LengthyOperation())
            using (ExpWatcher watcher = new ExpWatcher(m_gdApp))
            {
                IProgressCallback cb = lop.ProgressCallback;
                cb.NextTask(Strings.ProgressCBReadingValues, 1, "");
                try
                {
                    cb.TaskProgress(Strings.ProgressTaskCreatingRefs);

                    foreach (ListViewItem lvi in m_lv.Items)
                    {
                        // Only rows with a null Tag are watched, meaning variables in the used
                        // list.
                        if (lvi.Tag == null)
                        {
                            watcher.Add(lvi.SubItems[0].Text);
                        }
                    }

                    bool bAll = false;
                    // Polls up to 25 times at 200 ms, about 5 seconds at most, and stops early
                    // once every value has arrived. AllReceived can also throw, which the catch
                    // below reports.
                    for (int i = 25; !bAll && i > 0; i--)
                    {
                        Thread.Sleep(200);
                        cb.TaskProgress(Strings.ProgressTaskWaiting);
                        bAll = watcher.AllReceived();
                    }
                    if (!bAll)
                    {
                        // On timeout no row is changed, because the update loop below is never
                        // reached.
                        throw new Exception(Strings.ErrorNotAllValuesReceived);
                    }

                    foreach (ListViewItem lvi in m_lv.Items)
                    {
                        if (lvi.Tag == null)
                        {
                            double d = watcher.GetValue(lvi.SubItems[0].Text);
                            lvi.SubItems[1].Text = d.ToString(NumberFormatInfo.InvariantInfo);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // If a conversion fails partway through the update loop, the rows already
                    // written keep their new text.
                    string stOp = string.Format(Strings.ErrorReadingOnlineValues_1, ex.Message);
                    APEnvironment.Engine.MessageService.Error(stOp);
                }
                cb.NextTask("", -1, "");
            }
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VarVals));
            m_btOK = new Button();
            m_btCancel = new Button();
            m_lv = new ListViewC();
            var = new ColumnHeader();
            val = new ColumnHeader();
            m_llSetToOnlineValues = new LinkLabel();
            SuspendLayout();
            // 
            // m_btOK
            // 
            resources.ApplyResources(m_btOK, "m_btOK");
            m_btOK.DialogResult = DialogResult.OK;
            m_btOK.Name = "m_btOK";
            m_btOK.UseVisualStyleBackColor = true;
            m_btOK.Click += new EventHandler(m_btOK_Click);
            // 
            // m_btCancel
            // 
            resources.ApplyResources(m_btCancel, "m_btCancel");
            m_btCancel.DialogResult = DialogResult.Cancel;
            m_btCancel.Name = "m_btCancel";
            m_btCancel.UseVisualStyleBackColor = true;
            // 
            // m_lv
            // 
            resources.ApplyResources(m_lv, "m_lv");
            m_lv.Columns.AddRange(new ColumnHeader[] { var, val });
            m_lv.FullRowSelect = true;
            m_lv.GridLines = true;
            m_lv.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            m_lv.MultiSelect = false;
            m_lv.Name = "m_lv";
            m_lv.ShowGroups = false;
            m_lv.Sorting = SortOrder.Ascending;
            m_lv.UseCompatibleStateImageBehavior = false;
            m_lv.View = View.Details;
            // 
            // var
            // 
            resources.ApplyResources(var, "var");
            // 
            // val
            // 
            resources.ApplyResources(val, "val");
            // 
            // m_llSetToOnlineValues
            // 
            resources.ApplyResources(m_llSetToOnlineValues, "m_llSetToOnlineValues");
            m_llSetToOnlineValues.Name = "m_llSetToOnlineValues";
            m_llSetToOnlineValues.TabStop = true;
            m_llSetToOnlineValues.LinkClicked += new LinkLabelLinkClickedEventHandler(m_llSetToOnlineValues_LinkClicked);
            // 
            // VarVals
            // 
            AcceptButton = m_btOK;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = m_btCancel;
            Controls.Add(m_llSetToOnlineValues);
            Controls.Add(m_lv);
            Controls.Add(m_btCancel);
            Controls.Add(m_btOK);
            Name = "VarVals";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
