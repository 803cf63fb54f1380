/*
 * Applies a configured set of changes to another device editor's page, hiding or disabling
 * controls on it. On Reload it takes the sibling editors from the frame and looks for the first
 * page whose runtime type name matches the parameter's page type. For each item of that parameter,
 * it reads a JSON list of control names and an operation, then changes each named control through
 * reflection on the page's private fields. The control adds no pages of its own, and saving does
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;
using Newtonsoft.Json;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    internal partial class NativePageCustomizationEditor : UserControl, IConnectorEditor, IBaseDeviceEditor
    {
        private NativePageCustomizationParam _param;

        /// <summary>
        /// Keys of each item dictionary and the two operation values, compared without regard to
        /// case; any other operation is skipped.
        /// </summary>
        const string ITEM_OP                = "op";
        const string ITEM_CONTROLS          = "controls";
        const string ITEM_OP_VALUE_HIDE     = "Hide";
        const string ITEM_OP_VALUE_DISABLE  = "Disable";

        /// <summary>
        /// The parameter may be null, in which case Reload changes nothing.
        /// </summary>
        public NativePageCustomizationEditor(NativePageCustomizationParam param)
        {
            _param = param;
            InitializeComponent();
        }

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }

        public int ConnectorId { get; set; }

        public bool HideGenericEditor
        {
            get
            {
                return false;
            }
        }

        public IEditorPage[] Pages
        {
            get
            {
                // An empty array, so this editor shows no pages of its own.
                return new List<IEditorPage>().ToArray();
            }
        }

        public void Reload()
        {
            // Only a frame of this type exposes the other editors; with any other frame nothing is
            // customized.
            var deviceEditorFrame = ConnectorEditorFrame as IDeviceEditorFrame2;
            if (deviceEditorFrame == null)
            {
                return;
            }

            if (_param == null)
            {
                return;
            }

            ExecuteCustomized(_param, new List<IBaseDeviceEditor>(deviceEditorFrame.BaseDeviceEditors));
        }

        public void Save(bool bCommit)
        {
        }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        private void ExecuteCustomized(NativePageCustomizationParam param, List<IBaseDeviceEditor> editorList)
        {
            foreach (IBaseDeviceEditor devEditor in editorList)
            {
                foreach (IEditorPage editorPage in devEditor.Pages)
                {
                    Type pageType = editorPage.GetType();
                    // Type.ToString() gives the namespace-qualified type name, so PageType must
                    // hold that full name, in any letter case.
                    if (param.PageType.Equals(pageType.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (Dictionary<String, Object> itemDic in param.ItemList)
                        {
                            // A missing "controls" or "op" key makes the dictionary indexer throw
                            // KeyNotFoundException.
                            List<string> controlNames = JsonConvert.DeserializeObject<List<string>>(itemDic[ITEM_CONTROLS].ToString());
                            if (ITEM_OP_VALUE_HIDE.Equals(itemDic[ITEM_OP].ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                                ExecuteCustomized(controlNames, pageType, editorPage, (control) => { control.Hide(); });
                            }
                            else if (ITEM_OP_VALUE_DISABLE.Equals(itemDic[ITEM_OP].ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                                ExecuteCustomized(controlNames, pageType, editorPage, (control) => { control.Enabled = false; });
                            }
                        }
                        // The search stops at the first matching page, so later editors or pages
                        // of the same type are left unchanged.
                        return;
                    }
                }
            }
        }

        private void ExecuteCustomized(List<string> controlNames, Type pageType, IEditorPage page, Action<Control> func)
        {
            foreach (string name in controlNames)
            {
                // GetField with NonPublic|Instance reads a private instance field by name from the
                // page object; a field that is not a Control yields null and is skipped.
                Control ctrl = pageType.InvokeMember(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField, null, page, null) as Control;
                if (ctrl != null)
                {
                    func(ctrl);
                }
            }
        }
    }
}
