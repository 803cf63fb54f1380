// Written for this build (family code, from its callers in 091's parameter-list editor): the property editor's contract (one value at a time is offered for input).
using System;
using System.Collections;
using ALDARIO.ParameterModel;

namespace ALDARIO.Combivis.Base.PropertyEditor
{
    /// <summary>
    /// The property editor: an editor offers one value for input (a number, a text, a choice, a device parameter's value or a set code)
    /// and subscribes to the matching event; the next offer or Close drops the subscriptions.
    /// </summary>
    public interface IKEBPropertyEditor
    {
        event EventHandler<IntegerEventArgs> NumericValueEntered;
        event EventHandler<StringEventArgs> StringEntered;
        event EventHandler<ObjectEventArgs> DropDownValueEntered;
        event EventHandler<ALDARIOParameterValueChangedEventArgs> ParameterValueChanged;
        event EventHandler<IntegerEventArgs> SetCodeEntered;
        event EventHandler CancelClicked;

        void InitializeNumericInput(string name, int value, int min, int max, int displayMin, int displayMax, bool editable = true);
        void InitializeStringInput(string name, string value, bool editable);
        void InitializeDropDownSelectionInput(string name, IEnumerable choices, object selected);
        void InitializeSetCodeEditing(int setCode);
        void SetALDARIOParameter(IKEBDeviceParameter parameter, bool enforceWriteable, int? value);
        void SetDisplayString(string text);
        void TakeFocus();
        void Close();
    }
}
