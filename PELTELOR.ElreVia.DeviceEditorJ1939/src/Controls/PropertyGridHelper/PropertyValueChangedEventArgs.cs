// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (its property-grid helper: the change of a row's value).
using System;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
    public class PropertyValueChangedEventArgs : EventArgs
    {
        public PropertyValueChangedEventArgs(CustomProperty changedProperty)
        {
            ChangedProperty = changedProperty;
        }

        public CustomProperty ChangedProperty { get; }
    }

    public delegate void PropertyValueChangedHandler(object sender, PropertyValueChangedEventArgs e);
}
