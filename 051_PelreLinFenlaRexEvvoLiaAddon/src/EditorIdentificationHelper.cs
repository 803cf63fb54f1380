/*
 * Finds the implementation editor inside the active view and turns the object it edits into a
 * toolbox id string. TryGetSupportedEditorType calls GetEditor, reads the edited object, takes its
 * Implementation and hands it to GetTypeByImplementation. That method also sets the LoadPOU flag
 * through a ref parameter.
 */
using PELTELOR.ElreVia.ActionObject;
using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.MethodEditor;
using PELTELOR.ElreVia.MethodObject;
using PELTELOR.ElreVia.NWLObject;
using PELTELOR.ElreVia.POUEditor;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.PropertyEditor;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.SFCObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.TransitionObject;
using System;
using System.Reflection;

namespace PelreLin.FenlaRex.EvvoLia.Addon
{
    static class EditorIdentificationHelper
    {
        /// <summary>
        /// Property name read by reflection for views that match none of the known editor
        /// interfaces.
        /// </summary>
        private const string implementEditorView_PropertyName = "ImplementationEditorView";

        #region Editor types
        /// <summary>
        /// These ids are prefixes: the NWL and CFC results have further text appended.
        /// </summary>
        public const string NWL_TOOLBOX_ID = "NWL";
        public const string ST_TOOLBOX_ID = "ST";
        public const string CFC_TOOLBOX_ID = "CFC";
        public const string SFC_TOOLBOX_ID = "SFC";
        #endregion

        #region Get the editor from an action/method/property/pou editor
        public static T GetEditor<T>(IView activeView) where T : class, IEditorView
        {
            // Returns null for a null view, for a view with no such property, and for an editor
            // that is not a T.
            if (activeView == null)
            {
                return null;
            }
            // POU editor
            if (activeView is IPOUEditor) return (activeView as IPOUEditor).ImplementationEditorView as T;
            // Method editor
            if (activeView is IMethodEditor) return (activeView as IMethodEditor).ImplementationEditorView as T;
            // Property editor
            if (activeView is IPropertyAccessorEditor) return (activeView as IPropertyAccessorEditor).ImplementationEditorView as T;

            // Action editors can be different. Also support the unknown editors.
            if (activeView.GetType().GetProperty(implementEditorView_PropertyName) == null) return null;

            // The empty argument array means the property is read with no index arguments.
            return ReflectionUtility.GetProperty(implementEditorView_PropertyName, activeView, BindingFlags.Public | BindingFlags.Instance, new object[0]) as T;
        }
        #endregion
        #region Get the type of the given implementation editor
        /// <returns>
        /// Empty string for no supported editor type
        /// NWL+'DefaultViewMode' for NWL editor
        /// ST for ST editor
        /// CFC+'ImplementationTypeName' for CFC editor
        /// SFC for SFC editor
        /// </returns>
        public static string TryGetSupportedEditorType(IView _editorViewInFront, ref bool LoadPOU)
        {

            // Returns an empty string when no implementation editor can be found, so callers can
            // treat empty as unsupported.
            IEditorView editor = EditorIdentificationHelper.GetEditor<IEditorView>(_editorViewInFront);

            if (editor == null)
            {
                return String.Empty;
            }
            // The checks below run in order, and the first interface the object matches decides
            // which Implementation is classified.
            IObject myObj = (editor as IEditor).GetObjectToRead().Object;
            if (myObj is IPOUObject)
            {
                return GetTypeByImplementation((myObj as IPOUObject).Implementation, ref LoadPOU);
            }
            if (myObj is IActionObject)
            {
                return GetTypeByImplementation((myObj as IActionObject).Implementation, ref LoadPOU);
            }
            if (myObj is IPOUMethodObject)
            {
                return GetTypeByImplementation((myObj as IPOUMethodObject).Implementation, ref LoadPOU);
            }
            if (myObj is IPropertyAccessorObject)
            {
                return GetTypeByImplementation((myObj as IPropertyAccessorObject).Implementation, ref LoadPOU);
            }
            if (myObj is ITransitionObject)
            {
                return GetTypeByImplementation((myObj as ITransitionObject).Implementation, ref LoadPOU);
            }

            // Any other object type, such as one with no Implementation, yields an empty string.
            return String.Empty;
        }
        /// <summary>
        /// Get the element name in toolbox by pou's implementation object
        /// </summary>
        private static string GetTypeByImplementation(IObject implementationObj, ref bool LoadPOU) // (this build: the host's objects give their implementation as IObject)
        {
            // Reset first, so that CFC, SFC and unsupported implementations always leave LoadPOU
            // false, whatever the caller passed in.
            LoadPOU = false;
            // NWL editor
            INWLImplementationObject nwlPou = implementationObj as INWLImplementationObject;
            if (nwlPou != null)
            {
                LoadPOU = true;
                // The result is the prefix with DefaultViewMode appended as text. Only NWL and ST
                // set LoadPOU to true.
                return NWL_TOOLBOX_ID + nwlPou.DefaultViewMode;
            }

            // CFC editor
            ICFCImplementationObject cfcPou = implementationObj as ICFCImplementationObject;
            if (cfcPou != null)
            {
                // Appends the runtime class name of the implementation object, not the interface
                // name, so different CFC implementation classes give different ids.
                return CFC_TOOLBOX_ID + cfcPou.GetType().Name;
            }

            // ST editor
            if (implementationObj is ISTImplementationObject)
            {
                LoadPOU = true;
                // The ST id is returned on its own, with no suffix.
                return ST_TOOLBOX_ID;
            }

            // SFC editor
            if (implementationObj is ISFCImplementationObject)
            {
                return SFC_TOOLBOX_ID;
            }

            // An implementation of none of the four kinds gives an empty string, with LoadPOU
            // still false.
            return String.Empty;
        }
        #endregion
    }
}
