/*
 * A user control registered as a connector editor that reshapes a page owned by other device
 * editors rather than showing pages of its own. On Reload it takes the frame's base device editors
 * and looks for the first page whose runtime type name matches PAGE_TYPE. Through private-field
 * reflection it then empties that page's layout table, puts back only the mapping group box and
 * drops the first row style. Reload does nothing unless ConnectorEditorFrame also implements
 * IDeviceEditorFrame2 and a param was given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using PelreLin.FenlaRex.CommonUtilities;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.SoftMotionAxis
{
    internal class NativePageCustomizationEditor : UserControl, IConnectorEditor, IBaseDeviceEditor
    {
        /// <summary>
        /// Only tested for null in Reload; no other member reads it.
        /// </summary>
        private readonly NativePageCustomizationParam _param;
        /// <summary>
        /// Matched against page.GetType().ToString(), the namespace-qualified type name, ignoring
        /// case.
        /// </summary>
        private const string PAGE_TYPE = "PELTELOR.ElreVia.DeviceEditorSoftMotion.ScalingMappingPage";
        private IContainer components = null;

        public NativePageCustomizationEditor(NativePageCustomizationParam param)
        {
            _param = param;
            InitializeComponent();
        }

        #region IConnectorEditor Implementation

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public int ConnectorId { get; set; }

        public bool HideGenericEditor => false;

        /// <summary>
        /// Returns a new empty array on each call, so this editor adds no pages.
        /// </summary>
        public IEditorPage[] Pages => new List<IEditorPage>().ToArray();

        public void Reload()
        {
            // The as-cast gives null both when the frame is unset and when it lacks the interface;
            // either way Reload returns quietly.
            var deviceEditorFrame = ConnectorEditorFrame as IDeviceEditorFrame2;
            if (deviceEditorFrame == null)
            {
                return;
            }
            if (_param == null)
            {
                return;
            }
            ExecuteCustomized(deviceEditorFrame.BaseDeviceEditors.ToList());
        }

        /// <summary>
        /// Nothing is stored, whatever bCommit is.
        /// </summary>
        public void Save(bool bCommit)
        {
            return;
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }
        #endregion

        #region Native Page Editor Controller
        /// <summary>
        /// Only the first matching page is changed: both the success path and the catch return, so
        /// later matches in this or other editors stay as they are.
        /// </summary>
        private void ExecuteCustomized(List<IBaseDeviceEditor> editorList)
        {
            foreach (var baseEditor in editorList)
            {
                foreach(var page in baseEditor.Pages)
                {
                    var pageType = page.GetType();
                    if (PAGE_TYPE.Equals(pageType.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        try
                        {
                            // If a private field is missing or has another type, the cast yields
                            // null and the exception it causes is handled by the catch below.
                            var panel = Reflection.GetPrivateFieldValue(page, "layoutRows") as TableLayoutPanel;
                            panel.SuspendLayout();
                            // Clear also removes the group box, which is then re-added alone at
                            // column 0, row 0.
                            panel.Controls.Clear();

                            var mappingGroupBox = Reflection.GetPrivateFieldValue(page, "gbMapping") as Control;
                            panel.Controls.Add(mappingGroupBox, 0, 0);
                            // Removing style 0 moves every later row style up one index.
                            panel.RowStyles.RemoveAt(0);
                            panel.ResumeLayout(false);
                            return;
                        }
                        catch (Exception e)
                        {
                            // The error is logged under this type's full name and not rethrown, so
                            // Reload still completes.
                            APEnvironment.LogWrapper.Error(this.ToTypeFullName(), $"Failed to remove the empth of scaling mapping page.\n{e.Message}", null);
                            return;
                        }
                    }
                }
            }

        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
