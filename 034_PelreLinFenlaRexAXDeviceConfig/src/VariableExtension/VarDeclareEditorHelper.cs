/*
 * Decides whether a view is a variable-declaration editor that the extension's commands apply to,
 * and names the owner type of a declaration object. Editors are recognised by substrings of their
 * pane or control runtime type names. The online PVEditor case also requires
 * Utilities.IsDeviceOnline to report a logged-in device. A small case-insensitive table maps
 * owner-type keys to object interfaces, shared by GetOwnerObjType and IsSupportedObjType.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.AXDeviceConfig.VariableExtension
{
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.GVLObject;
    using PELTELOR.ElreVia.MethodObject;
    using PELTELOR.ElreVia.POUObject;
    using PELTELOR.ElreVia.VarDeclObject;
    using System.Linq;

    public static class VarDeclareEditorHelper
    {
        private const string SwitchableDeclarationEditorType = "SwitchableDeclarationEditor";
        private const string GVLEditorType = "GVLEditor";
        private const string PVEditorType = "PVEditor";


        /// <summary>
        /// Keys are compared ignoring case, so "pou" and "POU" both match.
        /// </summary>
        private readonly static Dictionary<string, Type> SupportedObjTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            { "POU", typeof(IPOUObject) },
            { "GVL", typeof(IGVLObject) },
            { "POU_METHOD", typeof(IPOUMethodObject) },
        };

        public static bool IsVarDeclareEditor(IView view)
        {
            // A declaration object is always required; after that, either an offline declaration
            // or GVL pane, or the online PVEditor control, is enough.
            return GetVarDeclObject(view as IEditor) != null &&
                (IsSwitchableDeclarationEditor(view) || IsOnLineEnableEditor(view));
        }

        public static bool IsSwitchableDeclarationEditor(IView view)
        {
            if(view == null)
            {
                return false;
            }

            // Matching is by substring of the pane's runtime type name, so any type whose name
            // contains one of these strings counts.
            return view.Panes.Any(i => i.GetType().Name.Contains(SwitchableDeclarationEditorType)
                                  || i.GetType().Name.Contains(GVLEditorType));
        }
        public static bool IsOnLineEnableEditor(IView view)
        {
            if (view == null)
            {
                return false;
            }

            // The online check runs first, so the control type is only inspected when a device is
            // logged in.
            return Utilities.IsDeviceOnline() && view.Control.GetType().Name.Contains(PVEditorType);
        }

        public static IVarDeclObject2 GetVarDeclObject(IEditor editor)
        {
            return VarDeclareHelper.Instance.GetVarDeclObject(editor, false);
        }

        public static IVarDeclObject2 GetVarDeclObject(IObject obj)
        {
            return VarDeclareHelper.Instance.GetVarDeclObject(obj);
        }

        public static string GetOwnerObjType(IVarDeclObject2 varDeclObj)
        {
            if (varDeclObj == null)
            {
                return string.Empty;
            }

            foreach (var typePair in SupportedObjTypes)
            {
                // Returns the key of the first table entry, in enumeration order, whose interface
                // the owner object implements; no match gives an empty string.
                if (typePair.Value.IsAssignableFrom(varDeclObj.OwnerObject.GetType()))
                {
                    return typePair.Key;
                }
            }

            return string.Empty;
        }

        public static bool IsSupportedObjType(string objType)
        {
            return SupportedObjTypes.ContainsKey(objType);
        }
    }
}
