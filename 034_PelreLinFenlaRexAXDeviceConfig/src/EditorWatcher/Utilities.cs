/*
 * Helpers for the editor watchers: a recursive search for a named control of a given type, and
 * reading the meta object behind an editor view.
 */
namespace PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher
{
    using System;

    using ElreViaObjects = PELTELOR.ElreVia.Core.Objects;
    using ElreViaCoreViews = PELTELOR.ElreVia.Core.Views;

    using PelreLin.FenlaRex.Core.Interface;
    using System.Windows.Forms;

    internal static class Utilities
    {
        /// <summary>
        /// Depth-first and pre-order: each control is checked before its children, and the first
        /// match is returned. The name comparison is case-sensitive. A control with the right name
        /// but the wrong type is not returned, though its children are still searched.
        /// </summary>
        internal static bool TryGetTargetControl<T>(Control.ControlCollection controls, string controlName, out T targetControl)
            where T : Control
        {
            targetControl = null;

            foreach (Control control in controls)
            {
                if (null == control)
                    continue;

                if (control.Name.Equals(controlName, StringComparison.InvariantCulture)
                    && control is T t)
                {
                    targetControl = t;
                    return true;
                }

                if (control.Controls.Count > 0 && TryGetTargetControl(control.Controls, controlName, out targetControl))
                    return true;
            }

            return false;
        }

        internal static bool GetMetaObject(ElreViaCoreViews.IView view, out ElreViaObjects.IMetaObject metaObject)
        {
            metaObject = null;

            if (!(view is ElreViaObjects.IEditor))
                return false;

            metaObject = (view as ElreViaObjects.IEditor).GetObjectToRead();

            // Returns true only when the view is an IEditor and both the meta object and its
            // Object are non-null. metaObject may be set even when the result is false.
            return null != metaObject && null != metaObject.Object;
        }
    }
}
