/*
 * Shows the test table as read-only XML text, regenerated with the test-table helper's writer. The
 * text is rebuilt when the view becomes visible, and when the editor reloads or sets its object
 * while the view is visible. Initialize must be called once with a non-null editor before any
 * refresh can happen. The toolbar buttons only run the load, merge and save commands by guid.
 */
#region usings
using PELTELOR.ElreVia.TestTableObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.OnlineHelp;

using System;
using System.Xml;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using ComponentResourceManager = System.ComponentModel.ComponentResourceManager;
using PELTELOR.ElreVia.Controls.Controls;
#endregion


namespace PELTELOR.ElreVia.TestTableEditor
{
    [AssociatedOnlineHelpTopicAttribute("elrevia_test_manager.chm::/_tm_obj_testtable_xml_view.htm")]
    public partial class TestTableXmlView : UserControl
    {
        #region Ctors

        /// <summary>
        /// Standard constructor.  Initializes components.
        /// </summary>
        public TestTableXmlView()
        {
            InitializeComponent();
        }
        #endregion Ctors

        #region Base Class
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            //By default, make readonly.
            _xmlSynEdControl.Buffer.ReadOnly = true;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // A hidden view is not refreshed. It catches up the next time it becomes visible.
            if (_parent != null && this.Visible)
            {
                RefreshXmlDisplay();
            }
        }
        #endregion


        #region Initialize
        /// <summary>
        /// Rebuilds the displayed XML. With no readable table it returns early and keeps the
        /// previous text. Any exception during writing replaces the text with the exception's
        /// description.
        /// </summary>
        private void RefreshXmlDisplay()
        {
            var xmlStringBuilder = new StringBuilder();

            try
            {
                var tableToDisplayXml = _parent.GetInstanceToRead();
                if (tableToDisplayXml == null)
                    return;

                // Disposing the writer flushes its output into the builder before the builder's
                // text is read.
                using (var xmlWriter = XmlWriter.Create(xmlStringBuilder, APEnvironment.TestTableHelper.GetDefaultWriterSettings(false)))
                {
                    APEnvironment.TestTableHelper.WriteXml(tableToDisplayXml, xmlWriter);
                }
            }
            catch (Exception ex)
            {
                xmlStringBuilder.Clear();
                xmlStringBuilder.Append(ex.ToString());
            }
    
            // Read-only is lifted only while the text is replaced. The finally block restores it
            // even if setting the text throws.
            try
            {
                _xmlSynEdControl.Buffer.ReadOnly = false;
                _xmlSynEdControl.Text = xmlStringBuilder.ToString();
            }
            finally
            {
                _xmlSynEdControl.Buffer.ReadOnly = true;
            }
        }

        #region Initialize
        private TestTableEditor _parent;
        internal void Initialize(TestTableEditor parent)
        {
            // Fails if Initialize is called twice or called with a null editor.
            Trace.Assert(null == _parent && null != parent);
            _parent = parent;

            _parent.Reloading += EditorReloading;
            _parent.ObjectSet += EditorObjectSet;
        }

        #region EventHandlers

        private void EditorObjectSet(object sender, ObjectEventArgs e)
        {
            if ((null != _parent) && this.Visible)
            {
                RefreshXmlDisplay();
            }
        }

        private void EditorReloading(object sender, EventArgs e)
        {
            if ((null != _parent) && this.Visible)
            {
                RefreshXmlDisplay();
            }
        }


        private void _loadXmlButton_Click(object sender, EventArgs e)
        {
            // Runs the load command through the command helper. The other buttons work the same
            // way with their own command guid.
            CommandHelper.ExecuteCommand(LoadXmlCommand.CommandGuid);
        }

        private void _mergeXmlButton_Click(object sender, EventArgs e)
        {
            CommandHelper.ExecuteCommand(MergeXmlCommand.CommandGuid);
        }


        private void _saveXmlButton_Click(object sender, EventArgs e)
        {
            CommandHelper.ExecuteCommand(SaveXmlCommand.CommandGuid);
        }
        #endregion EventHandlers
        #endregion Initialize
        #endregion Initialize
    }
}
