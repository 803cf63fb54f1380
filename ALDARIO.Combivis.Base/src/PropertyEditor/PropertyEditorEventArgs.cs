// Written for this build (family code, from its callers in 091's parameter-list editor): event data of the property editor (a number, a text, a choice, a changed parameter value).
using System;
using ALDARIO.ParameterModel;

namespace ALDARIO.Combivis.Base.PropertyEditor
{
    /// <summary>A number entered in the property editor (e.g. a set code, a sub index, a pause).</summary>
    public class IntegerEventArgs : EventArgs
    {
        public IntegerEventArgs(int value) { Value = value; }
        public int Value { get; private set; }
    }

    /// <summary>A text entered in the property editor, with the text it replaces.</summary>
    public class StringEventArgs : EventArgs
    {
        public StringEventArgs(string oldString, string newString) { OldString = oldString; NewString = newString; }
        public string OldString { get; private set; }
        public string NewString { get; private set; }
    }

    /// <summary>An item chosen in the property editor's drop-down list.</summary>
    public class ObjectEventArgs : EventArgs
    {
        public ObjectEventArgs(object value) { Value = value; }
        public object Value { get; private set; }
    }

    /// <summary>A new value the property editor has for a device parameter.</summary>
    public class ALDARIOParameterValueChangedEventArgs : EventArgs
    {
        public ALDARIOParameterValueChangedEventArgs(IKEBDeviceParameter parameter, int newValue) { Parameter = parameter; NewValue = newValue; }
        public IKEBDeviceParameter Parameter { get; private set; }
        public int NewValue { get; private set; }
    }
}
