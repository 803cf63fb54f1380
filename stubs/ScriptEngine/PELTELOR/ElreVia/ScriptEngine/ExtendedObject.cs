// Stand-in of the host's script engine plug-in (type ExtendedObject): a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using IronPython.Runtime;
using IronPython.Runtime.Operations;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptEngine
{
    /// <summary>
    /// A script object as scripts get it: the base object with the extensions that the object extenders whose
    /// extendable types it is give it. A member that scripts ask for is looked up on the base object first, then on
    /// each extension in turn.
    /// </summary>
    public class ExtendedObject<T> : IExtendedObject<T>, IScriptObjectExtender where T : IBaseObject<T>
    {
        readonly List<object> _extensions = new List<object>();

        internal ExtendedObject(T baseObject, IEnumerable<IObjectExtender> extenders)
        {
            BaseObject = baseObject;
            Type type = baseObject.GetType();
            foreach (IObjectExtender extender in extenders)
            {
                if (extender.ExtendableTypes.Any(t => t.IsAssignableFrom(type)))
                    _extensions.AddRange(extender.GetExtensions(this));
            }
        }

        public T BaseObject { get; }

        public IEnumerable<object> Extensions => _extensions;

        IEnumerable<object> Candidates => new object[] { BaseObject }.Concat(_extensions);

        /// <summary>Called by IronPython for a member the wrapper itself lacks.</summary>
        [SpecialName]
        public object GetBoundMember(CodeContext context, string name)
        {
            foreach (object candidate in Candidates)
            {
                object value;
                if (PythonOps.TryGetBoundAttr(context, candidate, name, out value))
                    return value;
            }
            throw PythonOps.AttributeError("'{0}' object has no attribute '{1}'", typeof(T).Name, name);
        }

        /// <summary>Called by IronPython to set a member: on the first of the base object and its extensions that has it.</summary>
        [SpecialName]
        public void SetMemberAfter(CodeContext context, string name, object value)
        {
            foreach (object candidate in Candidates)
            {
                if (PythonOps.HasAttr(context, candidate, name))
                {
                    PythonOps.SetAttr(context, candidate, name, value);
                    return;
                }
            }
            throw PythonOps.AttributeError("'{0}' object has no attribute '{1}'", typeof(T).Name, name);
        }

        public override string ToString()
        {
            return BaseObject.ToString();
        }
    }
}
