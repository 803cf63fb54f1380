// Written for this build (family code, from its callers in 091's parameter-list editor): the one property editor of the program, without a window of its own.
using System;
using System.Collections;
using System.Linq;
using ALDARIO.ParameterModel;

namespace ALDARIO.Combivis.Base.PropertyEditor
{
    /// <summary>
    /// The property editor the editors share (SINGLETON). It holds what is offered for input (Name, Value, limits, choices) and raises the
    /// event of that input when a value is entered (Enter...); a value outside the limits or not among the choices is refused.
    /// </summary>
    public class CommonPropertyEditor : IKEBPropertyEditor
    {
        public static readonly CommonPropertyEditor SINGLETON = new CommonPropertyEditor();

        public event EventHandler<IntegerEventArgs> NumericValueEntered;
        public event EventHandler<StringEventArgs> StringEntered;
        public event EventHandler<ObjectEventArgs> DropDownValueEntered;
        public event EventHandler<ALDARIOParameterValueChangedEventArgs> ParameterValueChanged;
        public event EventHandler<IntegerEventArgs> SetCodeEntered;
        public event EventHandler CancelClicked;

        public string Name { get; private set; }
        public object Value { get; private set; }
        public bool Editable { get; private set; }
        public int Minimum { get; private set; }
        public int Maximum { get; private set; }
        public object[] Choices { get; private set; }
        public IKEBDeviceParameter Parameter { get; private set; }
        public string DisplayString { get; private set; }
        public bool HasFocus { get; private set; }

        private void offer(string name, object value, bool editable)
        {
            NumericValueEntered = null; StringEntered = null; DropDownValueEntered = null;
            ParameterValueChanged = null; SetCodeEntered = null; CancelClicked = null;
            Name = name; Value = value; Editable = editable; Choices = null; Parameter = null; DisplayString = null;
            Minimum = int.MinValue; Maximum = int.MaxValue;
        }

        public void InitializeNumericInput(string name, int value, int min, int max, int displayMin, int displayMax, bool editable = true)
        {
            offer(name, value, editable);
            Minimum = min; Maximum = max;
        }

        public void InitializeStringInput(string name, string value, bool editable) { offer(name, value, editable); }

        public void InitializeDropDownSelectionInput(string name, IEnumerable choices, object selected)
        {
            offer(name, selected, true);
            Choices = choices.Cast<object>().ToArray();
        }

        public void InitializeSetCodeEditing(int setCode) { offer("Set", setCode, true); }

        public void SetALDARIOParameter(IKEBDeviceParameter parameter, bool enforceWriteable, int? value)
        {
            offer(parameter?.ToString(), value, parameter != null);
            Parameter = parameter;
        }

        public void SetDisplayString(string text) { DisplayString = text; }

        public void TakeFocus() { HasFocus = true; }

        public void Close() { offer(null, null, false); HasFocus = false; }

        /// <summary>A number entered: a set code, a parameter value or a plain number, by what is offered.</summary>
        public bool EnterNumber(int value)
        {
            if (!Editable || value < Minimum || value > Maximum) return false;
            if (Parameter != null) ParameterValueChanged?.Invoke(this, new ALDARIOParameterValueChangedEventArgs(Parameter, value));
            else if (SetCodeEntered != null) SetCodeEntered(this, new IntegerEventArgs(value));
            else NumericValueEntered?.Invoke(this, new IntegerEventArgs(value));
            Value = value;
            return true;
        }

        public bool EnterString(string text)
        {
            if (!Editable) return false;
            var old = Value as string;
            Value = text;
            StringEntered?.Invoke(this, new StringEventArgs(old, text));
            return true;
        }

        public bool Choose(object choice)
        {
            if (Choices == null || !Choices.Contains(choice)) return false;
            Value = choice;
            DropDownValueEntered?.Invoke(this, new ObjectEventArgs(choice));
            return true;
        }

        public void Cancel() { CancelClicked?.Invoke(this, EventArgs.Empty); }
    }
}
