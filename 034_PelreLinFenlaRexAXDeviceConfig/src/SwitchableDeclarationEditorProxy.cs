/*
 * Variant of the tabular declaration editor lookup for views that keep the table in a private
 * field. From the frame's first editor view for the object, it reads _interfaceEditorView and then
 * that view's _table field, instead of taking the first pane as the base class does.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig
{
    using System;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.TabularDeclarationEditor;
    using PelreLin.FenlaRex.CommonUtilities;

    internal class SwitchableDeclarationEditorProxy : TabularDecEditorProxy
    {
        /// <summary>
        /// The base class's node lookups call this virtual method, so this override also redirects
        /// them to the _table editor.
        /// </summary>
        public override ITabularDeclarationEditor2 GetEditor(IMetaObjectStub metaObject)
        {
            try
            {
                var frame = APEnvironment.Engine.Frame;
                if (frame == null)
                {
                    return null;
                }

                var editorViews = frame.GetEditorViews(metaObject);
                if (editorViews == null || editorViews.Length == 0)
                {
                    return null;
                }

                var interfaceEditorView = editorViews[0].GetPrivateFieldValue("_interfaceEditorView") as PELTELOR.ElreVia.Core.Views.IEditorView;
                if (interfaceEditorView == null)
                {
                    return null;
                }

                return interfaceEditorView.GetPrivateFieldValue("_table") as ITabularDeclarationEditor2;
            }
            catch (MissingFieldException e)
            {
                APEnvironment.LogWrapper.Error(this.ToTypeFullName(), e.Message);
                return null;
            }
        }
    }
}
