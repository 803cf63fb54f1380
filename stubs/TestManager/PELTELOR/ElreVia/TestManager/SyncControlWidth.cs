// Stand-in of the host's test manager plug-in (type SyncControlWidth): a plain replacement so the test drivers compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager
{
    /// <summary>
    /// Gives the labels of a page's tables one width: the widest preferred width of the controls added (a table adds the
    /// controls of one of its columns).
    /// </summary>
    [TypeGuid("{6C04F909-2925-48D4-AF01-E791446E168B}")]
    public class SyncControlWidth : ISyncControlWidth
    {
        readonly List<Control> _controls = new List<Control>();
        readonly List<TableLayoutPanel> _tables = new List<TableLayoutPanel>();
        readonly HashSet<Control> _excluded = new HashSet<Control>();

        public IList<Control> Controls => _controls;

        public IList<TableLayoutPanel> Tables => _tables;

        public int MaxWidth => _controls.Where(c => !_excluded.Contains(c)).Select(c => c.PreferredSize.Width).DefaultIfEmpty(0).Max();

        public void AddControl(Control control)
        {
            if (control == null)
                throw new ArgumentNullException("control");
            if (!_controls.Contains(control))
                _controls.Add(control);
        }

        public void AddTable(TableLayoutPanel table, int column = 0)
        {
            if (table == null)
                throw new ArgumentNullException("table");
            _tables.Add(table);
            foreach (Control control in table.Controls)
                if (table.GetColumn(control) == column)
                    AddControl(control);
        }

        public void Clear()
        {
            _controls.Clear();
            _tables.Clear();
            _excluded.Clear();
        }

        public void ExcludeControl(Control control)
        {
            if (!_controls.Contains(control))
                throw new ArgumentException("The control is not known.", "control");
            _excluded.Add(control);
        }

        public void Update()
        {
            int nWidth = MaxWidth;
            foreach (Control control in _controls.Where(c => !_excluded.Contains(c)))
            {
                control.MinimumSize = new System.Drawing.Size(nWidth, control.MinimumSize.Height);
                control.Width = nWidth;
            }
        }
    }
}
