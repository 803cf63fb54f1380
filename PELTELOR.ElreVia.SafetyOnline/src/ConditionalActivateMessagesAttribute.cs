// The part's own copy of the safety plug-ins' message condition attribute (not shipped with the part): written for
// this build like the copies the other safety parts carry.
using System;

namespace PELTELOR.ElreVia.SafetyOnline
{
    /// <summary>
    /// Marks a type with a condition name; the attribute is ignored by inheritance and may appear
    /// several times on one type.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
    internal class ConditionalActivateMessagesAttribute : Attribute
    {
        public ConditionalActivateMessagesAttribute(String condition)
        {
            _condition = condition;
        }

        public String Condition
        {
            get { return _condition; }
        }

        private String _condition;
    }
}
