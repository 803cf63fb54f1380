// Stand-in of the host (IDE core) type ApplicationVariable: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// A variable of a compiled application of the stand-in host, with the value the controller
    /// holds for it. The stand-in has no memory layout: the variable itself stands for its address.
    /// </summary>
    public class ApplicationVariable : IAddressInfo
    {
        object _value;

        internal ApplicationVariable(string stName, TypeClass typeClass)
        {
            Name = stName;
            Type = new CompiledType(typeClass);
        }

        public string Name { get; }

        public ICompiledType Type { get; internal set; }

        /// <summary>The current value on the controller; a new value is reported to the watches.</summary>
        public object Value
        {
            get { return _value; }
            set
            {
                if (Equals(_value, value))
                    return;
                _value = value;
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal event EventHandler ValueChanged;

        /// <summary>Whether the value is forced (held by the controller until unforced).</summary>
        public bool Forced { get; internal set; }

        /// <summary>The value before the force began, which "unforce and restore" writes back.</summary>
        internal object ValueBeforeForce { get; set; }
    }
}
