// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (its property-grid helper: one row of a grid).
namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
    /// <summary>
    /// One row of a <see cref="PropertyContainer"/>: a key the owner knows it by, texts, a value, and whether it is shown and
    /// editable. A changed value is told to the container's <see cref="PropertyContainer.PropertyValueChanged"/>.
    /// </summary>
    public abstract class CustomProperty
    {
        private object _value;

        protected CustomProperty(uint key, string name, string description, string category, object value)
        {
            Key = key;
            Name = name;
            Description = description;
            Category = category;
            _value = value;
        }

        public uint Key { get; }

        public string Name { get; }

        public string Description { get; }

        public string Category { get; }

        public bool IsReadOnly { get; set; }

        public bool IsVisible { get; set; } = true;

        /// <summary>The type the grid edits the value as.</summary>
        public abstract System.Type ValueType { get; }

        internal PropertyContainer Container { get; set; }

        /// <summary>The value; a new one (converted and checked by <see cref="Accept"/>) is told to the container.</summary>
        public object Value
        {
            get { return _value; }
            set
            {
                object newValue = Accept(value);
                if (Equals(_value, newValue))
                    return;
                _value = newValue;
                Container?.OnPropertyValueChanged(this);
            }
        }

        /// <summary>The value as it is stored; throws an <see cref="System.ArgumentException"/> for a value that is refused.</summary>
        protected virtual object Accept(object value)
        {
            return value;
        }
    }
}
