// Missing vendor code (CodeBase.Customization), written for this build from its callers (013's OEM task model); not the
// vendor's own file. Compiled into 013_CodeBase.
using System;
using System.Linq;
using CodeBase.Customization.Serializable;

namespace CodeBase.Customization
{
    /// <summary>
    /// A task setting of the OEM customization file: its default (the value's <c>Default</c> attribute) and the values
    /// allowed (the value's text, separated by ';'; none listed allows any value). A setting with one allowed value is
    /// read-only. A setting the file does not give has no value.
    /// </summary>
    public abstract class TaskValue<T> : ITaskValue<T>
    {
        private readonly OemValue value;

        protected TaskValue(OemValue value)
        {
            this.value = value;
        }

        public bool HasValue => value != null && !string.IsNullOrWhiteSpace(value.Default);

        public T DefaultValue => HasValue ? Convert(value.Default) : default(T);

        public T[] ValidValues
        {
            get
            {
                if (value == null || string.IsNullOrWhiteSpace(value.Value))
                {
                    return new T[0];
                }

                return value.Value.Split(';').Select(v => v.Trim()).Where(v => v.Length > 0).Select(Convert).ToArray();
            }
        }

        public bool IsReadOnly => ValidValues.Length == 1;

        public abstract T Convert(string text);

        public bool ValidadeValue(string text)
        {
            T converted;
            try
            {
                converted = Convert(text);
            }
            catch (FormatException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }

            return ValidadeValue(converted);
        }

        public virtual bool ValidadeValue(T candidate)
        {
            T[] valid = ValidValues;
            return valid.Length == 0 || valid.Contains(candidate);
        }
    }

    /// <summary>A numeric task setting (priority, interval, watchdog time and sensitivity).</summary>
    public class NumericTaskValue : TaskValue<long>
    {
        public NumericTaskValue(OemValue value)
            : base(value)
        {
        }

        public override long Convert(string text)
        {
            return long.Parse(text.Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    /// <summary>A text task setting (the external event).</summary>
    public class StringTaskValue : TaskValue<string>
    {
        public StringTaskValue(OemValue value)
            : base(value)
        {
        }

        public override string Convert(string text)
        {
            return text ?? string.Empty;
        }
    }

    /// <summary>A yes/no task setting (watchdog enable).</summary>
    public class BooleanTaskValue : TaskValue<bool>
    {
        public BooleanTaskValue(OemValue value)
            : base(value)
        {
        }

        public override bool Convert(string text)
        {
            return bool.Parse(text.Trim());
        }
    }

    /// <summary>The kind of a task (cyclic, event, external, ...), by its name.</summary>
    public class TaskType : TaskValue<PELTELOR.ElreVia.TaskConfig.KindOfTask>
    {
        public TaskType(OemValue value)
            : base(value)
        {
        }

        public override PELTELOR.ElreVia.TaskConfig.KindOfTask Convert(string text)
        {
            return (PELTELOR.ElreVia.TaskConfig.KindOfTask)Enum.Parse(typeof(PELTELOR.ElreVia.TaskConfig.KindOfTask), text.Trim(), true);
        }
    }
}
