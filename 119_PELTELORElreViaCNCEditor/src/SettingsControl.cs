/*
 * Edits CNC settings through a tabbed user control. The settings cover an ordered chain of path
 * preprocessor function blocks, the interpolation cycle time, the velocity mode, the maximum jerk,
 * and the order and visibility of table columns. Reload copies an editor's settings into the lists
 * and inputs, and Save writes the current control state into a given ICNCSettings object. Every
 * user edit goes through MarkAsModified, which calls the editor's GetSettingsToModify unless a
 * reload is running. The last entry of the active chain stays fixed: adding inserts before it, and
 * removing or moving never touches that slot.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.CNCFBInstance;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.OnlineHelp;
using System.Collections;

namespace PELTELOR.ElreVia.CNCEditor
{
    [AssociatedOnlineHelpTopic("core_SoftMotion.chm::/core_cnceditor_settings_home.htm")]
    [AssociatedOnlineHelpTopic("core.CNCEditor.Settings.chm::/core_cnceditor_settings_home.htm")]
    public partial class SettingsControl : UserControl
    {
        /// <summary>
        /// Editor passed to the latest Reload; MarkAsModified calls GetSettingsToModify on it.
        /// </summary>
        private ICNCSettingsEditor m_editor;
        /// <summary>
        /// Factory taken from the settings in Reload; it supplies block metadata by name and
        /// default values for new instances.
        /// </summary>
        private IFBFactory m_fac;
        /// <summary>
        /// True while Reload fills controls, so the ValueChanged, SelectedIndexChanged and
        /// ItemCheck events raised by that filling do not count as user edits.
        /// </summary>
        private bool m_bDuringReload;
        /// <summary>
        /// Guards OnSizeChanged against re-entry while it repositions child controls.
        /// </summary>
        private bool m_bInOnSizeChanged; 

        public SettingsControl()
        {
            InitializeComponent();
            this.DoubleBuffered = true;
            m_editor = null;
            m_fac = null;
            m_bDuringReload = false;
            m_bInOnSizeChanged = false;

            // Space in the available list adds the selected block, and Shift+Up or Shift+Down in
            // the active list reorders it.
            AvailableFBs.KeyDown += new KeyEventHandler(AvailableFBs_onKeyDown);
            ActiveFBIs.KeyDown += new KeyEventHandler(ActiveFBIs_onKeyDown);
        }

        /// <summary>
        /// Lays out the first tab by hand from the control size. At the 613x327 minimum size,
        /// middle is (613-110)/2 = 251 and height is 327-115 = 212. The available list then spans x
        /// 10..261 and the active list starts at 10+251+40 = 301.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (m_bInOnSizeChanged)
                return;
            m_bInOnSizeChanged = true;
            //Width divided into: margin + list + space + list + space + margin
            int middle = (Width - 40 - 10 - 60) / 2;
            // 45 px are left above the lists and 70 px below them for the Parameters button row.
            int height = Height - 45 - 70;
            AvailableFBs.Bounds = new Rectangle(10, 45, middle, height);
            ActiveFBIs.Bounds = new Rectangle(10 + middle + 40, 45, middle, height);
            Parameters.Bounds = new Rectangle(ActiveFBIs.Left, ActiveFBIs.Bottom + 8, ActiveFBIs.Width, Parameters.Height);
            // Centres AddFB on x = Right+20, the middle of the 40 px gap between the two lists.
            AddFB.Location = new Point(AvailableFBs.Right + 20 - AddFB.Width / 2, AvailableFBs.Location.Y);

            UpdX(LabelActive, ActiveFBIs.Location.X);
            // The remove and move buttons sit in a column 8 px right of the active list.
            int AorMButtonsX = ActiveFBIs.Bounds.Right + 8;
            UpdX(RemoveFB, AorMButtonsX);
            UpdX(MoveUp, AorMButtonsX);
            UpdX(MoveDown, AorMButtonsX);
            m_bInOnSizeChanged = false;
        }

        /// <summary>
        /// Reruns the layout on a tab switch; calling OnSizeChanged also raises SizeChanged for any
        /// subscribers.
        /// </summary>
        private void CNCTabs_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Update settings tab size
            OnSizeChanged(e);
        }

        /// <summary>
        /// Keeps Y and replaces only X; the overload below moves a control horizontally with it.
        /// </summary>
        private Point UpdX(Point p, int newX)
        {
            return new Point(newX, p.Y);
        }

        private void UpdX(Control c, int newX)
        {
            c.Location = UpdX(c.Location, newX);
        }

        public void Reload(ICNCSettingsEditor editor)
        {
            m_bDuringReload = true;
            m_editor = editor;
            // Controls are filled from GetSettingsToRead; GetSettingsToModify is reached only
            // through MarkAsModified.
            ICNCSettings s = editor.GetSettingsToRead();
            m_fac = s.Access.Factory;
            IEnumerable<IFBMetaData> allFBs = m_fac.GetRegisteredFBs();
            AvailableFBs.BeginUpdate();
            AvailableFBs.Items.Clear();
            foreach (IFBMetaData fb in allFBs)
            {
                // SMC_CheckVelocities is never offered for adding, though it still shows in the
                // active list if the stored chain contains it.
                if (fb.GetName() == ("SMC_CheckVelocities"))
                    continue;
                AvailableFBs.Items.Add(new FBItem(fb));
            }
            AvailableFBs.EndUpdate();

            IEnumerable<IFBConfigData> activeFBIs = s.PathPreprocessors;
            ActiveFBIs.BeginUpdate();
            ActiveFBIs.Items.Clear();
            // A null chain raises a warning and disables the whole control, leaving the active
            // list empty; the other fields below are still loaded.
            if (activeFBIs == null)
            {
                IMessageService mgr = APEnvironment.Engine.MessageService;
                mgr.Warning(Strings.CNCED_UnsuppFormatVerMessage);
                this.Enabled = false;
            }
            else foreach (IFBConfigData fbi in activeFBIs)
                {
                    // Each stored config is paired with the factory metadata found under the
                    // config's name.
                    IFBMetaData fb = m_fac.GetMetaData(fbi.GetName());
                    FBInstanceItem i = new FBInstanceItem(fb, fbi);
                    ActiveFBIs.Items.Add(i);
                }
            ActiveFBIs.EndUpdate();

            // NumericUpDown throws ArgumentOutOfRangeException for values outside
            // Minimum..Maximum, which is 1..1000000000 here and 0..1000000000 for jerk.
            m_nuCycleTime.Value = s.IPOTimeMikros;
            // Must stay the inverse of the switch in Save and match the order of the designer's
            // combo items. Any mode not listed, UnitVecRef included, shows as index 0.
            switch (s.IPOVelMode)
            {
                case IpoVelocityMode.TotalBef:
                    m_cbVelMode.SelectedIndex = 1; //mm/min will be shown as total velocity!
                    break;
                case IpoVelocityMode.Total:
                    m_cbVelMode.SelectedIndex = 2;
                    break;
                case IpoVelocityMode.UnitVector:
                    m_cbVelMode.SelectedIndex = 3;
                    break;
                case IpoVelocityMode.Feedback:
                    m_cbVelMode.SelectedIndex = 4;
                    break;
                default:
                    m_cbVelMode.SelectedIndex = 0; 
                    break;
            }
            m_nuJerkMax.Value = (decimal)s.IPOJerkMax;
            ColumnConfig colsconfig = new ColumnConfig(s.TableColumns); 
            m_clbcols.BeginUpdate();
            m_clbcols.Items.Clear();
            // Each entry is a 1-based description index whose sign encodes visibility, and list
            // order is display order. For example, 4 shows description 3, and -3 hides description
            // 2 unless that column is always visible.
            foreach (int actindex in s.TableColumns)
            {
                int descrindex = Math.Abs(actindex) - 1;
                IColDesc d = colsconfig.GetDescription(descrindex);
                m_clbcols.Items.Add(new TableColItem(d, descrindex));
                bool visible = actindex > 0 || d.IsAlwaysVisible();
                // SetItemChecked raises ItemCheck, which forces always-visible columns to Checked;
                // m_bDuringReload keeps this from marking the settings modified.
                m_clbcols.SetItemChecked(m_clbcols.Items.Count - 1, visible);
            }
            m_clbcols.EndUpdate();

            m_bDuringReload = false;
        }

        public void Save(ICNCSettings settings)
        {
            // The preprocessor chain is written only when the target settings support its format;
            // the other fields are written regardless.
            if (settings.IsPreProcsFormatSupported())
            {
                List<IFBConfigData> activeFBIConfigs = new List<IFBConfigData>();
                foreach (FBInstanceItem i in ActiveFBIs.Items)
                {
                    activeFBIConfigs.Add(i.GetConfig());
                }
                Trace.Assert(activeFBIConfigs.Count > 0);
                settings.PathPreprocessors = activeFBIConfigs;
            }
            settings.IPOTimeMikros = (long)m_nuCycleTime.Value;
            // Index 0, and any other index including -1 for no selection, saves UnitVecRef. Reload
            // therefore turns any mode it does not list into UnitVecRef after a save.
            switch (m_cbVelMode.SelectedIndex)
            {
                case 0:
                default:
                    settings.IPOVelMode = IpoVelocityMode.UnitVecRef;
                    break;
                case 1:
                    settings.IPOVelMode = IpoVelocityMode.TotalBef; //mm/min will be shown as total velocity!
                    break;
                case 2:
                    settings.IPOVelMode = IpoVelocityMode.Total;
                    break;
                case 3:
                    settings.IPOVelMode = IpoVelocityMode.UnitVector;
                    break;
                case 4:
                    settings.IPOVelMode = IpoVelocityMode.Feedback;
                    break;
            }
            settings.IPOJerkMax = (double)m_nuJerkMax.Value;
            List<int> cols = new List<int>();
            int i_item = 0;
            // Inverse of Reload's encoding: an item with Index 2 is saved as 3 when checked and as
            // -3 when unchecked. The +1 keeps index 0 from losing its sign.
            foreach (TableColItem itemDescr in m_clbcols.Items)
            {
                int signum = m_clbcols.GetItemChecked(i_item) ? 1 : -1;
                cols.Add((itemDescr.Index + 1) * signum);
                i_item++;
            }
            settings.TableColumns = cols;
        }

        /// <summary>
        /// Deletion is offered only on the first tab and only when the selected block is removable.
        /// </summary>
        public bool CanDelete()
        {
            return RemoveFB.Enabled && CNCTabs.SelectedIndex == 0;
        }

        /// <summary>
        /// Relies on RemoveSelectedFBI's own checks, so a call with no removable selection does
        /// nothing.
        /// </summary>
        public void DeleteSelected()
        {
            RemoveSelectedFBI();
        }

        private void AvailableFBs_onKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Space)
            {
                InstantiateSelectedFB();
                e.Handled = true;
            }
            // Forwards the child list's key to this control, raising its own KeyDown event.
            base.OnKeyDown(e);
        }

        private void ActiveFBIs_onKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // ModifierKeys reads the current keyboard state rather than the event's modifiers.
            if ((ModifierKeys & Keys.Shift) != 0)
            {
                if (e.KeyCode == Keys.Up)
                {
                    MoveUpSelectedFBI();
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.Down)
                {
                    MoveDownSelectedFBI();
                    e.Handled = true;
                }
            }
            base.OnKeyDown(e);
        }

        private void AvailableFBs_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            FBItem item = (FBItem)AvailableFBs.SelectedItem;
            AddFB.Enabled = item != null;
        }

        private void InstantiateSelectedFB()
        {
            FBItem item = (FBItem)AvailableFBs.SelectedItem;
            if (item != null)
            {
                // Insertion goes before the last entry, so the active list must already hold at
                // least that entry.
                Trace.Assert(ActiveFBIs.Items.Count > 0);
                IFBFactory fac = m_fac;
                IFBMetaData fb = item.GetMetaData();
                ActiveFBIs.BeginUpdate();
                // With 3 active items, insertPos is 2, so the new block lands at index 2 and the
                // former last item moves to 3. Its parameters start from the factory defaults.
                int insertPos = ActiveFBIs.Items.Count - 1; //Insert before output FB
                ActiveFBIs.Items.Insert(insertPos, new FBInstanceItem(fb, fac.GetDefVals(fb)));
                ActiveFBIs.EndUpdate();
                MarkAsModified();
            }
        }

        private void AddFB_OnClick(object sender, EventArgs e)
        {
            InstantiateSelectedFB();
        }

        private void AvailableFBs_OnDoubleClick(object sender, EventArgs e)
        {
            InstantiateSelectedFB();
        }

        /// <summary>
        /// True when the config yields at least one parameter; only the first element is fetched.
        /// </summary>
        private static bool HasParams(FBInstanceItem fbi)
        {
            var ps = fbi.GetConfig().GetParams();
            return ps.GetEnumerator().MoveNext();
        }


        private void ActiveFBIs_OnSelectedItemChanged(object sender, EventArgs e)
        {
            int index = ActiveFBIs.SelectedIndex;
            FBInstanceItem fbi = (FBInstanceItem)ActiveFBIs.SelectedItem;
            // HasParams runs only when something is selected, because && stops at index -1. With 4
            // items, index 0 enables Remove and MoveDown but not MoveUp. Index 2 enables Remove
            // and MoveUp, while MoveDown is off because 2+2 is not below 4. Index 3 enables none
            // of the three.
            Parameters.Enabled = index != -1 && HasParams(fbi);
            RemoveFB.Enabled = index != -1 && index != ActiveFBIs.Items.Count - 1; //last is output FB -> cannot be removed.
            MoveUp.Enabled = index > 0 && index != ActiveFBIs.Items.Count - 1; //first is interpreter -> cannot go further up
            MoveDown.Enabled = index + 2 < ActiveFBIs.Items.Count; //output FB is last -> cannot go further down
        }

        private void RemoveSelectedFBI()
        {
            FBInstanceItem fbi = (FBInstanceItem)ActiveFBIs.SelectedItem;
            int oldIndex = ActiveFBIs.SelectedIndex;
            // The last, fixed entry is never removed.
            if (fbi != null && oldIndex + 1 != ActiveFBIs.Items.Count) 
            {
                ActiveFBIs.BeginUpdate();
                ActiveFBIs.Items.Remove(fbi);
                if (oldIndex >= ActiveFBIs.Items.Count)
                    oldIndex--;
                // Keeps the selection at the same position, so removing index 1 of 4 selects the
                // item that was at index 2.
                if (oldIndex >= 0)
                    ActiveFBIs.SelectedIndex = oldIndex;

                ActiveFBIs.EndUpdate();
                MarkAsModified();
            }
        }

        private void RemoveFB_OnClick(object sender, EventArgs e)
        {
            RemoveSelectedFBI();
        }

        private void MoveUpSelectedFBI()
        {
            FBInstanceItem fbi = (FBInstanceItem)ActiveFBIs.SelectedItem;
            int oldIndex = ActiveFBIs.SelectedIndex;
            // Skips the first entry, which has no predecessor, and the fixed last entry.
            if (fbi != null && oldIndex > 0 && oldIndex + 1 != ActiveFBIs.Items.Count) 
            {
                ActiveFBIs.BeginUpdate();
                ActiveFBIs.Items.Remove(fbi);
                // Remove then insert swaps the item with its predecessor, and re-selecting keeps
                // the moved item selected for repeated moves.
                ActiveFBIs.Items.Insert(oldIndex - 1, fbi);
                ActiveFBIs.SelectedIndex = oldIndex - 1;
                ActiveFBIs.EndUpdate();
                MarkAsModified();
            }
        }

        private void MoveUp_OnClick(object sender, EventArgs e)
        {
            MoveUpSelectedFBI();
        }

        private void MoveDownSelectedFBI()
        {
            FBInstanceItem fbi = (FBInstanceItem)ActiveFBIs.SelectedItem;
            int oldIndex = ActiveFBIs.SelectedIndex;
            // Requires two items below, so the block never passes the fixed last entry. With 4
            // items, index 1 moves to 2 and index 2 stays put.
            if (fbi != null && oldIndex + 2 < ActiveFBIs.Items.Count) 
            {
                ActiveFBIs.BeginUpdate();
                ActiveFBIs.Items.Remove(fbi);
                ActiveFBIs.Items.Insert(oldIndex + 1, fbi);
                ActiveFBIs.SelectedIndex = oldIndex + 1;
                ActiveFBIs.EndUpdate();
                MarkAsModified();
            }
        }

        private void MoveDown_OnClick(object sender, EventArgs e)
        {
            MoveDownSelectedFBI();
        }

        private void OpenParametersDialiog()
        {
            FBInstanceItem item = (FBInstanceItem)ActiveFBIs.SelectedItem;
            if (item != null && HasParams(item))
            {
                // Edits the selected block's parameters in a modal dialog and applies the changed
                // values only on OK; using disposes the dialog afterwards.
                using (FBParamEditor par = new FBParamEditor(item.GetMetaData(), item.GetConfig()))
                {
                    DialogResult res = par.ShowDialog();
                    if (res == DialogResult.OK)
                    {
                        item.SetValues(par.GetChangedValues());
                        MarkAsModified();
                    }
                }
            }
        }

        private void Parameters_OnClick(object sender, EventArgs e)
        {
            OpenParametersDialiog();
        }

        private void ActiveFBIs_OnDoubleClick(object sender, EventArgs e)
        {
            OpenParametersDialiog();
        }

        private void m_nuCycleTime_ValueChanged(object sender, EventArgs e)
        {
            MarkAsModified();
        }

        private void m_cbVelMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            MarkAsModified();
        }

        private void m_nuJerkMax_ValueChanged(object sender, EventArgs e)
        {
            MarkAsModified();
        }

        /// <summary>
        /// Also fed by the ValueChanged and SelectedIndexChanged handlers above, which fire during
        /// Reload as well; the flag filters those out.
        /// </summary>
        private void MarkAsModified()
        {
            if (!m_bDuringReload)
                m_editor.GetSettingsToModify();
        }

        /// <summary>
        /// ItemCheck fires before the state changes, so setting NewValue back to Checked blocks
        /// unchecking always-visible columns and skips marking.
        /// </summary>
        private void m_clbcols_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            TableColItem item = (TableColItem)m_clbcols.Items[e.Index];
            if (item.Desc.IsAlwaysVisible())
            {
                e.NewValue = CheckState.Checked; //Cannot be unchecked
                return;
            }
            MarkAsModified();
        }

        private void MoveUpSelectedCol()
        {
            TableColItem item = (TableColItem)m_clbcols.SelectedItem;
            int oldIndex = m_clbcols.SelectedIndex;
            if (item != null && oldIndex > 0) 
            {
                m_clbcols.BeginUpdate();
                // The check state is read before removal and restored at the new index, so it
                // moves together with the item.
                bool oldCheckState = m_clbcols.GetItemChecked(oldIndex);
                m_clbcols.Items.Remove(item);
                m_clbcols.Items.Insert(oldIndex - 1, item);
                m_clbcols.SetItemChecked(oldIndex - 1, oldCheckState);
                m_clbcols.SelectedIndex = oldIndex - 1;
                m_clbcols.EndUpdate();
                MarkAsModified();
            }
        }

        private void MoveDownSelectedCol()
        {
            TableColItem item = (TableColItem)m_clbcols.SelectedItem;
            int oldIndex = m_clbcols.SelectedIndex;
            // The column list has no fixed entries, so any item except the last can move down.
            if (item != null && oldIndex + 1 < m_clbcols.Items.Count) 
            {
                m_clbcols.BeginUpdate();
                bool oldCheckState = m_clbcols.GetItemChecked(oldIndex);
                m_clbcols.Items.Remove(item);
                m_clbcols.Items.Insert(oldIndex + 1, item);
                m_clbcols.SetItemChecked(oldIndex + 1, oldCheckState);
                m_clbcols.SelectedIndex = oldIndex + 1;
                m_clbcols.EndUpdate();
                MarkAsModified();
            }
        }

        private void m_btColUp_Click(object sender, EventArgs e)
        {
            MoveUpSelectedCol();
        }

        private void m_btColDown_Click(object sender, EventArgs e)
        {
            MoveDownSelectedCol();
        }

        /// <summary>
        /// With 5 columns, index 0 enables only Down and index 4 enables only Up.
        /// </summary>
        private void m_clbcols_SelectedIndexChanged(object sender, EventArgs e)
        {
            int index = m_clbcols.SelectedIndex;
            m_btColDown.Enabled = index + 1 < m_clbcols.Items.Count;
            m_btColUp.Enabled = index > 0;
        }

        /// <summary>
        /// Same Shift+Up and Shift+Down shortcut as the active block list, then forwards the key to
        /// this control.
        /// </summary>
        private void m_clbcols_KeyDown(object sender, KeyEventArgs e)
        {
            if ((ModifierKeys & Keys.Shift) != 0)
            {
                if (e.KeyCode == Keys.Up)
                {
                    MoveUpSelectedCol();
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.Down)
                {
                    MoveDownSelectedCol();
                    e.Handled = true;
                }
            }
            base.OnKeyDown(e);
        }

    }
}
