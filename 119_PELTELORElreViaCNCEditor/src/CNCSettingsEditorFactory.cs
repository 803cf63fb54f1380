/*
 * Makes CNCSettingsEditor views and supplies their name, description and icon. It accepts any
 * object type that implements ICNCSettings, whatever its embedded types.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.CNCEditorAccessor;

namespace PELTELOR.ElreVia.CNCEditor
{
    [TypeGuid("{28DCC859-9013-4b11-9E67-96BF37DFE8FC}")]
    public class CNCSettingsEditorFactory : IModelessEditorViewFactory
    {
        public IEditorView Create()
        {
            // Each call returns a new editor with no object bound; SetObject must be called before
            // it can show anything.
            return new CNCSettingsEditor();
        }

        #region Implementation of PELTELOR_ElreVia_Core_IViewFactory
        public System.Drawing.Icon LargeIcon
        {
            get { return SmallIcon; }
        }
        public System.Drawing.Icon SmallIcon
        {
            get { return MiscHelpers.LoadIcon("CNCSettingsSmall.ico"); }
        }
        public string Description
        {
            get { return Strings.SettingsEditorFactoryDesc; }
        }

        public string Name
        {
            get { return Strings.SettingsEditorFactoryName; }
        }

        public bool AcceptsObjectType(Type objectItfType, Type[] embeddedObjectItfTypes)
        {
            // embeddedObjectItfTypes is ignored; the decision rests only on the main interface
            // type.
            return typeof(ICNCSettings).IsAssignableFrom(objectItfType);
        }
        #endregion
    }
}
