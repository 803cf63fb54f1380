/*
 * Edits a Boolean compare condition held in a CheckCellData through a compare-type combo box,
 * where index 0 means the check is skipped and any other index is stored as an "is equal to" value
 * check. A short failure-mode combo box is created on first use and shown next to it only while a
 * value check is shown. OnLoad binds the compare helper and fills the controls from the data. Each
 * user selection change writes the old selection back, applies the new type and reloads the
 * controls. Reading Data writes the current selection into the data before returning it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;

using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor.TableView
{      
    /// <summary>
    /// User control for defining a static Boolean compare condition.
    /// </summary>
    internal class BoolCompareControl : UserControl
    {
        /// <summary>
        /// Selection the combo box had before the current change, so its settings can be written
        /// back first; -1 until the first selection is made.
        /// </summary>
        private int _previousIndex = -1;

        private Control _parent;       
        private CheckCellData _data;
        /// <summary>
        /// Turned off while LoadFromData sets selections in code, so those changes do not run the
        /// save-and-reload path again.
        /// </summary>
        private bool _eventsAllowed;
        private ComboBox _cbFailureMode;
        private IContainer components;
        private ComboBoxWithHelper _cbCompareType;
        private TableLayoutPanel _tlpMain;

        /// <summary>
        /// Initializes a new default instance of this class.
        /// </summary>
        public BoolCompareControl ()
        {
            InitializeComponent ();
        }

        /// <summary>
        /// Initializes a new instance of this class by the given parent control and data.
        /// </summary>
        public BoolCompareControl (Control parent, CheckCellData data)
        {
            InitializeComponent ();
            _parent = parent;
            _data = data;
        }

        /// <summary>
        /// Returns the same CheckCellData object passed in, after it has been updated from the
        /// visible selection.
        /// </summary>
        public object Data
        {
            get
            {
                SaveToData (_cbCompareType.SelectedIndex);
                return _data;
            }
        }
               
        protected override void OnLoad (EventArgs e)
        {
            base.OnLoad (e);

            // The helper must be bound before LoadFromData, because LoadFromData turns stored
            // values into combo indices through it.
            _cbCompareType.UseHelper (BoolHelper.Compare);
            LoadFromData ();
        }

        private void _cbCompareType_SelectedIndexChanged (object sender, EventArgs e)
        {
            if (_eventsAllowed)
            {
                // Saves the previous selection together with the failure-mode box's current
                // choice, so that choice is kept when the type changes.
                SaveToData (_previousIndex);
                // Then overwrites the check type and value with the new selection, leaving the
                // failure mode just saved in place.
                SaveCurrentTypeToData ();
                LoadFromData ();
            }
            // Updated on every change, including ones made by LoadFromData, so the next user
            // change writes back what was really shown.
            _previousIndex = _cbCompareType.SelectedIndex;
        }

        /// <summary>
        /// Index 0 stores only CheckType.Skip and leaves the other fields unchanged; any other
        /// index also stores the operation, the value and the failure mode.
        /// </summary>
        private void SaveToData (int nIndex)
        {
            if (nIndex == 0)
            {
                _data.CheckType = CheckType.Skip;
            }
            else
            {
                _data.CheckType = CheckType.Value;
                _data.Operation = CheckValueOperation.IsEqualTo;
                _data.Value = BoolHelper.Compare.GetStorageValue (nIndex);
                _data.FailureMode = FailureModeHelper.Short.GetStorageValue (FailureModeBox.SelectedIndex);
            }
        }

        /// <summary>
        /// Same as SaveToData for the current selection, but it does not touch the failure mode.
        /// </summary>
        private void SaveCurrentTypeToData ()
        {
            int nIndex = _cbCompareType.SelectedIndex;
            if (nIndex == 0)
            {
                _data.CheckType = CheckType.Skip;
            }
            else
            {
                _data.CheckType = CheckType.Value;
                _data.Operation = CheckValueOperation.IsEqualTo;
                _data.Value = BoolHelper.Compare.GetStorageValue(nIndex);
            }
        }

        private void LoadFromData ()
        {
            // Handler saves are blocked until the end of the method.
            _eventsAllowed = false;
            if (_data.CheckType == CheckType.Skip)
            {
                // A skipped check has no failure mode, so the box is taken out of the layout while
                // the object is kept for reuse.
                _tlpMain.Controls.Remove (FailureModeBox);
                _cbCompareType.SelectedIndex = 0;                
            }
            else if (_data.CheckType == CheckType.Value && _data.Operation == CheckValueOperation.IsEqualTo)
            {
                if (!_tlpMain.Controls.Contains (FailureModeBox))
                {
                    // Column 1, row 0 places it to the right of the compare box at column 0.
                    _tlpMain.Controls.Add (FailureModeBox, 1, 0);
                }
                // For other check types or operations neither branch runs, and the combo boxes
                // keep their current selections.
                _cbCompareType.SelectedIndex = BoolHelper.Compare.GetIndex (_data.Value);
                _cbFailureMode.SelectedIndex = FailureModeHelper.Short.GetIndex (_data.FailureMode);
            }

            // check if control overlaps the parent control (-> expand width)...
            if (_parent != null)
            {
                Rectangle rectParent = _parent.Bounds;
                Rectangle rectControl = Bounds;
                Size sizePreferred = PreferredSize;
                rectControl.Width = sizePreferred.Width;
                // If the control at its preferred width does not fit inside the parent's bounds,
                // it is moved left so its right edge meets the parent's right edge; for example,
                // parent Right 300 and preferred width 120 give X = 180.
                if (!rectParent.Contains (rectControl))
                {
                    rectControl.X = rectParent.Right - sizePreferred.Width;
                    Bounds = rectControl;
                }
            }

            _eventsAllowed = true;
        }

        /// <summary>
        /// Creates the failure-mode box on first access, 50 pixels wide and limited to its list
        /// items, and returns the same instance afterwards.
        /// </summary>
        private ComboBox FailureModeBox
        {
            get
            {
                if (_cbFailureMode == null)
                {
                    _cbFailureMode = new ComboBoxWithHelper();
                    _cbFailureMode.Anchor = AnchorStyles.Left;
                    _cbFailureMode.Width = 50;
                    _cbFailureMode.DropDownStyle = ComboBoxStyle.DropDownList;
                    (_cbFailureMode as ComboBoxWithHelper).UseHelper (FailureModeHelper.Short);
                }
                return _cbFailureMode;
            }
        }

        /// <summary>
        /// Release all resources used in this class.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose ();
            }
            base.Dispose (disposing);
        }

        private void InitializeComponent ()
        {
            ComponentResourceManager resources = new ComponentResourceManager (typeof (BoolCompareControl));
            _cbCompareType = new ComboBoxWithHelper ();
            _tlpMain = new TableLayoutPanel ();
            _tlpMain.SuspendLayout ();
            SuspendLayout ();
            // 
            // _cbCompareType
            // 
            resources.ApplyResources (_cbCompareType, "_cbCompareType");
            _cbCompareType.DrawMode = DrawMode.OwnerDrawFixed;
            _cbCompareType.DropDownStyle = ComboBoxStyle.DropDownList;
            _cbCompareType.FormattingEnabled = true;
            _cbCompareType.Name = "_cbCompareType";
            // This handler runs both for user changes and for selections made in code;
            // _eventsAllowed tells the two apart.
            _cbCompareType.SelectedIndexChanged += new EventHandler (_cbCompareType_SelectedIndexChanged);
            // 
            // _tlpMain
            // 
            resources.ApplyResources (_tlpMain, "_tlpMain");
            _tlpMain.Controls.Add (_cbCompareType, 0, 0);
            _tlpMain.Name = "_tlpMain";
            // 
            // BoolCompareControl
            // 
            resources.ApplyResources (this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add (_tlpMain);
            Name = "BoolCompareControl";
            _tlpMain.ResumeLayout (false);
            ResumeLayout (false);
            PerformLayout ();
        }
    }
}
