/*
 * Static helpers that walk WinForms control trees and select things in them: a depth-first search
 * for a control by name and type, opening an editor view for an object stub, and selecting a tab
 * page, a tool strip item or a combo box entry. SelectTabPage builds on GetControlByName to find
 * the page that holds a named control, so callers can chain the steps: find a TabControl, select a
 * page, find its ToolStrip, select the combo box, then pick an item. Each method returns null or
 * default when its starting object is null or nothing matches, so a caller can stop at the first
 * failed step.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.AXDeviceConfig.EventReplacer
{
    /// <summary>
    /// Only static members; the protected constructor blocks outside instantiation but still allows
    /// subclasses.
    /// </summary>
    public class NavigateService
    {
        // Hides the public constructor
        protected NavigateService()
        {
        }

        /// <summary>
        /// Pre-order depth-first search: the parent itself is tested first, then each child subtree
        /// in Controls order, and the first hit is returned. The name match ignores case, and the
        /// type test accepts T or any type derived from or implementing it, so T may be an
        /// interface such as IEditorPage.
        /// </summary>
        public static Control GetControlByName<T>(Control parentCntl, string nameToSearch)
        {
            if (null == parentCntl)
            {
                return null;
            }

            // Both conditions must hold; a control with the right name but the wrong type is
            // passed over and its children are still searched.
            if (parentCntl.Name.Equals(nameToSearch, StringComparison.OrdinalIgnoreCase) &&
                typeof(T).IsAssignableFrom(parentCntl.GetType()))
            {
                return parentCntl;
            }

            foreach (var cntl in parentCntl.Controls)
            {
                Control ctl = GetControlByName<T>((Control)cntl, nameToSearch);
                if (null != ctl)
                {
                    return ctl;
                }
            }

            return null;
        }

        /// <summary>
        /// Asks the frame for the default editor view factory registered for typeof(T), passing no
        /// further criteria, and opens the stub with that factory; whatever OpenEditorView returns
        /// is passed back.
        /// </summary>
        public static IEditorView OpenEditorView<T>(IMetaObjectStub metaObjectStub)
        {
            if (null == metaObjectStub)
            {
                return null;
            }

            var viewFactoryType = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(typeof(T), null);
            var editor = APEnvironment.Engine.Frame.OpenEditorView(metaObjectStub, viewFactoryType);
            return editor;
        }

        /// <summary>
        /// Selects the first page that contains, at any depth and including the page itself, a
        /// control named tabName of type T. If no page matches, the selection is left unchanged and
        /// null is returned.
        /// </summary>
        public static TabPage SelectTabPage<T>(TabControl tabControl, string tabName)
        {
            if (null == tabControl)
            {
                return null;
            }

            foreach (var page in tabControl.TabPages)
            {
                if (!(page is TabPage tabPage))
                {
                    continue;
                }

                if (null != GetControlByName<T>(tabPage, tabName))
                {
                    // Selection goes by the page itself, so the found page is the one selected.
                    tabControl.SelectTab(tabPage);
                    return tabPage;
                }
            }

            return null;
        }

        /// <summary>
        /// Only the strip's top-level Items are checked, not dropdown children; the first item
        /// whose name matches ignoring case and whose runtime type is T or derives from it gets
        /// Select() and is returned.
        /// </summary>
        public static T SelectToolStripItem<T>(ToolStrip toolStrip, string itemName) where T : ToolStripItem
        {
            if (null == toolStrip)
            {
                return default(T);
            }

            foreach (var item in toolStrip.Items)
            {
                if (!(item is ToolStripItem tsItem))
                {
                    continue;
                }

                if (!tsItem.Name.Equals(itemName, StringComparison.OrdinalIgnoreCase) ||
                    !typeof(T).IsAssignableFrom(tsItem.GetType()))
                {
                    continue;
                }

                tsItem.Select();
                return (T)tsItem;
            }

            return default(T);
        }

        /// <summary>
        /// The first item in list order for which the predicate returns true becomes SelectedItem
        /// and is returned; with no match the selection is left as it was.
        /// </summary>
        public static object SelectToolStripComboBox(ToolStripComboBox toolStripComboBox, Func<object, bool> predicate)
        {
            if (null == toolStripComboBox)
            {
                return null;
            }

            foreach (var item in toolStripComboBox.Items)
            {
                if (!predicate.Invoke(item))
                {
                    continue;
                }

                toolStripComboBox.SelectedItem = item;
                return item;
            }

            return null;
        }
    }
}
