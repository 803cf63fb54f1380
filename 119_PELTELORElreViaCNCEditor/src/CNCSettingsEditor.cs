/*
 * A WinForms user control that edits one CNC settings object, named by a project handle and an
 * object GUID set through SetObject. It holds one cached meta object that is fetched lazily.
 * GetObjectToRead fills it with a read copy, and GetObjectToModify replaces it with a modifiable
 * copy when needed. Save copies the contents of the embedded SettingsControl into the modifiable
 * settings, passes the object back to the object manager, and then drops the cache. Of the
 * standard commands, only Delete is passed on to the control, and the marking and selection
 * members do nothing.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.CNCEditorAccessor;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CNCEditor
{
    [TypeGuid("{09B4CCF3-BC1D-4d77-8215-BE97964FC93E}")]
    public class CNCSettingsEditor : System.Windows.Forms.UserControl, IEditorView, IEditor, ICNCSettingsEditor // this build: IEditor, which it implements and hands out as its editor
    {
        public CNCSettingsEditor()
        {
            // A handle of -1 means no object is bound; GetObjectToRead then returns null.
            m_objectGuid = Guid.Empty;
            m_nProjectHandle = -1;
            m_metaObject = null;
            InitializeComponent();
        }
        /// <summary>
        /// Two editors are equal when they are bound to the same project handle and object GUID.
        /// </summary>
        public override bool Equals(object obj)
        {
            CNCSettingsEditor other = obj as CNCSettingsEditor;
            if (other != null)
                return m_nProjectHandle == other.m_nProjectHandle && m_objectGuid == other.m_objectGuid;
            return false;
        }
        public override int GetHashCode()
        {
            return m_nProjectHandle.GetHashCode() ^ m_objectGuid.GetHashCode();
        }

        #region ICNCSettingsEditor Members
        public ICNCSettings GetSettingsToRead()
        {
            // This requires a bound object. With a handle of -1, GetObjectToRead yields null and
            // reading .Object throws.
            return (ICNCSettings)GetObjectToRead().Object;
        }
        public ICNCSettings GetSettingsToModify()
        {
            IMetaObject mo = GetObjectToModify();
            // GetObjectToModify returns null when fetching a modifiable copy threw, so callers get
            // null instead of an exception.
            if (mo != null)
                return (ICNCSettings)mo.Object;
            return null;
        }
        #endregion
        #region Implementation of IEditorView
        public IEditor Editor
        {
            get { return this; }
        }
        public void Mark(long nPosition, int nLength, object tag)
        {
        }

        public void UnmarkAll(object tag)
        {
        }

        public void Select(long nPosition, int nLength)
        {
        }
        /// <summary>
        /// -1 with length 0 reports that there is no selection.
        /// </summary>
        public void GetSelection(out long nPosition, out int nLength)
        {
            nPosition = -1L;
            nLength = 0;
        }
        public int ComparePositions(long nPosition1, long nPosition2)
        {
            return 0;
        }
        #endregion
        #region Implementation of IView
        public System.Windows.Forms.Control Control
        {
            get { return this; }
        }
        public System.Windows.Forms.Control[] Panes
        {
            get { return new Control[0]; }
        }
        public string Caption
        {
            get
            {
                return APEnvironment.ObjectMgr.GetFullName(m_nProjectHandle, m_objectGuid);
            }
        }
        public string Description
        {
            get { return Strings.SettingsEditorFactoryDesc; }
        }
        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }
        public System.Drawing.Icon SmallIcon
        {
            get { return MiscHelpers.LoadIcon("CNCSettingsSmall.ico"); }
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Only EditDelete is enabled, and only when the settings control reports that
            // something can be deleted.
            return commandGuid == Guids.EditDelete && m_settingsControl.CanDelete();
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (commandGuid == Guids.EditDelete)
                m_settingsControl.DeleteSelected();
        }

        public DockingPosition DefaultDockingPosition
        {
            get { return DockingPosition.Document; }
        }

        public DockingPosition PossibleDockingPositions
        {
            get 
            { 
                // Flags are combined, so the view may either float or dock as a document.
                return DockingPosition.Float | DockingPosition.Document;
            }
        }

        #endregion
        #region Implementation of ISettingsEditor
        public int ProjectHandle
        {
            get { return m_nProjectHandle; }
        }
        public Guid ObjectGuid
        {
            get { return m_objectGuid; }
        }
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            m_nProjectHandle = nProjectHandle;
            m_objectGuid = objectGuid;
            // Drops the cached object so the next access fetches it for the new pair.
            m_metaObject = null;
        }
        public void Reload()
        {
            // Clearing first means any read made through this editor during the control's reload
            // fetches current state from the object manager.
            if (m_metaObject != null)
                m_metaObject = null;
            m_settingsControl.Reload(this);
        }
        public void Save(bool bCommit)
        {
            try
            {
                // Data is written only when a modifiable copy was obtained earlier in this edit
                // cycle; with a read copy or nothing cached, Save writes nothing.
                if (m_metaObject != null && APEnvironment.ObjectMgr.IsObjectToModify(m_metaObject))
                {
                    // m_metaObject is already modifiable here, so GetSettingsToModify returns its
                    // settings without fetching again.
                    m_settingsControl.Save(GetSettingsToModify());
                    APEnvironment.ObjectMgr.SetObject(m_metaObject, bCommit, Editor);
                }
            }
            finally
            {
                // The cache is cleared even if saving throws, so the next access fetches afresh.
                m_metaObject = null;
            } 
        }
        #endregion
        #region Implementation of IExtensibleModel
        public IMetaObject GetObjectToRead()
        {
            // The cached object may be either a read copy or a modifiable copy; both are returned
            // as is.
            if (m_metaObject == null && m_nProjectHandle != -1)
                m_metaObject = APEnvironment.ObjectMgr.GetObjectToRead(m_nProjectHandle, m_objectGuid);
            return m_metaObject;
        }
        public IMetaObject GetObjectToModify()
        {
            try
            {
                // Replaces a read-only cached copy with a modifiable one. If the fetch throws,
                // m_metaObject keeps its previous value and null is returned.
                if (m_metaObject == null || !APEnvironment.ObjectMgr.IsObjectToModify(m_metaObject))
                    m_metaObject = APEnvironment.ObjectMgr.GetObjectToModify(m_nProjectHandle, m_objectGuid);
                return m_metaObject;
            }
            catch
            {
                return null;
            }
        }
        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Private
        private System.Guid m_objectGuid;
        private int m_nProjectHandle;
        private IMetaObject m_metaObject;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CNCSettingsEditor));
            this.m_tt = new System.Windows.Forms.ToolTip(this.components);
            this.m_settingsControl = new PELTELOR.ElreVia.CNCEditor.SettingsControl();
            this.SuspendLayout();
            // 
            // m_settingsControl
            // 
            resources.ApplyResources(this.m_settingsControl, "m_settingsControl");
            this.m_settingsControl.Name = "m_settingsControl";
            // 
            // CNCSettingsEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_settingsControl);
            this.Name = "CNCSettingsEditor";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip m_tt;
        private SettingsControl m_settingsControl;
        #endregion
    }
}
